/*
 * Shows one unit's evolution detail panel: OnSetMember fills ten stat labels with total, bonus and
 * boost text, and OnUpdateAll spawns the deform characters, writes the level text and picks the
 * layout and mask for battle units or materials. Per-frame work runs through the m_update chain
 * that Start builds: idle animation frames, detail-button recolouring, and a one-shot SetTexColor
 * queued by SetTexState. SetTexState parks the pose texture off-screen until its texture has
 * loaded, then SetTexColor tints it and moves it back. UnloadCharaTexture destroys both spawned
 * characters so a later OnUpdateAll builds them again.
 */
using System;
using System.Collections.Generic;
using CYSAREX;
using UnityEngine;
using static AppNet;
public class UnitEvoDetail : UnitDetail {
	/// <summary>
	/// Multicast chain run by Update each frame; Start seeds it, and SetTexState adds SetTexColor,
	/// which removes itself once the texture is ready.
	/// </summary>
	private System.Action m_update;

	public UnitMixDetail.StateLabelData m_labelList;

	// ディフォームキャラ
	public Transform deformCharaRoot;
	MixCharacter deformChara;
	/// <summary>
	/// Idle animation frame counter, advanced once per Update while the matching character has a
	/// charaType above zero.
	/// </summary>
	int charaFrame;
	// サブディフォームキャラ
	public Transform deformSubCharaRoot;
	MixCharacter deformSubChara;
	int subCharaFrame = 0;
	UnityEngine.Color m_baseColor = UnityEngine.Color.white;
	UnityEngine.Color m_ultBaseColor = UnityEngine.Color.white;

	/// <summary>
	/// False only when SetTexState chose black, meaning the unit is unknown and materials fall
	/// short; it disables the detail button and dims its background.
	/// </summary>
	bool m_isKnown = true;
	public string normalStateColorCode;

	/// <summary>
	/// Colour last applied to the pose texture; SetTexState compares against it, so an unchanged
	/// colour queues no work.
	/// </summary>
	public UnityEngine.Color m_nowTexColor;
	public UnityEngine.Color m_setTexColor;

	/// <summary>
	/// Pose texture position saved before it is parked at y -5000, and restored by SetTexColor.
	/// </summary>
	public Vector3 m_resetTexPos;

	public UIButtonMessage m_detailButton;

	UnityEngine.Color m_nowColor;

	/// <summary>
	/// Last busy state passed to UpdateButtonColor, so the button is recoloured only when that
	/// state changes.
	/// </summary>
	bool m_dbtActive;
	/// <summary>
	/// Read once in Start, so a Tween added to the button later is not seen by UpdateDetailButton.
	/// </summary>
	bool m_isDetailTween;

	/// <summary>
	/// Entries switched between LayoutA for battle units and LayoutB for materials by ChangeLayout.
	/// </summary>
	public List<UnitMixDetail.ObjectLayoutData> posListData = new List<UnitMixDetail.ObjectLayoutData>();

	private JobType m_jobType;

	[SerializeField]
	private EvoPhase m_evoPhase = EvoPhase.BeforeEvo;
	public enum EvoPhase {
		BeforeEvo,
		AfterEvo,
	}

	/// <summary>
	/// Matches the UnitBase.GetAll getters: returns the total value and writes the base value to
	/// param; SettingParameterData leaves isAddMixBoost false.
	/// </summary>
	delegate int Operation(MemberInfo mi, out int param, bool isAddMixBoost = false);

	private TweenAlpha[] m_baseParamAlpha = new TweenAlpha[10];
	private TweenAlpha[] m_boostParamAlpha = new TweenAlpha[10];

	/// <summary>
	/// Set by OnUpdateAll only when the shown unit is the main of a double character; otherwise it
	/// keeps its previous value.
	/// </summary>
	private int m_subUnitId;

	void Start () {
		charaFrame = 0;
		subCharaFrame = 0;
		m_update = null;
		m_nowColor = m_baseColor;
		m_jobType = JobType.Normal;
		m_isDetailTween = m_detailButton.GetComponent<Tween>() != null;
		if (deformCharaRoot) {
			m_update += DeformUpdate;
		}
		m_update += UpdateDetailButton;
		int count = 0;
		// count walks 0, 1, 3, 4 and on to 10, skipping label index 2, so both label arrays need
		// at least eleven entries and slot i reads label i below 2 and label i+1 from 2 up.
		for (int i = 0; i < 10; ++i) {
			m_baseParamAlpha[i] = m_labelList.BeforeBaseParamLabel[count].GetComponent<TweenAlpha>();
			m_boostParamAlpha[i] = m_labelList.BeforeBoostParamLabel[count].GetComponent<TweenAlpha>();
			++count;
			if (count == 2) ++count;
		}
	}
	
