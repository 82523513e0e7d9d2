/*
 * Runs the per-frame upkeep and the UI handlers of the battle Manager. Traps and walls each count
 * down restFrame on every fixed update. Each switches its effect from the "Make" animation to a
 * steady one once that animation has played through. At zero it flags its effect for removal and
 * leaves its list. The limited-aura (激化) helpers add parameter boosts to defenders, revive a
 * defender with a timed no-damage skill and strip debuffs, and most of them end through
 * CreateLimitedAuraEffect, which applies its own phase and on-map checks. Explosions, heal-add
 * cures, the double-character frames, saved battle settings and the menu, summon and continue
 * dialogs are handled here too, and the dialog handlers read the shared phase, pause and tutorial
 * flags before opening anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour {

	#region MapTrap
	/// <summary>
	/// Each call takes one from every trap's restFrame. A trap whose counter reaches zero or below
	/// has its effect marked isRemove and is taken out of traps. Removals are collected first and
	/// applied after the loop, because removing from a List during foreach throws
	/// InvalidOperationException.
	/// </summary>
	private void FixedUpdateTraps() {
		// トラップの更新
		List<Trap> removeList = new List<Trap>();
		foreach( Trap trap in traps ){
			// The check is exact equality, so the switch to "Progress" fires only on the one call
			// where the Make animation's frame equals its lifeFrame.
			if( trap.effect.actionName == "Make" && trap.effect.frame == trap.effect.lifeFrame ) {
				trap.effect.ChangeAction( "Progress" );
			}
			// Pre-decrement: a trap created with restFrame 3 survives the calls that leave 2 and 1
			// and is removed on the third, when the counter hits 0; one created with 0 or less
			// goes on the first call.
			if( (-- trap.restFrame) <= 0 ) {
				removeList.Add( trap );
				trap.effect.isRemove = true;
			}
		}
		// トラップの削除
		foreach( Trap r in removeList ) {
			traps.Remove( r );
		}
	}

	/// <summary>
	/// Returns the first trap in list order within 32 units (inclusive) of the point, not the
	/// nearest one. With traps at distances 20 and 10, listed in that order, the one at 20 is
	/// returned; if none is in reach the result is null.
	/// </summary>
	private Trap GetTrap(Vector2 mapPosition) {
		float SAME_ARROW_DISTANCE = 32;
		foreach( Trap t in traps ) {
			float dist = (t.mapPosition - mapPosition).magnitude;
			if( dist <= SAME_ARROW_DISTANCE ) {
				return t;
			}
		}
		return null;
	}   
	#endregion

    #region Wall

    /// <summary>
    /// The effect is told not to remove itself because FixedUpdateWalls ends it through restFrame
    /// and isRemove. The position is stored as an integer cell so that GetWall can compare it
    /// exactly. The new wall is only returned, so the caller has to add it to walls.
    /// </summary>
    private Wall CreateWall(Vector2 mapPosition, int frame ) {
		Wall wall = new Wall();
		wall.effect = CreateCharaAnimEffect( mapPosition, 5039, "Make", 50.0f );
		wall.effect.isAutoRemove = false;
		wall.position = Map.ToIntPosition( mapPosition );
		wall.restFrame = frame;
		return wall;
	}

	/// <summary>
	/// Uses the same countdown and deferred removal as FixedUpdateTraps, except that after "Make"
	/// the effect moves to "Loop" and keeps playing until the wall expires.
	/// </summary>
	private void FixedUpdateWalls() {
		// ウォールの更新
		List<Wall> removeList = new List<Wall>();
		foreach( Wall w in walls ){
			if( w.effect.actionName == "Make" && w.effect.frame == w.effect.lifeFrame ) {
				w.effect.ChangeAction( "Loop" );
			}
			if( (-- w.restFrame) <= 0 ) {
				removeList.Add( w );
				w.effect.isRemove = true;
			}
		}
		// ウォールの削除
		foreach( Wall r in removeList ) {
			walls.Remove( r );
		}
	}

	/// <summary>
	/// Compares integer cells exactly and returns the first matching wall, or null when no wall
	/// occupies that cell.
	/// </summary>
	private Wall GetWall(IVector2 position) {
		// ウォールを探す
		foreach( Wall w in walls ) {
			if( w.position == position ) {
				return w;
			}
		}
		return null;
	}

	#endregion
	#region 激化

	// 激化発動中エフェクトの作成
	public void CreateLimitedAuraEffect(Chara chara)
	{
		if (isPhaseLimitedAura == false) return; // 激化が発動中でなければ何もしない
		if (chara.enterFrame != 0 || chara.exitFrame != 0) return; // 出現中または退場中であれば何もしない
		if (!chara.isOnMap) return; // マップに居なければ何もしない

		// Two effects are stacked above the character's effect position: one raised 70 on Y, the
		// other raised 50 on Y and moved -10 on Z.
		CreateCharaAnimEffect(chara.mapEffectPosition + new Vector3(0.0f, 70.0f, 0.0f), 5063, 50.0f);
		CreateCharaAnimEffect(chara.mapEffectPosition + new Vector3(0.0f, 50.0f, -10.0f), 5065, 50.0f);
	}

	// 攻撃可能地点なしで激化発動中エフェクトの作成
	public void CreateLimitedAuraEffectInField(Defender defender)
	{
		// Several independent checks can each set the flag, and any of them leads to a single
		// CreateLimitedAuraEffect call. That call still returns early unless isPhaseLimitedAura is
		// set and the defender is fully on the map.
		bool _CreateEffect = false;

		// 常時効果付与は発動中でなくてもエフェクトを作成する
		if (LimitedAuraExecute.IsCommandHpHealAtFront(defender.limitedAuraAssists)) _CreateEffect = true;

		// それ以外の効果は発動中のみ
		if (isArena)
		{
			// 戦場
			// 全てが発動条件無しで常時発動するので、フラグがあればエフェクトを作成する
			if (LimitedAuraExecute.IsCommandSpHealAtClearMap(defender.limitedAuraAssists)) _CreateEffect = true; 
			if (LimitedAuraExecute.IsCommandParamUpInAutoMode(defender.limitedAuraAssists)) _CreateEffect = true;
			if (LimitedAuraExecute.IsCommandParamUpInNoMove(defender.limitedAuraAssists)) _CreateEffect = true;
			if (LimitedAuraExecute.IsCommandParamUpRange(defender.limitedAuraAssists)) _CreateEffect = true;
		}
		else
		{
			// 迷宮
			// オートで稼働中効果は、攻撃可能地点なしでも発動するため、オート状態でありにフラグがあればエフェクトを作成する
			if (defender.autoMode && LimitedAuraExecute.IsCommandParamUpInAutoMode(defender.limitedAuraAssists)) _CreateEffect = true;

			// 以下の効果は、攻撃可能地点なしでは発動しないため、フラグがあればエフェクトを作成する
			if (LimitedAuraExecute.IsCommandParamUpRange(defender.limitedAuraAssists)) _CreateEffect = true;
		}

		if (_CreateEffect) CreateLimitedAuraEffect(defender);
	}

	// 射程内パラメータアップの効果
	// 射程からキャラの位置を測るためにdefenderをもらう
	private void LimitedAuraParamUpRange(Defender defender, Defender targetDefender)
	{
		// For each ParamUpRange command, a living target strictly inside
		// Chara.RangeToDistance(range) gets paramValue added to the matching assist field, is
		// added to defender.rangeDefenders and has its icon fields set. Several matching commands
		// add up, and the icon fields keep the values of the last command applied.
		foreach (LimiteAuraCommandBase _command in defender.limitedAuraCommands)
		{
			if (_command.command == LimitedAuraBase.Command.ParamUpRange)
			{
				LimitedAuraCommandParamUpRange _paramUpRange = (LimitedAuraCommandParamUpRange)_command;

				// 射程が被ったらエフェクト用にリストへついか
				if(targetDefender != null && targetDefender.isAlive)
				{
					Vector2 _defenderPos = defender.mapPosition;
					Vector2 _targetDefenderPos = targetDefender.mapPosition;

					float _distance = (_targetDefenderPos - _defenderPos).magnitude;

					// The comparison is strict, so a target at exactly the converted range
					// distance gets no boost.
					if (_distance < Chara.RangeToDistance(_paramUpRange.range))
					{
						int _value = _paramUpRange.paramValue;

						// キャラに数値を適用
						switch (_paramUpRange.param)
						{
							case LimitedAuraBase.Param.Atk:		targetDefender.limitedAuraAssistParam.assistAtk += _value;	break;
							case LimitedAuraBase.Param.Def:		targetDefender.limitedAuraAssistParam.assistDef += _value;	break;
							case LimitedAuraBase.Param.Asp:		targetDefender.limitedAuraAssistParam.assistAsp += _value;	break;
							case LimitedAuraBase.Param.Rsp:		targetDefender.limitedAuraAssistParam.assistRsp += _value;	break;
							case LimitedAuraBase.Param.Range:	targetDefender.limitedAuraAssistParam.assistRange += _value;	break;
							case LimitedAuraBase.Param.Speed:	targetDefender.limitedAuraAssistParam.assistSpeed += _value;	break;
							case LimitedAuraBase.Param.Hp:		targetDefender.limitedAuraAssistParam.assistHp += _value;	break;
							case LimitedAuraBase.Param.Msp:		targetDefender.limitedAuraAssistParam.assistMsp += _value;	break;
						}

						defender.rangeDefenders.Add(targetDefender);

						targetDefender.limitedAuraIconParam = _paramUpRange.param;		// アイコン用
						targetDefender.limitedAuraIconParamValue = _paramUpRange.paramValue;		// アイコン用
					}
				}
			}
		}
	}

	// 戦フレーム発動パラメータアップ
	private void LimitedAuraParamUpInNoMove(Defender defender)
	{
		bool _CreateEffect = false;	// パラメータアップ時のみエフェクトをつける

		foreach (LimiteAuraCommandBase _command in defender.limitedAuraCommands)
		{
			// A command fires whenever noMoveFrame is an exact multiple of its frame value, so
			// frame must be non-zero for the modulo and the division.
			if (_command.command == LimitedAuraBase.Command.ParamUpInNoMove)
			{
				LimitedAuraCommandParamUpInNoMove _paramUpInNoMove = (LimitedAuraCommandParamUpInNoMove)_command;

				// 発動
				if (defender.noMoveFrame % _paramUpInNoMove.frame == 0)
				{
					// 加算
					int _cnt = defender.noMoveFrame / _paramUpInNoMove.frame;
					// The bonus grows with the time spent standing still. With frame 60 and
					// paramValue 5, noMoveFrame 120 gives _cnt 2 and adds 10. At noMoveFrame 0 the
					// command also fires, adding 0 but still setting the effect flag.
					int _value = _paramUpInNoMove.paramValue * _cnt;

					// キャラに数値を適用
					switch (_paramUpInNoMove.param)
					{
						case LimitedAuraBase.Param.Atk:		defender.limitedAuraAssistParam.assistAtk += _value;	break;
						case LimitedAuraBase.Param.Def:		defender.limitedAuraAssistParam.assistDef += _value;	break;
						case LimitedAuraBase.Param.Asp:		defender.limitedAuraAssistParam.assistAsp += _value;	break;
						case LimitedAuraBase.Param.Rsp:		defender.limitedAuraAssistParam.assistRsp += _value;	break;
						case LimitedAuraBase.Param.Range:	defender.limitedAuraAssistParam.assistRange += _value;	break;
						case LimitedAuraBase.Param.Speed:	defender.limitedAuraAssistParam.assistSpeed += _value;	break;
						case LimitedAuraBase.Param.Hp:		defender.limitedAuraAssistParam.assistHp += _value;	break;
						case LimitedAuraBase.Param.Msp:		defender.limitedAuraAssistParam.assistMsp += _value;	break;
					}

					_CreateEffect = true;
				}
			}
		}

		// 激化エフェクトとテキスト
		if (_CreateEffect)
		{
			CreateLimitedAuraEffect(defender);

			// The rising label shows the battle aura's effectExplanationJP in a light cyan and is
			// placed from the character position offset by -80 on Y, then passed through FlipY.
			Color labelColor = new Color(0.5f, 1.0f, 1.0f);
			LimitedAura _limitedAura = defender.GetLimitedAuraBattle();
			CreateRiseLabel(Vector3Extensions.FlipY(defender.mapCharaPosition + new Vector3(0, -80f, 0)), _limitedAura.effectExplanationJP, labelColor, 1.5f, RiseLabel.ScaleType.Normal);
		}
	}

	// 蘇生
	private void LimitedAuraRessurect(Defender defender, int percentHp, int skillPhase, SkillEffect.AutoType isAuto)
	{
		// HPの計算	最大値以上とならないように
		defender.hp = Mathf.Clamp(defender.maxHp * percentHp / 100, 0, defender.maxHp);

		// デバフ解除処理
		ReleaseBadSkill(defender);

		// スキル形式にして攻撃しない固定時間のスキルを追加
		Skill _skill = new Skill();

		// Before this point hp was set to percentHp of maxHp, using integer division, and clamped
		// to the range 0 to maxHp. For example, maxHp 1234 at 30 percent gives 370, and 150
		// percent gives 1234. Debuffs were then released through ReleaseBadSkill.
		_skill.type = SkillType.NoDamage;
		_skill.effectExplanationJP = go.homeStringList.GetString(BattleStringEnum.Manager_NoDamage);
		_skill.phase = skillPhase;

		// The duration is skillPhase * 60 frames, so 3 phases give 180 frames of no damage.
		SkillEffectNoDamage _noDamage = new SkillEffectNoDamage(_skill, skillPhase * 60);		// 1フェイズ = 1秒

		// The localized explanation is used as a format string, with the phase count filling its
		// placeholder.
		_noDamage.labelText = string.Format(_skill.effectExplanationJP, skillPhase);

		_noDamage._isAutoSkill = isAuto;

		defender.skillEffects.Add(_noDamage);
		// The skill is added to skillEffects and its parameters go straight into assistParam, so
		// the no-damage state takes effect at once.
		defender.assistParam.ApplyNormalSkillParams(_noDamage);

		// 激化エフェクトの作成
		CreateLimitedAuraEffect(defender);

		// デッキアイコンのゲージをエフェクトに見立てて
		if (defender.deckIcon != null) defender.deckIcon.gaugeEffect = true;
	}
	#endregion

	// 爆発	
	private void UpdateExplosion(Chara chara) {

		// Each explosion is advanced. A finished one damages its target only if that target still
		// exists, is alive and is on the map, with no attacking character. Finished entries go to
		// deleteExplosionList and are removed after the loop so that explosionList is not changed
		// while it is being iterated.
		foreach( ExplosionInfo p in chara.explosionList ) {
			p.Update() ;
			if( p.IsFinish ) {
				if( p.damageChara != null && p.damageChara.isAlive && p.damageChara.isOnMap ) {
					AttackChara( null, p.damageChara, new AttackHit( p.damage, AttackHit.HitEffect.Explosion ) , null, p.hitIndex );
				}
				chara.deleteExplosionList.Add( p );
			}
		}
		foreach( ExplosionInfo p in chara.deleteExplosionList ) {
			chara.explosionList.Remove( p );
		}
	}

	// デバフスキル解除
	private void ReleaseBadSkill(Defender defender)
	{
		// Calls Finish on every effect that IsLoss reports as a debuff, except auto skills; the
		// list itself is not modified here.
		foreach (SkillEffect se in defender.skillEffects)
		{
			if (se.IsLoss())
			{
				if (se.isAutoSkill) continue;	// オート効果のスキルは解除対象としない

				se.Finish();
			}
		}
	}

	/// <summary>
	/// Returns true when at least one skill effect was removed from the target, which tells the
	/// caller to recompute parameters. Comparing counts works because this method only removes. A
	/// Cure mask removes poison, paralysis, seal and stun effects as selected by
	/// CommandHealAddCure. A Dispel mask removes lowered-parameter effects. Auto skills are never
	/// removed.
	/// </summary>
	private bool UpdateHealAddEffect(Defender healer, Chara target) {

		int countStart = target.skillEffects.Count;

		// ここで、「減少系の効果」に対して、回復の系統を適用する
		int ccount = healer.limitedAuraCommands.Count;
		// The count is cached once, since the loop changes only the target's skillEffects and
		// never limitedAuraCommands.
		for (int i = 0; i < ccount; i++)
		{
			LimiteAuraCommandBase _command = healer.limitedAuraCommands[i];
			if (_command.command == LimitedAuraBase.Command.HealAdd)
			{
				LimitedAuraCommandHealAdd _healAdd = (LimitedAuraCommandHealAdd)_command;

				// 安全のため、フラグが立ってるもののみ
				if (_healAdd.maskType == LimitedAuraCommandHealAdd.MaskType.Cure)
				{
					// 毒状態
					if (LimitedAuraExecute.CommandHealAddCure(_healAdd, LimitedAuraBase.Disease.Poison)) target.skillEffects.RemoveAll(se => se.IsPoisoned() && !se.isAutoSkill);
					// 麻痺状態
					if (LimitedAuraExecute.CommandHealAddCure(_healAdd, LimitedAuraBase.Disease.Paralyze)) target.skillEffects.RemoveAll(se => se.IsParalyzed() && !se.isAutoSkill);
					// スキル封印状態
					if (LimitedAuraExecute.CommandHealAddCure(_healAdd, LimitedAuraBase.Disease.Seal)) target.skillEffects.RemoveAll(se => se.IsSkillSeal() && !se.isAutoSkill);
					// おまかせ効果を気絶に対する回復として実装
					if (LimitedAuraExecute.CommandHealAddCure(_healAdd, LimitedAuraBase.Disease.Stun)) target.skillEffects.RemoveAll(se => se.IsStunned() && !se.isAutoSkill);
				}
				if (_healAdd.maskType == LimitedAuraCommandHealAdd.MaskType.Dispel)
				{
					// A lowered parameter is held as the matching Up effect class with
					// CheckParamDown true, so only those instances are removed and real buffs
					// stay.
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Atk))	target.skillEffects.RemoveAll(se => se is SkillEffectAtkUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Def))	target.skillEffects.RemoveAll(se => se is SkillEffectDefUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Asp))	target.skillEffects.RemoveAll(se => se is SkillEffectAspUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Range))	target.skillEffects.RemoveAll(se => se is SkillEffectRngUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Rsp))	target.skillEffects.RemoveAll(se => se is SkillEffectRspUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Speed))	target.skillEffects.RemoveAll(se => se is SkillEffectSpdUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Hp))	target.skillEffects.RemoveAll(se => se is SkillEffectHPUp && se.CheckParamDown() && !se.isAutoSkill);
					if (LimitedAuraExecute.CommandHealAddDispel(_healAdd, LimitedAuraBase.Param.Msp))	target.skillEffects.RemoveAll(se => se is SkillEffectMSPUp && se.CheckParamDown() && !se.isAutoSkill);
				}
			}
		}

		int countEnd = target.skillEffects.Count;

		// countが減っていたらパラメータ更新が必要
		if (countEnd < countStart) return true;

		return false;
	}
	
	#region フォーメーション
	// ダブルキャラフレームの表示
	private void SetDoubleFrame() {

		// カードアイコンに接続したキャラクター情報を参照する

		// 左
		Defender _defender = defenders.Find(d => d.deckIcon != null && d.deckIcon.slotIndex == 0);
		// Slots 0, 1 and 2 each show their frame only when a defender whose deckIcon sits in that
		// slot is found and is a double character. Find takes the first match, and doubleFrames
		// needs at least three entries.
		if (_defender != null && _defender.isDoubleCharacter)
		{
			doubleFrames[0].SetActive(true);
		}
		else
		{
			doubleFrames[0].SetActive(false);
		}

		// 真ん中
		_defender = defenders.Find(d => d.deckIcon != null && d.deckIcon.slotIndex == 1);
		if (_defender != null && _defender.isDoubleCharacter)
		{
			doubleFrames[1].SetActive(true);
		}
		else
		{
			doubleFrames[1].SetActive(false);
		}

		// 右
		_defender = defenders.Find(d => d.deckIcon != null && d.deckIcon.slotIndex == 2);
		if (_defender != null && _defender.isDoubleCharacter)
		{
			doubleFrames[2].SetActive(true);
		}
		else
		{
			doubleFrames[2].SetActive(false);
		}
	}
	#endregion
	#region Menu

	/// <summary>
	/// Applies the saved player settings: auto battle first, then fast-forward.
	/// </summary>
	public void SetBattleSetting()
	{
		SetBattleAuto();
		SetBattleFast();
	}

	private void SetBattleAuto()
	{
		// Auto battle is left unchanged until TutorialController is ready and outside tutorials.
		// In the arena the saved auto setting is not applied here.
		if (TutorialController.isReady == false) return;
		if (TutorialController.instance.isTutorial) return;

		if (!isArena)
		{
			SetAutoBattle(go.playerInfo.isAuto);
		}
	}

	private void SetBattleFast()
	{
		if (isDisableStat(BattleTutorial.DisableStat.FastForward)) return;

		// fastForwardTimes ends up equal to the player's saved fastForward value, unless the
		// tutorial disables fast-forward.
		fastForwardTimes = go.playerInfo.fastForward != 1 ? go.playerInfo.fastForward : 1;
	}
	#endregion
	#region ダイアログ

	// ボスカットインパネル生成
	private void CreateBossCutinTweenPanel(GameObject prefab) {
		// The cut-in is instantiated under tweenPanelsRoot, and the reference replaces any earlier
		// bossCutinTweenPanel.
		bossCutinTweenPanel = prefab.Instantiate<BossCutIn>(tweenPanelsRoot);
	}

	private TweenPanel CreateTweenPanel(GameObject prefab) {
		TweenPanel tweenPanel = prefab.Instantiate<TweenPanel>(tweenPanelsRoot);
		return tweenPanel;
	}

	private TweenPanel CreateTweenPanel(GameObject prefab, Vector3 position) {
		TweenPanel tweenPanel = prefab.Instantiate<TweenPanel>(tweenPanelsRoot, position);
		return tweenPanel;
	}

	/// <summary>
	/// Each of these three properties is an any-of test over dialogs and returns false for an empty
	/// list; they differ only in which flag they read: isAlive, isOn or IsActive.
	/// </summary>
	private bool dialogsIsAlive {
		get {
			foreach (Tween tween in dialogs) {
				if (tween.isAlive) {
					return true;
				}
			}
			return false;
		}
	}

	private bool dialogsIsOn {
		get {
			foreach (Tween tween in dialogs) {
				if (tween.isOn) {
					return true;
				}
			}
			return false;
		}
	}

	private bool dialogsIsActive {
		get {
			foreach (Tween tween in dialogs) {
				if (tween.IsActive) {
					return true;
				}
			}
			return false;
		}
	}

	private void OnPressSummonFriendButton() {
		// The summon confirmation opens only during an active Game phase without pause and is
		// given the current summonFriends count.
		if (isPhaseActive == false || isPause != false || phase != Manager.Phase.Game) return;
		summonFriendConfirmDialog.SetOn(summonFriends.Count);
		go.PlaySe("button_select");
	}

	private void OnPressSummonFriendConfirmOk() {
		summonFriendConfirmDialog.SetOff();
		// The dialog is closed before the phase change starts the summon.
		ChangePhaseSummonFriends();
	}

	private void OnPressSummonFriendConfirmCancel() {
		summonFriendConfirmDialog.SetOff();
	}

	private void OnPressMenu()
	{
		// メニューを開けない場面
		if (isEnableMenuOpen == false) return;
		if (isPhaseClear) return;
		if (phase == Manager.Phase.Start || phase == Manager.Phase.Wipe || phase == Manager.Phase.FadeIn || phase == Manager.Phase.ArenaWipe || phase == Manager.Phase.ArenaFadeIn) return;
		if (isDisableStat(BattleTutorial.DisableStat.Menu)) return;
		// These checks run in order, and each can block the menu; the last one stops a menu from
		// opening over any dialog that is already on.
		if (dialogsIsOn) return;	// 他のダイアログが出ている状態ならば何もしない

		if (isArena)
		{
			// 戦場
			menuDialog.isOn = true;
			menuDialogDungeonNameLabel.text = go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_Arena);
			menuDialogStageNameLabel.text = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_WinLose), go.arenaWinNum, go.arenaLoseNum);
			// The arena menu shows the win and loss counts and the floor as "Floor: current/max".
			menuDialogMapLabel.text = string.Format("Floor: {0}/{1}", go.arenaFloor, go.currentArenaData.floorMax);
		}
		else
		{
			// 迷宮
			SetBattleMenu();
		}

		go.PlaySe("button_select");
	}
	/// <summary>
	/// Fills the dungeon menu in one of three layouts. HxM shows the condition info from
	/// hxmRewardMgr and moves the map-skill row to the second root. Treasure hunter and normal
	/// dungeons hide the reward row and move the map-skill row into its place.
	/// </summary>
	private void SetBattleMenu()
	{
		if (isHxM)
		{
			menuDialogDungeonNameLabel.text = go.hxmDungeonInfo.GetDungeonData((HunterMissionType)go.dungeonTypeIndex, go.dungeonIndex).title;
			menuDialogGetItem.gameObject.SetActive(false);
			menuDialogMapSkillRoot.transform.localPosition = menuDialogMapSkillSecondRoot.transform.localPosition;

			SetMenu(hxmRewardMgr.GetConditionInfoData());

			menuDialogStageNameLabel.text = stageInfo.title;
		}
		else if (isTreasureHunter)
		{
			menuDialogDungeonNameLabel.text = stageInfo.title;
			menuDialogMapSkillRoot.transform.localPosition = menuDialogRewardRoot.transform.localPosition;
			menuDialogGetItem.gameObject.SetActive(false);
			SetActiveMenuReward(false);

			menuDialogStageNameLabel.text = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_StageName), go.floorIndex);
		}
		else
		{
			menuDialogDungeonNameLabel.text = go.dungeonInfo[go.dungeonTypeIndex][go.dungeonIndex].title;
			menuDialogMapSkillRoot.transform.localPosition = menuDialogRewardRoot.transform.localPosition;
			SetActiveMenuReward(false);

			menuDialogStageNameLabel.text = stageInfo.title;
		}

		menuDialog.isOn = true;
		// The shown map number is capped at mapCount. With mapCount 5, mapIndex 4 and mapIndex 5
		// both show "MAP: 5/5".
		menuDialogMapLabel.text = string.Format("MAP: {0}/{1}", Mathf.Min(mapIndex + 1, stageInfo.mapCount), stageInfo.mapCount);
		menuDialogMapSkillLabel.text = CheckMapSkill() ? CreateMapSkillName() : go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_MapSkillNone);
	}

	private void SetActiveMenuReward(bool active)
	{
		menuDialogRewardLabel.gameObject.SetActive(active);
		menuDialogRewardClearSprite.gameObject.SetActive(active);
		menuDialogRewardTitleSprite.gameObject.SetActive(active);
	}

	/// <summary>
	/// With a null condition the label shows the MapSkillNone text and the clear sprite stays
	/// hidden; otherwise the clear sprite follows cond.judge.
	/// </summary>
	private void SetMenu(HxMConditionInfoData cond)
	{
		menuDialogRewardTitleSprite.gameObject.SetActive(true);
		menuDialogRewardLabel.gameObject.SetActive(true);

		string _info = string.Empty;
		bool _isClear = false;
		if (cond != null)
		{
			_info = cond.info;
			_isClear = cond.judge;
		}
		else
		{
			_info = go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_MapSkillNone);
		}

		menuDialogRewardLabel.text = string.Format("{0}", _info);
		menuDialogRewardClearSprite.gameObject.SetActive(_isClear);
	}

	/// <summary>
	/// Each debug press toggles its tween between on and off.
	/// </summary>
	private void OnPressDebugMenu() {
		menuTween.isOn = !menuTween.isOn;
	}

	private void OnPressDebugBar() {
		debugMenuTween.isOn = !debugMenuTween.isOn;
	}

	private void OpenContinueDialog()
	{
		// HxM skips the continue dialog and goes straight to the give-up connection.
		if (isHxM)
		{
			StartConnectGiveup();
			return;
		}

		// errorDungeonDialogType is reset before the continue dialog slides in from the right with
		// the player's gem stock filled into the localized text.
		errorDungeonDialogType = ErrorDungeonDialog.Type.None;

		continueDialog.isOn = true;
		continueDialog.type = Tween.Type.Right;
		continueDialogLabel.text = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_JewelStock), go.playerInfo.gem.ToString());
	}
	#endregion
}
