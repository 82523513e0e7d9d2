/*
 * Base page that shows one unit's details. SetMember first runs the overridable OnSetMember, which
 * copies values from a MemberInfo and from unit, skill and support skill data fetched through
 * GlobalObject into plain fields and hands the member to whichever graph, group, icon and plate
 * components are assigned. OnUpdateAll then writes those fields into the assigned labels, sprites
 * and textures; every UI reference is optional and checked before use. The skill area has one or
 * two tabs, normal and combined skill, tracked by Index and Count and switched through SetIndex or
 * OnPressChangeGeneralSkill. Material units show their skill text in the material labels instead
 * of the skill and support areas.
 */
using UnityEngine;

/// <summary>
/// ユニット情報ページの抽象クラス.
/// </summary>
public abstract class UnitInfoBase : MonoBehaviour
{
    /// <summary>スキルIDが指定されていないとき（エラーではない）.</summary>
    public const int INVALID_SKILL_ID = 0;

    /// <summary>ロード用コントローラー.</summary>
    protected LoadingCardController loadingController;

    /// <summary>
    /// 経験値バー
    /// </summary>
    public HBar expHBar;

    /// <summary>
    /// no.
    /// </summary>
    public UILabel noLabel;

    /// <summary>
    /// ユニット名.
    /// </summary>
    public UILabel nameLabel;

    /// <summary>
    /// コスト.
    /// </summary>
    public UILabel costParamText;

    /// <summary>
    /// レベル.
    /// </summary>
    public UILabel levelParamText;

    /// <summary>
    /// 次のレベルまであと何？ 項目.
    /// </summary>
    public UILabel restExpNameText;

    /// <summary>
    /// 次のレベルまであと何？.
    /// </summary>
    public UILabel restExpParamText;

    /// <summary>
    /// 属性スプライト.
    /// </summary>
    public UISprite attributeSprite;

    /// <summary>
    /// 属性.
    /// </summary>
    public UILabel attributeText;

    /// <summary>
    /// スキル名.
    /// </summary>
    public UILabel skillNameLabel;

    /// <summary>
    /// スキル詳細.
    /// </summary>
    public UILabel skillExplanationLabel;

    /// <summary>
    /// スキルレベル.
    /// </summary>
    public UILabel skillLevelParamText;

    /// <summary>
    /// サポートスキル名.
    /// </summary>
    public UILabel leaderSkillNameLabel;

    /// <summary>
    /// サポートスキル詳細.
    /// </summary>
    public UILabel leaderSkillExplanationLabel;

    /// <summary>
    /// 必要SP.
    /// </summary>
    public UILabel skillExecPointLabel;

    /// <summary>
    /// 必殺技種別スプライト.
    /// </summary>
    public UISprite skillTypeSprite;

    /// <summary>
    /// スキルレベル 項目.
    /// </summary>
    public UILabel skillLevelTitle;

    /// <summary>
    /// 必要SP 項目.
    /// </summary>
    public UILabel skillExecPointTitle;

    /// <summary>
    /// スキル切り替え用コライダー.
    /// </summary>
    public Collider generalSkillCollider;

    /// <summary>
    /// 素材名.
    /// </summary>
    public UILabel materialTitleLabel;

    /// <summary>
    /// 素材詳細.
    /// </summary>
    public UILabel materialDetailLabel;

    /// <summary>
    /// ポーズをとっているキャラクター画像.
    /// </summary>
    public UITexture poseTexture;

    /// <summary>
    /// オーラ背景.
    /// </summary>
    public UITexture rareBg;

    /// <summary>
    /// ロード中スプライト.
    /// </summary>
    public UISprite loadingSprite;

    /// <summary>
    /// No.
    /// </summary>
    [HideInInspector]
    public int no;

    /// <summary>
    /// ユニットID.
    /// </summary>
    [HideInInspector]
    public int unitId;

    /// <summary>
    /// メインユニットのユニットId.
    /// </summary>
    [HideInInspector]
    public int mainUnitId;

    /// <summary>
    /// ユニット名（日本語）.
    /// </summary>
    [HideInInspector]
    public string nameJP;

    /// <summary>
    /// 属性.
    /// </summary>
    [HideInInspector]
    public int attr;

    /// <summary>
    /// 最大LV.
    /// </summary>
    [HideInInspector]
    public int maxLevel;