	void Update () {
		if (m_update == null) {
			return;
		}
		m_update();
	}

	public void DeformUpdate() {
		// Each character animates on its own counter; one with charaType zero or less is skipped
		// and its counter does not advance.
		if (deformChara && deformChara.charaType > 0) {
			charaFrame++;
			deformChara.SetIdleAnim(charaFrame);
		}
		if (deformSubChara && deformSubChara.charaType > 0)
		{
			subCharaFrame++;
			deformSubChara.SetIdleAnim(subCharaFrame);
		}

	}

	/// <summary>
	/// 表示するキャラクターをセット
	/// </summary>
	public void SetDetail(MemberInfo memberInfo) {
		// No friend user is passed (-1) and parameter boost is off.
		OnSetMember(memberInfo, -1, false);
	}

	/// <summary>
	/// 表示情報データのアップデート
	/// </summary>
	public void UpdateData() {
		this.OnUpdateAll ();
	}

	protected override void OnSetMember(MemberInfo memberInfo, int friendUserId, bool isParamBoost = false)
	{
		// isParamBoost is forced to false here whatever the caller passes.
		base.OnSetMember(memberInfo, friendUserId, false);

		Unit unit = GlobalObject.instance.GetUnit(unitId);

		// 進化前後分割進化対応
		SettingParameterData(UnitMixDetail.StateType.Hp, UnitBase.GetAllHp, memberInfo, memberInfo.boost.Hp, ParameterBoostData.ParameterType.HP);
		SettingParameterData(UnitMixDetail.StateType.Atk, UnitBase.GetAllAttack, memberInfo, memberInfo.boost.Atk, ParameterBoostData.ParameterType.Power);
		SettingParameterData(UnitMixDetail.StateType.Spd, UnitBase.GetAllAttackSpeed, memberInfo, memberInfo.boost.Asp, ParameterBoostData.ParameterType.AttackSpeed);
		SettingParameterData(UnitMixDetail.StateType.Heal, UnitBase.GetAllRecoverSpeed, memberInfo, memberInfo.boost.Rsp, ParameterBoostData.ParameterType.RecoverySpeed);
		SettingParameterData(UnitMixDetail.StateType.Range, UnitBase.GetAllAttackRange, memberInfo, memberInfo.boost.Rng, ParameterBoostData.ParameterType.Range);
		SettingParameterData(UnitMixDetail.StateType.StunHp, UnitBase.GetAllStunHp, memberInfo, memberInfo.boost.StunHp, ParameterBoostData.ParameterType.StunHP);
		SettingParameterData(UnitMixDetail.StateType.Def, UnitBase.GetAllDefense, memberInfo, memberInfo.boost.Def, ParameterBoostData.ParameterType.Defence);
		SettingParameterData(UnitMixDetail.StateType.StunAttack, UnitBase.GetAllStunAttack, memberInfo, memberInfo.boost.StunAtk, ParameterBoostData.ParameterType.StunPower);
		SettingParameterData(UnitMixDetail.StateType.MoveSpeed, UnitBase.GetAllMoveSpeed, memberInfo, memberInfo.boost.Spd, ParameterBoostData.ParameterType.Speed);
		SettingParameterData(UnitMixDetail.StateType.Critical, UnitBase.GetAllCritical, memberInfo, memberInfo.boost.Critical, ParameterBoostData.ParameterType.Critical);

		UILabel atkHitLab = GetParamLabel(UnitMixDetail.StateType.AtkHit);
		if(atkHitLab != null)
		{
			// Hit count has no boost column, so only the base label is written.
			atkHitLab.text = UnitBase.AttackNum(unit.hit);
		}

		this.abilityManager.SetEvolutionPhase(m_evoPhase);

		SetTweenAlphaEnabled(true);
	}

