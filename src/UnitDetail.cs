/*
 * Controls which sub-panels of a unit detail view are shown, and fills the type and user labels.
 * Awake copies the serialized panel roots into maskObjects, indexed by the Mask enum. Each
 * MaskFlag bit is 1 shifted by that index, and each DispMask preset is a combination of those
 * bits. SetMask turns each registered root on or off from its bit. It also hides skill panels for
 * material units and shows the comment panel only for them, using the flag that OnSetMember
 * records. So SetMask should follow setting a member, or the previous unit's material flag decides
 * those panels.
 */
using System;
using UnityEngine;

/// <summary>
/// ユニットの詳細共通
/// </summary>
public class UnitDetail : UnitInfoBase
{
	/// <summary>
	/// 表示マスク
	/// DispMaskを変更した場合、先にMaskObjRootの登録をすること
	/// </summary>
	[Flags]
	public enum DispMask
	{
		/// <summary>
		/// Every panel in All_Panel: everything except ChangePage and Favorite.
		/// </summary>
		Normal = (int)MaskFlag.All_Panel,
		/// <summary>
		/// Same as Normal without the next-level panel.
		/// </summary>
		LvMax = (int)(MaskFlag.All_Panel & ~MaskFlag.NextLv),
		/// <summary>
		/// Normal plus the Favorite button, which All_Panel does not include.
		/// </summary>
		UnitDetail = (int)(MaskFlag.All_Panel | MaskFlag.Favorite),
		Material = (int)MaskFlag.Material_Panel,
		/// <summary>
		/// Removes the parameter graph, cost, hidden graph, group and double-character cursor
		/// panels.
		/// </summary>
		StrMixOnly = (int)(MaskFlag.All_Panel & ~MaskFlag.ParamOnly_Panel),
		StrMixOnly_LvMax = StrMixOnly & ~(int)MaskFlag.NextLv,
		/// <summary>
		/// Hides the next-level panel and adds the page-change control.
		/// </summary>
		Book = (int)((MaskFlag.All_Panel & ~MaskFlag.NextLv) | MaskFlag.ChangePage),
		/// <summary>
		/// No bits, so SetMask with this value deactivates every registered panel.
		/// </summary>
		Zoom = 0,
		/// <summary>
		/// The level text of the info panel; a unit not owned (no member number) shows none.
		/// </summary>
		ShowLevel = (int)MaskFlag.Lv,
		/// <summary>
		/// 通知情報・「はずす」ボタン: this screen has no panel for them, so they set no bit and
		/// clearing them changes nothing.
		/// </summary>
		NoticeList = 0,
		NoticeListEvo2Material = 0,
		Item = 0,
	}

    /// <summary>
    /// マスク番号
    /// </summary>
    private enum Mask
    {
        /// <summary>
        /// Start shares value 0 with HeadPanel, so loops from Start visit HeadPanel first.
        /// </summary>
        Start = 0,
        HeadPanel = 0,
        /// <summary>
        /// The values run 1, 2, 3 and on in declaration order. Inserting a member shifts every
        /// later bit in MaskFlag, and with it every stored DispMask value.
        /// </summary>
        Lv,
        NextLv,
        ParamGraph,

        Cost,
        Skill,
        LeaderSkill,
        ChangePage,
        Ability,
        SpAttack,
        Limited,

        Button_Start,
        /// <summary>
        /// Favorite shares Button_Start's value of 11, so it is 1 &lt;&lt; 11 = 2048 in MaskFlag.
        /// </summary>
        Favorite = Button_Start,
        Zoom,

        HiddenParamGraph,
        Comment,
        UnitGroup,
        DoubleCharaCursor,
        /// <summary>
        /// Max is 17 and sizes maskObjects. Button_End equals it.
        /// </summary>
        Max,
        Button_End = Max,
    }

    /// <summary>
    /// フラグ
    /// </summary>
	[Flags]
    public enum MaskFlag
    {
        /// <summary>
        /// Each flag is 1 shifted by its Mask index. This is what lets SetMask test bit i for
        /// maskObjects[i].
        /// </summary>
        HeadPanel = 1 << (int)Mask.HeadPanel,
        Lv = 1 << (int)Mask.Lv,
        NextLv = 1 << (int)Mask.NextLv,
        ParamGraph = 1 << (int)Mask.ParamGraph,
        Cost = 1 << (int)Mask.Cost,
        Skill = 1 << (int)Mask.Skill,
        LeaderSkill = 1 << (int)Mask.LeaderSkill,
        ChangePage = 1 << (int)Mask.ChangePage,
        AbilityPage = 1 << (int)Mask.Ability,
        SpAttack = 1 << (int)Mask.SpAttack,
        Limited = 1 << (int)Mask.Limited,
        Favorite = 1 << (int)Mask.Favorite,
        Zoom = 1 << (int)Mask.Zoom,
        HiddenParamGraph = 1 << (int)Mask.HiddenParamGraph,
        Comment = 1 << (int)Mask.Comment,
        UnitGroup = 1 << (int)Mask.UnitGroup,
        DoubleCharaCursor = 1 << (int)Mask.DoubleCharaCursor,
       