    /// <summary>
    /// ユニットのLV.
    /// </summary>
    [HideInInspector]
    public int level;

    /// <summary>
    /// ユニットのHP.
    /// </summary>
    [HideInInspector]
    public int hp;

    /// <summary>
    /// ユニットの攻撃力.
    /// </summary>
    [HideInInspector]
    public int atk;

    /// <summary>
    /// ユニットの防御力.
    /// </summary>
    [HideInInspector]
    public int def;

    /// <summary>
    /// ユニットの攻撃速度.
    /// </summary>
    [HideInInspector]
    public int asp;

    /// <summary>
    /// ユニットの攻撃範囲.
    /// </summary>
    [HideInInspector]
    public int range;
    /// <summary>
    /// Base cost of the main unit, kept next to the ability-adjusted cost so OnUpdateAll can
    /// compare the two when choosing the cost colour.
    /// </summary>
    [HideInInspector]
    private int _cost;
    /// <summary>
    /// コスト.
    /// </summary>
    public int cost;

    /// <summary>
    /// 経験値.
    /// </summary>
    [HideInInspector]
    public int exp;

    /// <summary>
    /// 必要経験値量.
    /// </summary>
    [HideInInspector]
    public int needExp;

    /// <summary>
    /// スキルレベル.
    /// </summary>
    [HideInInspector]
    public int skillLevel;

    /// <summary>
    /// スキルID.
    /// </summary>
    [HideInInspector]
    public int skillId;

    /// <summary>
    /// スキル名.
    /// </summary>
    [HideInInspector]
    public string skillName;

    /// <summary>
    /// スキル説明.
    /// </summary>
    [HideInInspector]
    public string skillExplanation;

    /// <summary>
    /// スキルMax LV.
    /// </summary>
    [HideInInspector]
    public int skillMaxLevel;

    /// <summary>
    /// スキル必要SP.
    /// </summary>
    [HideInInspector]
    public int skillExecPoint;

    /// <summary>
    /// 指揮効果ID.
    /// </summary>
    [HideInInspector]
    public int leaderSkillId;

    /// <summary>
    /// 指揮効果名.
    /// </summary>
    [HideInInspector]
    public string leaderSkillName;

    /// <summary>
    /// 指揮効果説明.
    /// </summary>
    [HideInInspector]
    public string leaderSkillExplanation;

    /// <summary>
    /// 合体キャラクターか.
    /// </summary>
    [HideInInspector]
    public bool isDoubleCharacter;

    /// <summary>
    /// 合体キャラクターのサブか.
    /// </summary>
    [HideInInspector]
    public bool isDoubleCharacterSub;

    /// <summary>
    /// 合体キャラクターのスキル.
    /// </summary>
    [HideInInspector]
    public int doubleSkillId;

    /// <summary>
    /// 合体キャラクターのスキル名.
    /// </summary>
    [HideInInspector]
    public string doubleSkillName;

    /// <summary>
    /// 合体キャラクターのスキル説明.
    /// </summary>
    [HideInInspector]
    public string doubleSkillExplanation;

    /// <summary>パラメータ演出グラフコントローラ.</summary>
    public ParameterGraphController paramGraph;

    /// <summary>隠し能力演出グラフコントローラ.</summary>
    public HiddenParameterGraphController hiddenParamGraph;

    /// <summary>ユニットグループ. 2012/06/18 追加.</summary>
    public UnitGroup unitGroup;

    /// <summary>2012/06/22 追加.</summary>
    public DoubleParameterGraphController doubleParamGraph;

    /// <summary>アビリティアイコン.</summary>
    public HomeAbilityIconManager abilityManager;

    /// <summary>必殺技アイコン.</summary>
    public HomeSpAttackIconManager spAttackManager;

    /// <summary>リミットプレート.</summary>
    public LimitPlateBase limitPlate;

    /// <summary>
    /// Set from unit.IsMaterial in OnSetMember; true makes SetSkill and SetSupportSkill return
    /// early and lets SetMaterialInfo fill the material labels.
    /// </summary>
    private bool isMaterial;

    /// <summary>
    /// Skill tab on display: 0 is the normal skill and any other value is the combined skill.
    /// </summary>
    private int Index;
    /// <summary>
    /// Number of skill tabs, 1 or 2, set in SetSkill; it is 0 until the first OnUpdateAll, and
    /// SetIndex does nothing while it is 0.
    /// </summary>
    private int Count;
    public int rareCount = 8;