	private void SettingParameterData(UnitMixDetail.StateType stateType, Operation action, MemberInfo mi, int boostParam, ParameterBoostData.ParameterType boostType)
	{
		int baseParam;
		// result is the total and baseParam the value before bonuses, so diff is what the bonuses
		// add; total 120 with base 100 gives diff 20.
		int result = action(mi, out baseParam);
		int diff = result - baseParam;

        Unit unit;
        // The sub side of a double character is looked up in the pair-unit table, so its boost
        // level comes from there.
        if (mi.IsDoubleCharacterSub() == true)
        {
            unit = GlobalObject.instance.GetPairUnit(mi.unitId);
        }
        else
        {
            unit = GlobalObject.instance.GetUnit(mi.unitId);
        }
		int userBoostParam = unit.boost.GetBoostParam((int)boostType);
		// Green when the member's boost is below the player's boost for this stat, yellow
		// otherwise; member 3 against player 5 gives "[00FF00]+3".
		string stateColorCode = boostParam < userBoostParam ? "[00FF00]" : "[FFFF00]";
		string boostString = stateColorCode + "+" + boostParam;

		// Only a positive difference is shown through AlterParameter; zero or a negative
		// difference shows the plain total.
		if(diff > 0)
		{
			SettingDataLabel(GetParamLabel(stateType), UnitBase.AlterParameter(result.ToString(), diff));
			SettingDataLabel(GetParamLabel(stateType, true), boostString);
		}
		else
		{
			SettingDataLabel(GetParamLabel(stateType), result);
			SettingDataLabel(GetParamLabel(stateType, true), boostString);
		}
	}

	public override void OnUpdateAll() {
		base.OnUpdateAll();
		int imageId = -1;

		// The character is spawned once and kept until UnloadCharaTexture; the texture loads in a
		// coroutine, so type, facing and idle frame are set in its callback.
		if (deformCharaRoot && deformChara == null) {
			deformChara = HomeManager.Instance.InstantiateObject<MixCharacter> (HomeManager.Instance.evoMixData.evoMixCharacter, deformCharaRoot, Vector3.zero);


            // Returning here also leaves the level text, layout and mask below unchanged for this
            // call.
            if (unitId <= 0)
            {
                return;
            }

			// imageId is set only when the main character is spawned in this same call; otherwise
			// it stays -1 for the comparison below.
			imageId = GlobalObject.instance.units[unitId].imageId;
			GlobalObject.instance.StartCoroutine(GlobalObject.instance.AddCharaTextureCorouitne (GlobalObject.instance.units[unitId].imageId, delegate() {
				deformChara.SetCharaType(false, unitId);
				deformChara.dir = Dir16.Down;
				deformChara.SetIdleAnim(0);
			}));
		}
        if (deformSubCharaRoot && deformSubChara == null)
        {
            deformSubChara = HomeManager.Instance.InstantiateObject<MixCharacter>(HomeManager.Instance.evoMixData.evoMixCharacter, deformSubCharaRoot, Vector3.zero);


            if (unitId <= 0)
            {
                return;
            }

            Unit unit = GlobalObject.instance.GetUnit(unitId);
            // The sub unit id is taken only from a unit that is the main of a double character.
            if (unit != null && unit.IsDoubleCharacterMain)
            {
                m_subUnitId = unit.pairUnitId;
            }

            if (m_subUnitId <= 0)
            {
                return;
            }

            // When the pair uses the main unit's image, no texture load or setup is started for
            // the sub character.
            if(imageId == GlobalObject.instance.pairUnits[m_subUnitId].imageId)
            {
                return;
            }

            GlobalObject.instance.StartCoroutine(GlobalObject.instance.AddCharaTextureCorouitne(GlobalObject.instance.pairUnits[m_subUnitId].imageId, delegate () {
                deformSubChara.SetCharaType(true, m_subUnitId);
                deformSubChara.dir = Dir16.Down;
                deformSubChara.SetIdleAnim(0);
            }));
        }

        if (levelParamText) {
			// At or above max level the max-level text and dashes are shown; otherwise remaining
			// exp is needExp minus exp, e.g. 500 - 320 gives 180.
			if (level >= maxLevel) {
				levelParamText.text = string.Format("{0}{1} {2} / {3}", "[ffa500]", HomeStringWrapper.GetString(HomeStringWrapper.TEXT_ID.MaxLevel), "[ffffff]", maxLevel);
				if (restExpParamText) {
					restExpParamText.text = "- - -";
				}
			} else {
				string s = string.Empty;
				// Both listed job types use normalStateColorCode; any other job type leaves the
				// colour tag empty.
				switch (m_jobType) {
				case JobType.Normal:
					s = normalStateColorCode;
					break;
				case JobType.Ultimate:
					s = normalStateColorCode;
					break;	
				}

				levelParamText.text = string.Format("{0}{1} {2} / {3}", s, level, "[ffffff]", maxLevel);
				if (restExpParamText) {
					restExpParamText.text = ( needExp - exp).ToString();
				}
			}
		}
		// 画面の切り替え制御情報
		Unit u = GlobalObject.instance.GetUnit (unitId);

		// Units that cannot battle are treated as materials.
		bool isMaterial = !u.CanBattle;
		// 二度目の合成ユニットかどうか
		bool isEvol2mat = u.IsEvo2Material;

		// Materials get LayoutB and others LayoutA; the mask below picks one of three display
		// sets: battle unit, material, or second-evolution material.
		ChangeLayout(isMaterial);

		// 表示切り替え制御
		SetMask ((DispMask)(!isMaterial ? 0x1F77F : (!isEvol2mat ? 0x15061 : 0x5767)));

		if (m_labelList.windowRoot) {
			// ステータスウィンドウ有り無し
			m_labelList.windowRoot.SetActive(!isMaterial);
		}
	}