        BattleOnly_Panel = Lv | NextLv | ParamGraph | Cost | AbilityPage | SpAttack | Limited |
                           HiddenParamGraph | UnitGroup | DoubleCharaCursor,
        ParamOnly_Panel = ParamGraph | Cost | HiddenParamGraph | UnitGroup | DoubleCharaCursor,
        Material_Panel = HeadPanel | Skill | LeaderSkill | Zoom | Comment | DoubleCharaCursor,
        /// <summary>
        /// Includes neither ChangePage nor Favorite, so presets built from it leave those two off
        /// unless they add them.
        /// </summary>
        All_Panel = MaskFlag.HeadPanel | MaskFlag.Lv | MaskFlag.NextLv |
                    MaskFlag.ParamGraph | MaskFlag.Cost | MaskFlag.Skill |
                    MaskFlag.LeaderSkill | MaskFlag.Comment |
                    MaskFlag.AbilityPage | MaskFlag.SpAttack | MaskFlag.Limited | MaskFlag.HiddenParamGraph|
                    MaskFlag.Zoom|
                    MaskFlag.UnitGroup|MaskFlag.DoubleCharaCursor 
    }

    /// <summary>
    /// 見せるパネルと隠すパネルのオブジェくクト
    /// UnitDetailPanelのprefabを割り当てればOK
    /// ※未使用オブジェクトを設定して例外を出したくない場合、
    /// 　使った場合は、UnitDetail側でnullチェックを実装する
    /// </summary>
    [Serializable]
    public class MaskObjRoot
    {
        /// <summary>
        /// Each field fills one maskObjects slot. A field left unassigned stays null, and SetMask
        /// skips that slot.
        /// </summary>
        public GameObject headPanelRoot;
        public GameObject lvPanelRoot;
        public GameObject nextLvPanelRoot;
        public GameObject paramGraphRoot;
        public GameObject hiddenParamGraphRoot;
        public GameObject unitGroupRoot;
        public GameObject costRoot;
        public GameObject skillRoot;
        public GameObject leaderSkillRoot;
        public GameObject commentRoot;

        public GameObject changePage;
        public GameObject favoriteRoot;
        public GameObject zoomRoot;
        public GameObject abilityRoot;
        public GameObject spAttackRoot;
        public GameObject limitedPlateRoot;
        public GameObject doubleCharacterCursorRoot;
    }
    [SerializeField]
    private MaskObjRoot maskObjRoot;

	/// <summary>
	/// デコレーション
	/// </summary>
	public UISprite typeIcon;
	public UILabel typeParamText;
	public UILabel rankLabel;
	public UILabel userIdLabel;

	/// <summary>
	/// データ
	/// </summary>
	[HideInInspector]
	public int type;
	[HideInInspector]
	public int type2;

    /// <summary>
    /// マテリアルフラグ	
    /// </summary>
    bool material = false;

    /// <summary>
    /// マスク
    /// </summary>
    private GameObject[] maskObjects = new GameObject[(int)Mask.Max];

    /// <summary>
    /// Fills the mask array before any SetMask call, so subclasses that override Awake must call
    /// this base.
    /// </summary>
    protected virtual void Awake()
    {
        InitMaskList();
    }