    /// <summary>
    /// レア度.
    /// </summary>
    [HideInInspector]
    public int rare = -1;

    /// <summary>カードID.</summary>
    private int cardId = -1;

    /// <summary>
    /// Creates the loading controller on first use, tied to this object, loadingSprite and
    /// poseTexture, and reuses it after that; both Load in OnUpdateAll and Unload in OnDisable go
    /// through here.
    /// </summary>
    private LoadingCardController _LoadingController
    {
        get
        {
            if (loadingController == null)
            {
                loadingController = LoadingController.Create<LoadingCardController>(
                    gameObject, loadingSprite, poseTexture);
                loadingController.AlphaRate = 0.25f;
            }
            return loadingController;
        }
    }

    /// <summary>
    /// 破棄処理.
    /// </summary>
    private void OnDisable()
    {
        // Texture破棄.
        if ((poseTexture) && cardId >= 0)
        {
            // Resetting cardId to -1 keeps a second disable from unloading again; OnSetMember sets
            // it anew.
            _LoadingController.Unload(cardId);
            cardId = -1;
        }

        // Auraテクスチャ破棄.
        if ((rareBg) && rareBg.material != null)
        {
            // Only the texture is dropped; the material stays, so OnUpdateAll does not create
            // another one.
            rareBg.mainTexture = null;
        }
    }

    /// <summary>
    /// Create Aura Material.
    /// </summary>
    private void CreateAuraMaterial()
    {
        // Called only when rareBg has no material; the shader is looked up by name at run time.
        rareBg.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        rareBg.color = Color.white;
    }

    /// <summary>
    /// メンバーのセット.
    /// </summary>
    /// <param name="memberInfo">中身.</param>
    /// <param name="friendUserId">フレンドのUserId.</param>
    public void SetMember(MemberInfo memberInfo, int friendUserId = -1, bool isParamBoost = false)
    {
        // Order matters: OnUpdateAll reads the fields that OnSetMember fills.
        OnSetMember(memberInfo, friendUserId, isParamBoost);
        OnUpdateAll();
    }

    /// <summary>
    /// Sets the member.
    /// </summary>
    /// <param name="memberInfo">中身.</param>
    /// <param name="friendUserId">フレンドのUserId.</param>
    protected virtual void OnSetMember(MemberInfo memberInfo, int friendUserId, bool isParamBoost = false)
    {
        GlobalObject globalObject = GlobalObject.instance;

        // そのままデータセット.
        no = memberInfo.no;
        unitId = memberInfo.unitId;
        isDoubleCharacterSub = memberInfo.IsDoubleCharacterSub();
        // Starts as the sub flag and, for a non-sub unit, is OR'd with the main flag below, so it
        // is true for either half of a combined pair.
        isDoubleCharacter = isDoubleCharacterSub;
        // The displayed unit supplies attribute, name, stats, range and skills; mainUnit, which
        // for a sub is looked up by pair ID, supplies rarity, max level, needed exp, cost, card
        // image and combined skill.
        Unit unit = globalObject.GetDoubleCharacterUnit(memberInfo);
        Unit mainUnit;
        if (isDoubleCharacterSub == true)
        {
            mainUnit = globalObject.GetUnitFromPairId(memberInfo.unitId);
        }
        else
        {
            mainUnit = unit;
            isDoubleCharacter |= unit.IsDoubleCharacterMain;
        }
        mainUnitId = mainUnit.id;
        Skill skill = globalObject.GetSkill(unit.skillId);
        LeaderSkill leaderSkill = globalObject.GetLeaderSkill(unit.leaderSkillId);

        attr = unit.attr;
        // Rarity is at least 1: a stored 0 or -1 becomes 1.
        rare = Mathf.Max(1, mainUnit.rare);
        nameJP = unit.GetName();
        maxLevel = mainUnit.maxLevel;
        level = memberInfo.level;
        exp = memberInfo.exp;
        needExp = mainUnit.GetExp(level);
        hp = unit.GetHp(level);
        atk = unit.GetAtk(level);
        def = unit.GetDef(level);
        asp = unit.GetAsp(level);
        range = unit.maxRange;
        _cost = mainUnit.cost;
        cost = mainUnit.CostWithAbility(memberInfo.abilityLevel, memberInfo.IsDoubleCharacter());
        skillLevel = memberInfo.skillLevel;
        skillId = unit.skillId;
        skillName = skill.nameJP;
        skillExplanation = skill.explanationJP;
        skillMaxLevel = skill.maxLevel;
        skillExecPoint = skill.GetExecPoint(skillLevel, unit.hit);
        leaderSkillId = unit.leaderSkillId;
        leaderSkillName = leaderSkill.nameJP;
        leaderSkillExplanation = leaderSkill.explanation;
        Skill doubleSkill = globalObject.GetSkill(mainUnit.coopSkillId);
        doubleSkillId = mainUnit.coopSkillId;
        doubleSkillName = doubleSkill.nameJP;
        doubleSkillExplanation = doubleSkill.explanationJP;

        // 必要なテクスチャの管理のためのカードID.
        cardId = mainUnit.cardImageId;

        // Taken before any graph is filled; doubleParamGraph is used only when neither paramGraph
        // nor hiddenParamGraph is assigned.
        bool isParamGraph = (paramGraph) || (hiddenParamGraph);
        if (paramGraph)
        {
            paramGraph.SetUnit(memberInfo, isParamBoost);
        }

        if (hiddenParamGraph)
        {
            hiddenParamGraph.SetUnit(memberInfo, isParamBoost);
        }

        if (unitGroup)
        {
            unitGroup.SetUnit(memberInfo);
        }

        // 合体能力. 2012/06/22 ここに挿入.
        if ((isParamGraph == false) && (doubleParamGraph))
        {
            doubleParamGraph.SetUnit(memberInfo, isParamBoost);
        }

        if (abilityManager)
        {
            abilityManager.SetMember(memberInfo, 1.0f);
        }

        if (spAttackManager)
        {
            spAttackManager.Set(unit);
        }

        if (limitPlate)
        {
            limitPlate.SetMember(memberInfo, LimitPlateBase.Attr.All);
        }

        isMaterial = unit.IsMaterial();
    }