	private void ChangeLayout(bool isMaterial)
	{
		UnitMixDetail.ObjectLayoutData.LayoutType layoutType = (isMaterial)
			? UnitMixDetail.ObjectLayoutData.LayoutType.LayoutB
			: UnitMixDetail.ObjectLayoutData.LayoutType.LayoutA;

		foreach(UnitMixDetail.ObjectLayoutData data in posListData)
		{
			data.SetLayout(layoutType);
		}
	}

	/// <summary>
	/// ラベルの値を変更
	/// </summary>
	void SettingDataLabel(UILabel lab, string state) {
		// A null label is ignored, so a stat without a label slot is skipped silently.
		if (lab == null) {
			return;
		}
		lab.text = state;
	}
	void SettingDataLabel(UILabel lab, int state) {
		SettingDataLabel (lab, state.ToString());
	}

	public void SetTexState(bool isEvoUnit, bool isEnoughMaterial) {
		// Non-evolution units leave the texture colour and button state as they are.
		if (!isEvoUnit) {
			return;
		}

		// White is kept when there is no poseTexture, which leaves the detail button enabled.
		UnityEngine.Color buttonColor = UnityEngine.Color.white;
		// テクスチャの色
		if (poseTexture) {
			// 進化に必要な情報
			// 見つけた事があるか
			bool isKnown = GlobalObject.instance.playerInfo.isKnownUnit(unitId);

			if (deformChara != null)
			{
				deformChara.IsKnown(isKnown, isEnoughMaterial);
			}
			if (deformSubChara != null)
			{
				deformSubChara.IsKnown(isKnown, isEnoughMaterial);
			}

			// Unknown units turn grey when enough material is held and black otherwise.
			if (!isKnown) {
				if(isEnoughMaterial) {
					buttonColor = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1.0f);
				} else {
					buttonColor = UnityEngine.Color.black;
				}
			}

			// A new colour parks the texture off-screen and lets SetTexColor tint it and restore
			// its place once mainTexture has loaded.
			if (m_nowTexColor != buttonColor)
			{
				// A change still waiting for its texture has parked it already, so the place it saved is kept.
				if (poseTexture.transform.localPosition != new Vector3(0f, -5000f, 0f))
				{
					m_resetTexPos = poseTexture.transform.localPosition;
				}
				poseTexture.transform.localPosition = new Vector3(0f, -5000f, 0f);
				m_setTexColor = buttonColor;
				m_update += SetTexColor;
			}
		}
		m_isKnown = buttonColor != UnityEngine.Color.black;
		if (m_detailButton)
		{
			m_detailButton.GetComponent<BoxCollider>().enabled = m_isKnown;
			m_detailButton.enabled = m_isKnown;
		}
	}

	public UnityEngine.Color GetDetailButtonColor(bool isEnable)
	{
		// The disabled colour halves red, green and blue but keeps alpha, so white becomes (0.5,
		// 0.5, 0.5, 1).
		UnityEngine.Color c = m_nowColor;
		UnityEngine.Color multi = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1.0f);

		return isEnable ? c : new UnityEngine.Color(c.r * multi.r, c.g * multi.g, c.b * multi.b, c.a * multi.a);
	}

	public void ChangeStart() {
		
	}

	void UpdateDetailButton()
	{
		if (m_detailButton == null)
		{
			return;
		}
		// ボタン無効反映
		bool isActive = m_isDetailTween && m_detailButton.GetComponent<Tween>().IsActive;
		// Busy while this panel's Tween or the button's Tween is active; recolouring happens only
		// when that state flips.
		bool isActiveNow = GetComponent<Tween>().IsActive ? true : isActive;
		if (m_dbtActive == isActiveNow) {
			return;
		}
		
		UpdateButtonColor(isActiveNow);
		m_dbtActive = isActiveNow;
	}

	public void SetJobType(JobType type)
	{
		m_jobType = type;
	}

	public void SetUltimate(bool isUltimate)
	{
		// Reapplies the colour with the last busy state so the new base shows at once.
		m_nowColor = isUltimate ? m_ultBaseColor : m_baseColor;
		UpdateButtonColor(m_dbtActive);
	}

	//ボタンの色を更新
	void UpdateButtonColor(bool isActive)
	{
		if(m_detailButton == null)
		{
			return;
		}
		UISprite sprite = null;

		// Only the first child sprite named BackGround is tinted.
		foreach (UISprite bkSprite in m_detailButton.GetComponentsInChildren<UISprite>())
		{
			if (bkSprite.name != "BackGround")
			{
				continue;
			}
			sprite = bkSprite;
			break;
		}

		if(sprite != null)
		{ 
			// Dimmed while a tween is busy, otherwise dimmed only when the unit is marked unknown.
			sprite.color = GetDetailButtonColor(isActive ? false : m_isKnown);
		}

	}

	//ポーズのテクスチャは重くなるので、更新している最中にポーズのテクスチャが見えないように
	void SetTexColor() {
		// Runs each frame from m_update while mainTexture is null, keeping the texture parked
		// until it loads.
		if(poseTexture.mainTexture == null){
			return;
		}
		poseTexture.color = m_nowTexColor = m_setTexColor;

		poseTexture.transform.localPosition = m_resetTexPos;
		// Removing itself ends the per-frame check.
		m_update -= SetTexColor;
	}

	public void UnloadCharaTexture () {
		// Each character's type is cleared with id -1 before it is destroyed, and the field is
		// nulled so the next OnUpdateAll spawns a new one.
		if (deformChara != null) {
			deformChara.SetCharaType (false, -1);
			GameObject.Destroy (deformChara.gameObject);
			deformChara = null;
		}
		if (deformSubChara != null)
		{
			deformSubChara.SetCharaType(true, -1);
			GameObject.Destroy(deformSubChara.gameObject);
			deformSubChara = null;
		}
	}

	private UILabel GetParamLabel(UnitMixDetail.StateType stateType, bool boost = false)
	{
		// The StateType value is used directly as the index into either label list.
		return boost ? m_labelList.BeforeBoostParamLabel[(int)stateType] : m_labelList.BeforeBaseParamLabel[(int)stateType];
	}

	private void SetTweenAlphaEnabled(bool flag)
	{
		// Null slots, whose labels have no TweenAlpha, are skipped.
		for (int i = 0; i < 10; i++) {
			if (m_baseParamAlpha[i] != null) {
				m_baseParamAlpha[i].enabled = flag;
			}
			if (m_boostParamAlpha[i] != null) {
				m_boostParamAlpha[i].enabled = flag;
			}
		}
	}

	private bool m_subCharaDrawFlag = false;

    private bool IsSubCharaDrawFlag()
	{
		return m_subCharaDrawFlag;
	}

	public void SetSubCharaDrawFlag(bool drawFlag)
	{
		m_subCharaDrawFlag = drawFlag;
	}

	public void SetDrawDeformChara(bool drawMainChara)
	{
		// Main and sub roots are shown one at a time: true shows the main character, false the
		// sub.
		if (deformCharaRoot != null)
		{
			deformCharaRoot.gameObject.SetActive(drawMainChara);
		}
		if(deformSubCharaRoot != null)
		{
			deformSubCharaRoot.gameObject.SetActive(!drawMainChara);
		}
	}
}
