/*
 * Handles a deck unit in battle: its skill gauge, its auto mode, A* navigation toward an aimed
 * character, limited-aura lookup, and the values the AI pattern interface reads. Update raises the
 * skill label and the field aura effect once the deck icon is in front, and keeps the auto marker
 * placed. In auto state, setting aimChara clears the current path, and UpdateNavigation relies on
 * this when it replans or gives up. Skill points are stored raw but always read capped at
 * skillLimit.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Defender : Chara, AIPattern.IAIPatternChara {
	public Texture2D cardTexture;
	
	public AutoMarker autoMarker;
	public bool isLastOnMap;
	public DeckIcon deckIcon;
	public int deployFloorIndex;
	
	public ActionStat actionStat;
	public Vector2 aimPosition;
	private Chara _aimChara;
	
	public AIType aiType;
	public AIAttr aiAttr;
	
	public int deckIndex;
	public bool isVip;
	private bool _autoMode;
	private bool _needRiseSkill;
	public int skillLevel;
	
	private int _skillPoint;
	public int skillPoint {
		get {
			// The stored value can stay above a limit that later drops, for example when assistMSP
			// falls, but readers only ever see the capped value.
			return Mathf.Min(_skillPoint, skillLimit);
		}
		set {
			_skillPoint = value;
		}
	}
	
	public int skillLimit {
		get {
			// The limit is at least 1. For example, an exec point of 3 plus an assist of -5 gives
			// 1, not -2.
			return Mathf.Max(1, skill.GetExecPoint(skillLevel, unit.hit) + assistMSP);
		}
	}
	
	public bool isSkillLimit {
		get {
			return skillPoint >= skillLimit;
		}
	}
	
	public void AddSkillPoint(int addSkillPoint){
		int prevPoint = skillPoint;
		if(IsAttribute(AssistParam.Attribute.DoubleSkillPoint)){
			addSkillPoint *= 2;
		}
		// The bonus is doubled before clamping. With limit 10 and 8 points, adding 2 becomes 4 and
		// clamps to 10. The sound plays only when the gauge goes from below the limit to full, so
		// adding more at full stays silent.
		skillPoint = Mathf.Clamp(skillPoint + addSkillPoint, 0, skillLimit);
		if(prevPoint < skillLimit && skillPoint == skillLimit){
			go.PlaySe("skill_gauge_full");
		}
	}
	
	public bool isExecSkill {
		get {
			return !isSkillSeal && !(skillPoint < skillLimit);
		}
	}
	public int skillPointMaxKeepFrame = 0;
	
	public int skillExecDelayFrame = 0;
	
	public int skillExecCount;
	
	public override bool isOnMap {
		get {
			return _isOnMap;
		}
	}
	
	public bool isLeader {
		get {
			return deckIndex == 0;
		}
	}
	
	// [AdSv]ボスかどうか
	public override bool IsVip {
		get {
			return isVip;
		}
	}
	
	public bool IsTargetDefender(){
		return targetOpponent != null && defenderType == targetOpponent.defenderType;
	}
	
	public bool IsTargetOpponent(){
		return targetOpponent != null && defenderType != targetOpponent.defenderType;
	}
	
	public void IsMovingDelay(bool isMoving){
		if(isMoving){
			// This debounces movement. isMoving only turns true after more than 8 calls in a row
			// with movement, and only turns false after more than 8 calls in a row without it. A
			// change of input restarts the count at +1 or -1.
			moveFrame = moveFrame > 0 ? moveFrame + 1 : 1;
			if(moveFrame > 8) this.isMoving = true;
		} else {
			moveFrame = moveFrame < 0 ? moveFrame - 1 : -1;
			if(moveFrame < -8) this.isMoving = false;
		}
	}
	
	public int moveFrame;
	
	public LeaderSkill leaderSkill {
		get {
			return go.GetLeaderSkill(unit.leaderSkillId);
		}
	}
	
	public LimitedAura GetStartLimitedAuraBattle(){
		if(isDoubleCharacterSub){
			return go.GetLimitedAura(masterUnit.limitedAuraIdBattle);
		} else {
			return go.GetLimitedAura(unit.limitedAuraIdBattle);
		}
	}
	
	public LimitedAura GetLimitedAuraBattle(){
		int level, beforePoint;
		return GetLimitedAuraBattle(out level, out beforePoint);
	}
	
	/// <summary>
	/// A double character's sub unit uses its master unit's aura id together with its own
	/// limitedAuraPoint.
	/// </summary>
	public LimitedAura GetLimitedAuraBattle(out int level, out int beforePoint){
		if(isDoubleCharacterSub){
			return go.GetCurrentLimitedAura(masterUnit.limitedAuraIdBattle, limitedAuraPoint, out level, out beforePoint);
		} else {
			return go.GetCurrentLimitedAura(unit.limitedAuraIdBattle, limitedAuraPoint, out level, out beforePoint);
		}
	}
	
	public LimitedAura GetStartLimitedAuraArena(){
		if(isDoubleCharacterSub){
			return go.GetLimitedAura(masterUnit.limitedAuraIdArena);
		} else {
			return go.GetLimitedAura(unit.limitedAuraIdArena);
		}
	}
	
	public LimitedAura GetLimitedAuraArena(){
		int level, beforePoint;
		return GetLimitedAuraArena(out level, out beforePoint);
	}
	
	//	現在アビリティ取得
	public LimitedAura GetLimitedAuraArena(out int level, out int beforePoint){
		if(isDoubleCharacterSub){
			return go.GetCurrentLimitedAura(masterUnit.limitedAuraIdArena, limitedAuraPoint, out level, out beforePoint);
		} else {
			return go.GetCurrentLimitedAura(unit.limitedAuraIdArena, limitedAuraPoint, out level, out beforePoint);
		}
	}

	//アビリティポイント
	private int _limitedAuraPoint;
	public int limitedAuraPoint {
		get {
			return _limitedAuraPoint;
		}
		set {
			_limitedAuraPoint = value;
		}
	}
	
	private bool _isCreateLimitedAuraEffect;
	public bool isCreateLimitedAuraEffect {
		get {
			return _isCreateLimitedAuraEffect;
		}
		set {
			_isCreateLimitedAuraEffect = value;
		}
	}
	
	//	エフェクト表示要求
	public void RequestLimitedAuraEffect(){
		isCreateLimitedAuraEffect = true;
	}

	private bool _isCreateLimitedAuraEffectInField;
	public bool isCreateLimitedAuraEffectInField {
		get {
			return _isCreateLimitedAuraEffectInField;
		}
		set {
			_isCreateLimitedAuraEffectInField = value;
		}
	}
	
	public List<LeaderSkillAssist> assists = new List<LeaderSkillAssist>();
	public List<AbilitySkillAssist> abilityAssists = new List<AbilitySkillAssist>();
	public List<AbilitySkillAssist> supportAbilityAssists = new List<AbilitySkillAssist>();
	public List<LimitedAuraAssist> limitedAuraAssists = new List<LimitedAuraAssist>();
	public List<LimiteAuraCommandBase> limitedAuraCommands = new List<LimiteAuraCommandBase>();
	
	public int isAddAttackCount;
	
	public List<AStarNode> currentAstarPath;
	public AStarNode currentAStarNode;
	private int currentNavigationFrame;
	private int currentNavigationNum;
	private int _currentAStarIndex;
	public int currentAStarIndex {
		get {
			return _currentAStarIndex;
		}
		set {
			// Changing the index restarts the stuck timer used by UpdateNavigation.
			currentNavigationFrame = 0;
			_currentAStarIndex = value;
		}
	}
	
	public void ResetNavigation(Chara chara = null){
		aimChara = chara;
	}
	
	/// <summary>
	/// Reaching the current node's tile moves one step down the path; once the index hits 0, the
	/// path is reset with the same aim. Otherwise the stuck timer runs. Each time it passes
	/// FRAME_CHANGE_NAVI, one retry is counted, and after COUNT_CHANGE_TARGET retries the aim is
	/// dropped.
	/// </summary>
	public void UpdateNavigation(int x, int y){
		if(currentAStarNode != null){
			if(currentAStarNode.x == x && currentAStarNode.y == y){
				currentAStarIndex--;
				if(currentAStarIndex <= 0){
					ResetNavigation(aimChara);
				} else {
					currentAStarNode = currentAstarPath[currentAStarIndex];
				}
			} else {
				currentNavigationFrame++;
				if(currentNavigationFrame > go.Valtevik.PARAM.Navi.FRAME_CHANGE_NAVI){
					currentNavigationNum++;
					if(currentNavigationNum >= go.Valtevik.PARAM.Navi.COUNT_CHANGE_TARGET){
						aimChara = null;
					} else {
						// ResetNavigation goes through the aimChara setter, which zeroes the retry
						// count when an aim was set. The count is saved and restored here so
						// retries keep adding up.
						int navigationNum = currentNavigationNum;
						ResetNavigation(aimChara);
						currentNavigationNum = navigationNum;
					}
				}
			}
		}
	}
	
	public Chara aimChara {
		get {
			return _aimChara;
		}
		set {
			// The path is cleared only in auto state. The retry count is reset only if the
			// previous aim was non-null, because it is checked before the new value is stored.
			if(autoStat){
				if(aimChara != null) currentNavigationNum = 0;
				currentAstarPath = null;
				currentAStarNode = null;
				currentAStarIndex = 0;
			}
			_aimChara = value;
		}
	}
	
	public int limitedAuraIconParamValue = 0;
	public LimitedAuraBase.Param limitedAuraIconParam = (LimitedAuraBase.Param)(-1);
	
	public LimitedAuraAssistParam limitedAuraAssistParam = new LimitedAuraAssistParam();
	
	public class LimitedAuraAssistParam {
		public int assistAtk;
		public int assistDef;
		public int assistAsp;
		public int assistRsp;
		public int assistRange;
		public int assistSpeed;
		public int assistHp;
		public int assistMsp;
		public void Reset(){
			assistAtk = 0;
			assistDef = 0;
			assistAsp = 0;
			assistRsp = 0;
			assistRange = 0;
			assistSpeed = 0;
			assistHp = 0;
			assistMsp = 0;
		}
	}
	
	public enum ActionStat {
		Stop,
		Charge,
		Retreat,
		Aim,
		AimChara,
		AimNavi,
	}
	
	public enum AIType {
		Weak,
		Dying,
		Strong,
		Heal,
		Converge,
		Rescue,
	}
	
	public enum AIAttr {
		Fix,
		AtRandom,
		Counter,
		Keep,
		Coward,
		Efficient,
		Reset,
	}
	
	//AIが無視するスキル効果かどうか
	private static bool IsAIIgnoreSkill(SkillEffect skill)
	{
		// Only a SkillEffectNoDamage with isAIIgnore set counts as ignored; every other effect
		// returns false.
		return skill is SkillEffectNoDamage && ((SkillEffectNoDamage)skill).isAIIgnore;
	}
	
	public int noMoveFrame = 1;

	private ParameterBoostData _paramBoost = new ParameterBoostData();
	public ParameterBoostData paramBoost {
		get {
			return _paramBoost;
		}
		set {
			_paramBoost = value;
		}
	}
	
	public List<Defender> rangeDefenders = new List<Defender>();
	public List<Defender> rangeDefendersBefore = new List<Defender>();	

	
	#region IAIPatternCharaの初期化
	/// <summary>
	/// These adapters return fixed values for this class: AIID 0, default AI Target, target type
	/// None and search type Self.
	/// </summary>
	public float _HpRatio { get { return HpRatio; } }
	public int _Frame { get { return elapsedFrame; } }
	public string _Name { get { return nameJP;} }
	public Attacker.AiType _DefaultAI { get{ return Attacker.AiType.Target; } }
	public bool _IsSkillSeal { get{ return isSkillSeal; } }
	public int AIID { get { return 0; } }
	public AIPattern.TransitType.TargetType _TargetType { get { return AIPattern.TransitType.TargetType.None; } }
	public AIPattern.TransitType.SearchType _SearchType { get { return AIPattern.TransitType.SearchType.Self; } }

	public bool _IsParamUp 
	{
		get 
		{
			// Infinite effects are skipped, so only timed buffs count. _IsParamDown does the same
			// for debuffs.
			foreach(var skill in skillEffects){
				if(skill.CheckParamUp() && !skill.isInfinity) return true;
			}
			return false;
		}
	}
	
	public bool _IsParamDown 
	{
		get 
		{
			foreach(var skill in skillEffects) {
				if(skill.CheckParamDown() && !skill.isInfinity) return true;
			}
			return false;
		}
	}
	public List<AIPattern.IAIPatternChara> GetTargetCharaList
	{
		get
		{
			// Each read returns a new empty list.
			return new List<AIPattern.IAIPatternChara>();
		}
	}
	#endregion
	
	public void UpdateNoMoveFrame()
	{
		// Counts the frames spent standing still on the map, starting from 1. Moving or leaving
		// the map resets it to 1.
		if(!isMoving && isOnMap) noMoveFrame++;
		else noMoveFrame = 1;
	}

	//情報
	public bool CheckHeal(Defender target,bool isPossibleAttackVip)
	{
		// 自分自身には掛からない
		if(target == this) return false;
		// VIPには掛からない
		if(target.isVip && !isPossibleAttackVip) return false;
		// 下に動いているキャラには掛からない
		if(target.deckIcon != null && target.deckIcon.isFront == false) return false;
		
		return true;
	}
	
	protected override void Start() {
		base.Start();
	}
	
	protected override void Update() {
		base.Update();
		// The label waits until the deck icon is in front. The flag is cleared even when autoSkill
		// is null, so the request is not retried.
		if(deckIcon != null && deckIcon.isFront && needRiseSkill){
			Skill autoSkill_ = autoSkill;
			if(autoSkill_ != null) Manager.inctance.RiseSkillLabel(this, autoSkill_);
			needRiseSkill = false;
		}
		if(autoMarker != null) UpdateAutoMarker();
		
		
		// The flag stays set until the icon is in front, the aura phase is active, and neither the
		// enter nor the exit frame count is running.
		if(deckIcon != null && deckIcon.isFront && isCreateLimitedAuraEffectInField && Manager.inctance.isPhaseLimitedAura && enterFrame == 0 && exitFrame == 0){
			//汎用エフェクト
			Manager.inctance.CreateLimitedAuraEffectInField(this);
			isCreateLimitedAuraEffectInField = false;
		}
	}
	
	private void UpdateAutoMarker(){
		bool isAuto = autoStat;
		if(isAuto){
			// The offset is in 64-pixel chips. For a 2x2 chip size it is (64, 64): the right edge
			// minus one chip, and half the height. When hidden, the marker is parked at (1111,
			// 1111).
			var offset = new Vector3(chipSize.x - 1, chipSize.y * 0.5f, 0f) * 64f;
			autoMarker.transform.localPosition = isVisible ? (Vector3)mapBasePosition.FlipY() + offset : new Vector3(1111f, 1111f, 0);
		} else {
			autoMarker.transform.localPosition = new Vector3(1111f, 1111f, 0);
		}
		// autoStat can be true only when autoMode is, so this line can only switch auto mode off.
		// That happens when actionStat becomes Retreat, Aim or AimNavi, and only while an
		// autoMarker exists.
		if(isAuto != autoMode) autoMode = isAuto;
	}
	
	public void SetAuto(bool auto){
		if(auto){
			SetAuto();
		} else {
			ResetAuto();
		}
	}
	
	public void SetAuto(){
		// The aim is cleared before autoMode changes. The setter therefore checks autoStat against
		// the previous mode, and clears the path only if the unit was already in auto state.
		aimChara = null;
		autoMode = true;
		actionStat = Defender.ActionStat.Charge;
	}
	
	public void ResetAuto(){
		autoMode = false;
		actionStat = Defender.ActionStat.Stop;
	}
	
	public void RestoreAuto()
	{
		if(autoMode) SetAuto();
	}

	public bool autoMode {
		get {
			return _autoMode;
		}
		private set {
			_autoMode = value;
			// The field effect is requested only when auto mode is switched on while on the map
			// and an aura command raises stats in auto mode. Switching auto mode off leaves a
			// pending request as it is.
			if(_autoMode && isOnMap && LimitedAuraExecute.IsCommandParamUpInAutoMode(limitedAuraAssists)){
				//マップ上のみ、エフェクト
				isCreateLimitedAuraEffectInField = true;
			}
		}
	}
	
	public bool autoStat {
		get {
			// Retreat, Aim and AimNavi count as manual even while autoMode is on.
			return autoMode && (actionStat == ActionStat.Charge || actionStat == ActionStat.AimChara || actionStat == ActionStat.Stop);
		}
	}
	
	public bool needRiseSkill {
		get {
			return _needRiseSkill;
		}
		set {
			_needRiseSkill = value;
		}
	}
	
	public override int seqId {
		get {
			// Both seqId and eventId resolve to the deck slot, so the leader, at slot 0, has id 0.
			return deckIndex;
		}
	}
	
	public override int eventId {
		get {
			return seqId;
		}
	}
	
	public override void Destroy(){
		// The marker and the deck icon are destroyed before the base class cleans up.
		DestroyGameObject(autoMarker);
		DestroyGameObject(deckIcon);
		base.Destroy();
	}
	
	public Attacker targetAttacker {
		set {
			// targetAttacker, targetOpponent and targetDefender all share targetChara. Each getter
			// returns null when the stored character is not of its type. The two Defender views
			// are told apart only by defenderType, in IsTargetDefender and IsTargetOpponent.
			targetChara = value;
		}
		get {
			return targetChara as Attacker;
		}
	}

	public Defender targetOpponent {
		set {
			targetChara = value;
		}
		get {
			return targetChara as Defender;
		}
	}
	
	public Defender targetDefender {
		set {
			targetChara = value;
		}
		get {
			return targetChara as Defender;
		}
	}
	
	public Attacker counterTarget {
		set {
			counterChara = value;
		}
		get {
			return counterChara as Attacker;
		}
	}
	
	//攻撃のデバッグロギング
	public void DumpAttackLog(int damage, float randomRate)
	{
		// Builds a line listing the attack with base, skill multiplier and random factor, then the
		// target's defence with a signed skill modifier. targetAttacker is dereferenced, so it
		// must be non-null.
		string Log = "";
		Log += string.Format("自(id:{0} lv:{1}) > 敵(id:{2} lv:{3}) ﾀﾞﾒｰｼﾞ:{4}",
							charaType, level,
							targetAttacker.charaType, targetAttacker.level,
							damage);
		Log += string.Format(" = 攻撃力{0} ({1}(ﾍﾞｰｽ) x{2:0.00}(ｽｷﾙ) x{3:0.00}(乱数))",
							Atk, atk, assistAtk, randomRate);
		Log += string.Format(" - 防御力{0} ({1}(ﾍﾞｰｽ) {2:+0.00;-0.00}(ｽｷﾙ))",
							targetAttacker.Def, targetAttacker.def, targetAttacker.assistDef);
	}
	
}