    /// <summary>
    /// 各ラベルへの全項目の反映.
    /// </summary>
    public virtual void OnUpdateAll()
    {
        // No.
        if (noLabel)
        {
            // Pads to four digits: ID 42 shows as "No. 0042", while IDs above 9999 print every
            // digit.
            noLabel.text = string.Format("No. {0:0000}", mainUnitId);
        }

        // ユニット名.
        SetName(nameJP);

        // 属性スプライト.
        if (attributeSprite)
        {
            // Clamps the index into 0 to 5: an attr of -1 uses entry 0 and 9 uses entry 5.
            attributeSprite.spriteName = Unit.attrSpriteNames[Mathf.Clamp(attr, 0, 5)];
        }

        // レベル,次のレベルまで.
        bool isMax = level >= maxLevel;

        // 経験値バー.
        if (expHBar)
        {
            // Hidden at max level, when isMax is true.
            expHBar.gameObject.SetActive(!isMax);
            // The float cast avoids integer division: exp 30 of needExp 120 gives 0.25.
            expHBar.value = (exp / (float)needExp);
        }

        // コスト.
        if (costParamText)
        {
            string colorCode = string.Empty;
            Unit unit = GlobalObject.instance.GetUnit(mainUnitId);
            // A combined main unit counts double: with a base of 10 and a cost of 5 the values
            // match and it turns cyan; a cost of 4 gives 8, which differs, so it turns yellow. For
            // a plain unit, a base of 10 and a cost of 10 gets no colour tag.
            int multiple = unit.IsDoubleCharacterMain ? 2 : 1;
            if (_cost != (cost * multiple))
            {
                colorCode = "[FFFF00]"; // 黄.
            }
            else if (unit.IsDoubleCharacterMain) // 合体キャラクターならば水色.
            {
                colorCode = "[00F8F8]";
            }

            // Colour tag first, then cost right-aligned in two places: a cost of 7 in yellow gives
            // "[FFFF00] 7".
            costParamText.text = string.Format("{1}{0, 2}", cost, colorCode);
        }

        // レベル.
        if (levelParamText != null)
        {
            if (isMax)
            {
                // At max level: an orange tag, the max-level word, a white tag, then "/" and
                // maxLevel.
                levelParamText.text = string.Format("{0}{1}{2}/{3}",
                    "[ffa500]",
                    HomeStringWrapper.GetString(HomeStringWrapper.TEXT_ID.MaxLevel),
                    "[ffffff]",
                    maxLevel);

                // 次のレベルまでは非表示
                if (restExpParamText)
                {
                    restExpParamText.gameObject.SetActive(false);
                }
                if (restExpNameText)
                {
                    restExpNameText.gameObject.SetActive(false);
                }
            }
            else
            {
                // %2dで常に二桁表示になっているので対応したものに変更.
                levelParamText.text = string.Format("{0, 2}/{1, 2}",
                    level,
                    maxLevel);

                // 次のレベルまで.
                if (restExpParamText)
                {
                    restExpParamText.gameObject.SetActive(true);
                    // Shows the exp still needed: needExp 120 and exp 30 give "90".
                    restExpParamText.text = (needExp - exp).ToString();
                }
                if (restExpNameText)
                {
                    restExpNameText.gameObject.SetActive(true);
                }
            }
        }

        // 属性アイコン.
        if (attributeSprite != null)
        {
            // Runs after the earlier attributeSprite step, so this name is the one that stays.
            attributeSprite.spriteName = HomeCRL.GetNenSpriteName(attr);
        }
        // 属性テキスト.
        if (attributeText != null)
        {
            attributeText.text = HomeCRL.GetNenName(attr);
        }

        // スキル.
        SetSkill();

        // サポートスキル.
        SetSupportSkill();

        // 素材情報ラベル.
        SetMaterialInfo();

        // ポーズ.
        if (poseTexture)
        {
            // Loads the pose for the cardId that OnSetMember stored.
            _LoadingController.Load(cardId);
        }

        // オーラ背景.
        if (rareBg)
        {
            if ((rareBg.material) == null)
            {
                CreateAuraMaterial();
            }

            // Aura texture is picked by rare, which OnSetMember keeps at 1 or above.
            rareBg.mainTexture = GlobalObject.instance.GetAuraTexture(rare);
            rareBg.MakePixelPerfect();
        }
    }