	/// <summary>
	/// 表示物にマスク表示
	/// </summary>
	private void InitMaskList()
	{
        // Without a root every slot stays null, so SetMask then changes nothing.
        if (maskObjRoot == null)
        {
            return;
        }

        // Each assignment ties a root to the Mask index whose bit controls it. A root placed in
        // the wrong slot is shown by the wrong flag.
        maskObjects[(int)Mask.HeadPanel] = maskObjRoot.headPanelRoot;
        maskObjects[(int)Mask.Lv] = maskObjRoot.lvPanelRoot;
        maskObjects[(int)Mask.NextLv] = maskObjRoot.nextLvPanelRoot;
        maskObjects[(int)Mask.ParamGraph] = maskObjRoot.paramGraphRoot;
        maskObjects[(int)Mask.Cost] = maskObjRoot.costRoot;
        maskObjects[(int)Mask.Skill] = maskObjRoot.skillRoot;
        maskObjects[(int)Mask.LeaderSkill] = maskObjRoot.leaderSkillRoot;
        maskObjects[(int)Mask.ChangePage] = maskObjRoot.changePage;
        maskObjects[(int)Mask.Favorite] = maskObjRoot.favoriteRoot;
        maskObjects[(int)Mask.Zoom] = maskObjRoot.zoomRoot;
        maskObjects[(int)Mask.Ability] = maskObjRoot.abilityRoot;
        maskObjects[(int)Mask.SpAttack] = maskObjRoot.spAttackRoot;
        maskObjects[(int)Mask.Limited] = maskObjRoot.limitedPlateRoot;
        maskObjects[(int)Mask.HiddenParamGraph] = maskObjRoot.hiddenParamGraphRoot;
        maskObjects[(int)Mask.Comment] = maskObjRoot.commentRoot;
        maskObjects[(int)Mask.UnitGroup] = maskObjRoot.unitGroupRoot;
        maskObjects[(int)Mask.DoubleCharaCursor] = maskObjRoot.doubleCharacterCursorRoot;
	}

    /// <summary>
    /// メンバーをセットすると実行される
    /// </summary>
    protected override void OnSetMember(MemberInfo memberInfo, int friendUserId, bool isParamBoost = false)
    {
        // Base processing runs first; this class then records type data from the same member.
        base.OnSetMember(memberInfo, friendUserId, isParamBoost);

        GlobalObject Go = GlobalObject.instance;
        // Uses the same unit choice as UnitBase's GetAll methods.
        Unit unit = Go.GetDoubleCharacterUnit(memberInfo);

        type = unit.type;
        type2 = unit.type2;

        // Reset on every member, so a non-material unit clears the flag left by a material one.
        material = false;
        if (unit.IsMaterial())
        {
            material = true;
        }
    }

	/// <summary>
	/// マスク表示
	/// </summary>
	public virtual void SetMask(DispMask dispMask)
	{
		if (maskObjects == null)
        {
			return;
        }

        // The preset is tested one bit at a time against each Mask index.
        int dispMaskValue = (int)dispMask;

		for(Mask i = Mask.Start; i < Mask.Max; ++i)
		{
			// Unassigned roots are skipped rather than failing.
			if (maskObjects[(int)i] == null) continue;

			// For example, Material includes the Comment bit (1 << 14), so the comment root passes
			// this test under that preset.
			bool active = (dispMaskValue & (1 << (int)i)) > 0;

			// The material checks only switch panels off. A panel whose bit is clear stays hidden
			// whatever the unit is.
			if (active)
			{
				// 素材ユニットの場合、スキル表示を無効にする
				if (i == Mask.Skill || i == Mask.LeaderSkill)
				{
					if (material )
					{
						active = false;
					}
				}

				// 素材ユニット以外の場合、コメント表示を無効にする
				if ( i == Mask.Comment )
				{
					if (!material)
					{
						active = false;
					}
				}
			}
            // Every registered root is set each call, so a panel left out of the preset is
            // actively turned off.
            maskObjects[(int)i].SetActive(active);
		}
	}

    /// <summary>
    /// ユーザーをセットする
    /// </summary>
    public void SetUser(UserInfo userInfo)
    {
		// Each label is optional. A missing label is skipped through Unity's object truth test.
		if (rankLabel)
        {
			rankLabel.text = userInfo.rank.ToString();
        }

		if (userIdLabel)
        {
			userIdLabel.text = userInfo.userId.ToString().AddUserIdPeriod();
        }

        if (nameLabel)
        {
            // The name label comes from the base class. Its color is reset to white here for user
            // display.
            nameLabel.text = userInfo.name;
            nameLabel.color = Color.white;
        }
	}

    /// <summary>
    /// 画像関係を更新
    /// </summary>
	public void UpdateType()
	{
		if (typeIcon)
        {
			// Uses only the first type; type2 is stored but not displayed here.
			typeIcon.spriteName = HomeCRL.GetTypeSpriteName(type);
        }

		if (typeParamText)
        {
			typeParamText.text = GlobalObject.instance.playerParamInfo.GetTypeName(type);
        }
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void OnUpdateAll()
	{
		base.OnUpdateAll();
		// Runs after the base refresh, so the type icon and text reflect the type recorded in
		// OnSetMember.
		UpdateType();
	}
}