    /// <summary>
    /// スキル反映.
    /// </summary>
    private void SetSkill()
    {
        // Materials leave the skill labels untouched and keep skillName and skillExplanation for
        // SetMaterialInfo.
        if (isMaterial == true)
        {
            return;
        }

        string levelText = string.Empty;
        string execPoint = string.Empty;
        // A skill ID of 0 or below means no skill, not an error: names are cleared and the level
        // and SP texts stay empty.
        if (skillId > INVALID_SKILL_ID)
        {
            // 最大レベルのときはMAX表記.
            if (skillLevel < skillMaxLevel)
            {
                // Below max level the level is right-aligned in two places; at or above it an
                // orange MAX word is shown.
                levelText = string.Format("{0, 2}", skillLevel);
            }
            else
            {
                levelText = string.Format("{0}{1}",
                    "[ffa500]",
                    HomeStringWrapper.GetString(HomeStringWrapper.TEXT_ID.MaxLevel));
            }

            execPoint = string.Format("{0, 2}", skillExecPoint);
        }
        else
        {
            // UpdateSkillExplanation reads these for tab 0, so an ID with no skill shows empty
            // name and text.
            skillName = string.Empty;
            skillExplanation = string.Empty;
        }

        if (skillLevelParamText != null)
        {
            skillLevelParamText.text = levelText;
        }

        if (skillExecPointLabel != null)
        {
            skillExecPointLabel.text = execPoint;
        }
        
        // ダブルスキルが取得出来なかった場合は空白
        if(doubleSkillId <= 0)
        {
            doubleSkillName = string.Empty;
            doubleSkillExplanation = string.Empty;
        }
        
        // 必殺 タブに対応
        Count = doubleSkillName != string.Empty ? 2 : 1;
        // Count is 2 only when a combined skill name is left after the clearing above; the tab
        // always returns to 0, and the switch collider is enabled only with two tabs.
        ResetIndex();
        UpdateCollider(Count > 1);
        UpdateSkillExplanation();
    }


    /// <summary>
    /// スキル情報を更新
    /// </summary>
    protected void UpdateSkillExplanation()
    {
        bool isGeneral = false;

        string nameLabel, explanationLabel;
        if (Index == 0)
        {
            nameLabel = skillName;
            explanationLabel = skillExplanation;

            // Tab 0 uses this panel sprite and shows the level and SP rows; the combined tab uses
            // the other sprite and hides them.
            SetSkillTypeSprite("CharaSkillPanel_3");
            isGeneral = true;
        }
        else
        {
            nameLabel = doubleSkillName;
            explanationLabel = doubleSkillExplanation;

            SetSkillTypeSprite("CharaSkillPanel_4");
        }

        if (skillNameLabel != null)
        {
            skillNameLabel.text = nameLabel;
        }

        if (skillExplanationLabel != null)
        {
            skillExplanationLabel.text = explanationLabel;
        }
        
        if (skillExecPointLabel)
        {
            skillExecPointLabel.text = string.Format("{0, 2}", skillExecPoint);
        }

        // Skill Level.
        if (skillLevelTitle != null)
        {
            // The level and SP title and value labels are enabled only on tab 0.
            skillLevelTitle.enabled = isGeneral;
        }
        if (skillLevelParamText != null)
        {
            skillLevelParamText.enabled = isGeneral;
        }

        // Skill ExecPoint.
        if (skillExecPointTitle != null)
        {
            skillExecPointTitle.enabled = isGeneral;
        }
        if (skillExecPointLabel != null)
        {
            skillExecPointLabel.enabled = isGeneral;
        }
    }


    private void SetSkillTypeSprite(string spriteName)
    {
        if (skillTypeSprite != null)
        {
            skillTypeSprite.spriteName = spriteName;
        }
    }


    private void UpdateCollider(bool isEnable)
    {
        if (generalSkillCollider != null)
        {
            generalSkillCollider.enabled = isEnable;
        }
    }


    public void SetIndex(int index)
    {
        if (Count<=0)
        {
            return;
        }

        // Wraps the index into the tab count: with 2 tabs, 3 gives 1; with 1 tab any index gives
        // 0; -1 % 2 is -1 in C#, which the 0 test treats as the combined tab.
        Index = index % Count;              //0, 1
        UpdateSkillExplanation();
    }


    private void ResetIndex()
    {
        Index = 0;
    }


    protected void IncrementIndex()
    {
        // Toggles between 0 and 1 without consulting Count, unlike SetIndex.
        Index = 1 - Index;
    }
    

    protected virtual void OnPressChangeGeneralSkill()
    {   
        // ボタンを押したらスキル表示を入れ替える
        IncrementIndex();
        // Press handler for the skill switch; subclasses may override it.
        UpdateSkillExplanation();
    }

    /// <summary>
    /// サポートスキル反映.
    /// </summary>
    private void SetSupportSkill()
    {
        if (isMaterial == true)
        {
            return;
        }

        // A support skill ID of 0 or below clears both labels.
        if (leaderSkillId > 0)
        {
            SetSupportSkill(leaderSkillName, leaderSkillExplanation);
        }
        else
        {
            SetSupportSkill(string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Serch and Set Support Skill.
    /// </summary>
    /// <param name="_supportSkillName">スキル名</param>
    /// <param name="_supportSkillExplain">スキル説明文</param>
    protected virtual void SetSupportSkill(string _supportSkillName, string _supportSkillExplain)
    {
        if (leaderSkillNameLabel)
        {
            leaderSkillNameLabel.text = _supportSkillName;
        }

        if (leaderSkillExplanationLabel)
        {
            leaderSkillExplanationLabel.text = _supportSkillExplain;
        }
    }

    /// <summary>
    /// 素材情報反映.
    /// </summary>
    private void SetMaterialInfo()
    {
        if (isMaterial == false)
        {
            return;
        }

        if (materialTitleLabel)
        {
            // For materials, the skill name and explanation serve as the material title and
            // detail.
            materialTitleLabel.text = skillName;
        }

        if (materialDetailLabel)
        {
            materialDetailLabel.text = skillExplanation;
        }
    }

    /// <summary>
    /// ユニット名のセットと色の再設定.
    /// </summary>
    /// <param name="name">ユニット名.</param>
    public void SetName(string name)
    {
        if (nameLabel)
        {
            // nameJP is updated only when a nameLabel is assigned; combined characters are drawn
            // yellow, others white.
            nameJP = name;
            nameLabel.text = nameJP;
            nameLabel.color = isDoubleCharacter ? Color.yellow : Color.white;
        }
    }

    /// <summary>
    /// パッシブスキルの品切れ中表記.
    /// </summary>
    /// <param name="flg">If set to <c>true</c> flg.</param>
    public void SetOnce (bool flg)
    {
        abilityManager.SetOnce(flg);
    }
}
