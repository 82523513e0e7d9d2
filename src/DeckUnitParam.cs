/*
 * Fills the five status panels of a deck unit card in one of four display types: ranks or numbers,
 * each for the main stats or the hidden stats. SetUnit caches the member and prepares both
 * parameter graphs. It then draws through the method that GetDispParamFunc picks for m_ParamType,
 * or clears through GetHideParamFunc when the member is null. ChangeParam and Copy only change
 * m_ParamType and redraw from the cached member through SetParam. Each stat goes through
 * SetRankParameter, SetNullRankParameter or SetParameter, which fold the rank type onto a panel
 * index, lay out the labels for the mode and set the background sprite; cost and type labels are
 * written alongside.
 */
using System;
using UnityEngine;

/// <summary>
/// けっこん時の右側のパラメータ表記のためのクラス.
/// </summary>
public class DeckUnitParam : DeckUnitBase
{
    /// <summary>
    /// フォントランクのサイズ指定.
    /// </summary>
    const float SIZE_RANK = 24f;

    /// <summary>
    /// フォント値のサイズ指定.
    /// </summary>
    const float SIZE_PARAM = 22f;


    /// <summary>
    /// フォント値のサイズ指定.
    /// </summary>
    const float SIZE_PARAM_W = 18f;

    /// <summary>
    /// アタッカ時パネル名.
    /// </summary>
    const string SPRITE_PANEL_ATTACKER = "StatusPanel_1";

    /// <summary>
    /// サポータ時パネル名.
    /// </summary>
    const string SPRITE_PANEL_SUPPORT = "StatusPanel_1";

    [SerializeField]
    private UILabel m_Cost;

    [SerializeField]
    private UILabel m_Type;


    /// <summary>
    /// パラメータグラフ用のグラフィック.
    /// </summary>
    [SerializeField]
    ParameterGraph m_ParamGraph;
    /// <summary>
    /// Backs the hidden-stat rank view as m_ParamGraph backs the main-stat one; SetDispPanel shows
    /// at most one of them.
    /// </summary>
    [SerializeField]
    HiddenParameterGraph m_hiddenParamGraph;

    /// <summary>
    /// Background whose sprite the deck-slot overload of SetUnit chooses from the attacker check.
    /// </summary>
    [SerializeField]
    private UISprite m_Bg;

    [SerializeField]
    private UISprite m_StatusPanelBg;

    /// <summary>
    /// 表示位置のパネル配列.
    /// </summary>
    [SerializeField]
    private StatusPanel[] m_StatusPanels;

    /// <summary>
    /// Slides this panel in and out when the card switches between the parameter view and the skill
    /// view.
    /// </summary>
    [SerializeField]
    private Tween m_Tween;

    /// <summary>
    /// キャッシュしておくメンバー情報.
    /// </summary>
    MemberInfo m_CacheMember;

    /// <summary>
    /// 表示タイプ.
    /// </summary>
    ParamType m_ParamType;

    /// <summary>
    /// 表示タイプ毎の動的Dispメソッド.
    /// </summary>
    public System.Action<MemberInfo, Chara.AssistParam> GetDispParamFunc()
    {
        // Both number types share DispParamNumber, which branches on m_ParamType itself; Max or
        // any other value falls back to the main-stat rank view.
        switch (m_ParamType)
        {
            case ParamType.Number:
                return DispParamNumber;
            case ParamType.HiddenParamNumber:
                return DispParamNumber;
            case ParamType.Rank:
                return DispParamRank;
            case ParamType.HiddenParamRank:
                return DispHiddenParamRank;
            default:
                return DispParamRank;
        }
    }

    /// <summary>
    /// 表示タイプ毎の動的Hideメソッド.
    /// </summary>
    public System.Action GetHideParamFunc()
    {
        // Mirrors GetDispParamFunc, so each display type is cleared by the method that matches how
        // it draws.
        switch (m_ParamType)
        {
            case ParamType.Number:
                return HideParamNumber;
            case ParamType.HiddenParamNumber:
                return HideParamNumber;
            case ParamType.Rank:
                return HideParamRank;
            case ParamType.HiddenParamRank:
                return HideHiddenParamRank;
            default:
                return HideParamRank;
        }
    }

    /// <summary>
    /// 表示タイプ.
    /// </summary>
    private enum ParamType
    {
        /// <summary>
        /// ChangeParam steps through these values in order and wraps before Max; a new instance
        /// starts at Number, the first value.
        /// </summary>
        Number,
        HiddenParamNumber,
        Rank,
        HiddenParamRank,
        Max
    }

    public void SetUnit(MemberInfo member, int deckIndexId, HomeCRL.DeckType deckType)
    {
        // The attacker check only chooses the background sprite; the drawing itself is shared with
        // the override below.
        m_Bg.spriteName = UnitBase.IsAttacker(deckIndexId, deckType) ? SPRITE_PANEL_ATTACKER : SPRITE_PANEL_SUPPORT;
        this.SetUnit(member, deckIndexId);
    }

    /// <summary>
    /// 親クラスのSetUnitメソッドをoverride.
    /// </summary>
    /// <param name="member">メンバー格納クラス情報.</param>
    public override void SetUnit(MemberInfo member, int deckIndexId, bool isParamBoost = false)
    {
        // メンバー情報をキャッシュしておく
        m_CacheMember = member;

        // メンバー情報がnullじゃ無い場合
        if (member != null)
        {
            // 加算パラメータを取得
            Chara.AssistParam assistParam = UnitBase.GetAssistParam(member);

            // アシストパネルのセットアップ
            m_ParamGraph.SetUnit(member, deckIndexId, false);
            // Both graphs are prepared before drawing, because the rank views read their values
            // from these graphs.
            m_ParamGraph.SetAlterStatus(member, assistParam);

            // 隠しパラメータのセットアップ
            m_hiddenParamGraph.SetUnit(member, deckIndexId, false);
            m_hiddenParamGraph.SetAlterStatus(member, assistParam);

            // データ描画
            GetDispParamFunc()(member, assistParam);
        }
        else
        {
            // 表示用UIのクリエイト
            GetHideParamFunc()();

            // コストのみ消す
            SetCost(string.Empty);
            // The cost and type labels are blanked here because the hide methods touch only the
            // five stat panels.
            SetType(string.Empty);
        }
    }

    /// <summary>
    /// すべてのパネルを非表示.
    /// </summary>
    void NullDispPanel()
    {
        // Unlike SetDispPanel, this hides both graphs whatever the display type.
        m_ParamGraph.SetEnable(false);
        m_hiddenParamGraph.SetEnable(false);
    }

    void SetDispPanel(bool isDisp)
    {
        // A graph shows only when drawing is requested and the type is its own rank view; the
        // number views pass false, so both graphs hide.
        m_ParamGraph.SetEnable(isDisp && m_ParamType == ParamType.Rank);
        m_hiddenParamGraph.SetEnable(isDisp && m_ParamType == ParamType.HiddenParamRank);
    }

    void DispParamRank(MemberInfo member, Chara.AssistParam assistParam)
    {
        SetDispPanel(true);

        // u supplies the unit type, while the cost comes from subUnit: the unit paired through
        // selfPairId for the sub side of a double character, otherwise u itself.
        Unit u = GlobalObject.instance.GetDoubleCharacterUnit(member);
        Unit subUnit;
        if (member.IsDoubleCharacterSub())
        {
            subUnit = GlobalObject.instance.GetUnitFromPairId(member.selfPairId);
        }
        else
        {
            subUnit = u;
        }

        // These overloads take no values; each reads its rank from m_ParamGraph inside
        // SetRankParameter.
        SetHp();
        SetAttackPower();
        SetAttackSpeed();
        SetAttackRange();
        SetRecoverSpeed();

        // Passes the base cost and the ability-adjusted cost so SetCost can color any mismatch.
        SetCost(subUnit.cost, subUnit.CostWithAbility(member.abilityLevel, member.IsDoubleCharacter()), GetCostColorKind(member));
        SetType(UnitBase.UnitType(u.type));
    }

    /// <summary>
    /// 「隠しパラメータ」表示モードでRankのみ.
    /// </summary>
    /// <param name="member">Member.</param>
    void DispHiddenParamRank(MemberInfo member, Chara.AssistParam assistParam)
    {
        SetDispPanel(true);

        Unit u = GlobalObject.instance.GetDoubleCharacterUnit(member);
        Unit subUnit;
        if (member.IsDoubleCharacterSub())
        {
            subUnit = GlobalObject.instance.GetUnitFromPairId(member.selfPairId);
        }
        else
        {
            subUnit = u;
        }

        // Fills the same five panels as the main view. Ranks come from m_hiddenParamGraph because
        // m_ParamType is HiddenParamRank here.
        SetStunHp();
        SetDef();
        SetMoveSpeed();
        SetCritical();
        SetStunAttack();

        SetCost(subUnit.cost, subUnit.CostWithAbility(member.abilityLevel, member.IsDoubleCharacter()), GetCostColorKind(member));
        SetType(UnitBase.UnitType(u.type));
    }



    /// <summary>
    /// 「パラメータ」表示モードで数値のみ.
    /// </summary>
    /// <param name="member">Member.</param>
    void DispParamNumber(MemberInfo member, Chara.AssistParam assistParam)
    {
        // Hides both graphs so only the number labels show.
        SetDispPanel(false);

        Unit u = GlobalObject.instance.GetDoubleCharacterUnit(member);
        if (m_ParamType == ParamType.Number)
        {
            // Each stat gets its computed text plus the member's boost value for that stat, which
            // SetParameter turns into the boost label text.
            SetHp(member, u, member.boost.Hp);
            // The attack text also takes the unit's hit count.
            SetAttackPower(member, u.hit, u, member.boost.Atk);
            SetAttackSpeed(member, u, member.boost.Asp);
            SetAttackRange(member, u, member.boost.Rng);
            SetRecoverSpeed(member, u, member.boost.Rsp);
        }
        else if (m_ParamType == ParamType.HiddenParamNumber)
        {
            SetStunHp(member, u, member.boost.StunHp);
            SetDef(member, u, member.boost.Def);
            SetMoveSpeed(member, u, member.boost.Spd);
            SetCritical(member, u, member.boost.Critical);
            SetStunAttack(member, u, member.boost.StunAtk);
        }


        Unit subUnit;
        if (member.IsDoubleCharacterSub())
        {
            // For the sub side of a double character, the cost is read from the unit that
            // GetUnitFromPairId returns for member.unitId.
            subUnit = GlobalObject.instance.GetUnitFromPairId(member.unitId);
        }
        else
        {
            subUnit = u;
        }

        SetCost(subUnit.cost, subUnit.CostWithAbility(member.abilityLevel, member.IsDoubleCharacter()), GetCostColorKind(member));
        SetType(UnitBase.UnitType(u.type));
    }

    /// <summary>
    /// 「パラメータ」表示モードで非表示.
    /// </summary>
    void HideParamRank()
    {
        // Blanks the five main-stat rank panels after hiding both graphs.
        NullDispPanel();
        SetNullRankParameter(ParamRankList.RankType.Hp);
        SetNullRankParameter(ParamRankList.RankType.Atk);
        SetNullRankParameter(ParamRankList.RankType.AtkSpeed);
        SetNullRankParameter(ParamRankList.RankType.AtkRange);
        SetNullRankParameter(ParamRankList.RankType.Recovery);
    }

    /// <summary>
    /// 「隠しパラメータ」表示モードで非表示.
    /// </summary>
    void HideHiddenParamRank()
    {
        NullDispPanel();
        // The stun HP slot is keyed by RankType.Max, the same key SetStunHp uses.
        SetNullRankParameter(ParamRankList.RankType.Max);
        SetNullRankParameter(ParamRankList.RankType.Def);
        SetNullRankParameter(ParamRankList.RankType.MoveSpeed);
        SetNullRankParameter(ParamRankList.RankType.Critical);
        SetNullRankParameter(ParamRankList.RankType.StunAtk);
    }

    /// <summary>
    /// 「パラメータ」表示モードで非表示.
    /// </summary>
    void HideParamNumber()
    {
        // With hideSelectionFlag false, SetParameter never reads the unit's boost. Each panel is
        // laid out for numbers with empty text and its value and boost labels disabled.
        Unit u = UnitBase.UnitStat(-1);
        SetDispPanel(false);
        // Indices 0 to 4 cast to RankType fold onto panels 0 to 4 in GetAdjustRankType, so every
        // panel is covered once.
        for (int i = 0; i < 5; i++)
            SetParameter(string.Empty, (ParamRankList.RankType)i, u, 0, false);   // 空データを補填
    }

    public void Copy(DeckUnitParam param)
    {
        // Copies only the display type; the member must already be set on this instance, as
        // DeckUnitController.Copy does before calling this.
        SetParam(param.m_ParamType);
    }

    /// <summary>
    /// パラメータタイプの変更メソッド.
    /// </summary>
    public void ChangeParam()
    {
        // Example: Rank + 1 is HiddenParamRank, and HiddenParamRank + 1 equals Max, so the next
        // type is Number.
        ParamType nextParamType =
        m_ParamType + 1 == ParamType.Max
        ? ParamType.Number
        : m_ParamType + 1;

        SetParam(nextParamType);
    }

    /// <summary>
    /// Redraws from m_CacheMember, so it shows whatever member the last SetUnit supplied; with a
    /// null member it clears the panels the way the new type requires.
    /// </summary>
    void SetParam(ParamType paramType)
    {
        // パラメータタイプの変更
        m_ParamType = paramType;

        // メンバー情報がnullじゃ無い場合
        if (m_CacheMember != null)
        {
            // 加算パラメータを取得
            Chara.AssistParam assistParam = UnitBase.GetAssistParam(m_CacheMember);

            // 表示
            GetDispParamFunc()(m_CacheMember, assistParam);
        }
        else
        {
            // 非表示
            GetHideParamFunc()();
        }
    }

    public void TweenImmediate(bool isOn)
    {
        m_Tween.SetOn(isOn);
    }

    public void InTween(System.Action callback)
    {
        // Starts the slide-in from the left and stores the callback on the tween's in-callback
        // field.
        m_Tween.SetStartIn(Tween.Type.Left);
        m_Tween.callWhenTweenIn = callback;
    }

    public void OutTween(System.Action callback)
    {
        m_Tween.SetStartOut(Tween.Type.Left);
        m_Tween.callWhenTweenOut = callback;
    }

    /// <summary>
    /// 見た目切り替え時のアルファ値再生成.
    /// </summary>
    public void ChangeDisplayAndResetAlpha()
    {
        // Walks the first five panels; m_StatusPanels needs at least five entries or the indexer
        // throws.
        for (int i = 0; i < 5; i++)
        {
            TweenAssistUtil.ReSetTweenAlpha(this[i].m_Font.GetComponent<TweenAlpha>());
            TweenAssistUtil.ReSetTweenAlpha(this[i].m_ParameterBoostLabel.GetComponent<TweenAlpha>());
        }
    }

    void SetHp()
    {
        SetRankParameter(ParamRankList.RankType.Hp);
    }

    /// <summary>
    /// Number view: the text is passed with hideSelectionFlag true, so the value and boost labels
    /// are enabled.
    /// </summary>
    void SetHp(string hp, Unit unit, int boostParam = 0)
    {
        SetParameter(hp, ParamRankList.RankType.Hp, unit, boostParam, true);
    }

    void SetHp(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        // GetAllHp returns the total and gives the base through baseValue; bonus is their
        // difference. Example: total 1200 and base 1000 give bonus 200 and UnitBase.Hp(1200, 200);
        // a bonus of 0 or less uses UnitBase.Hp(1200).
        int total = UnitBase.GetAllHp(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetHp(UnitBase.Hp(total, bonus), unit, boostParam);
        else
            SetHp(UnitBase.Hp(total), unit, boostParam);
    }

    void SetAttackPower()
    {
        SetRankParameter(ParamRankList.RankType.Atk);
    }

    void SetAttackPower(string atk, Unit unit, int boostParam = 0)
    {
        SetParameter(atk, ParamRankList.RankType.Atk, unit, boostParam, true);
    }

    void SetAttackPower(MemberInfo mi, int hit, Unit unit, int boostParam = 0)
    {
        int baseValue;
        // Same total-minus-base split as HP, with the unit's hit count also passed to the
        // formatter.
        int total = UnitBase.GetAllAttack(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetAttackPower(UnitBase.AttackPowerSumOneLine(total, bonus, hit), unit, boostParam);
        else
            SetAttackPower(UnitBase.AttackPowerSumOneLine(total, hit), unit, boostParam);
    }

    void SetAttackSpeed()
    {
        SetRankParameter(ParamRankList.RankType.AtkSpeed);
    }

    void SetAttackSpeed(string atkSpeed, Unit unit, int boostParam = 0)
    {
        SetParameter(atkSpeed, ParamRankList.RankType.AtkSpeed, unit, boostParam, true);
    }

    void SetAttackSpeed(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        // Same split again; each remaining numeric setter differs only in the UnitBase getter and
        // formatter it calls.
        int total = UnitBase.GetAllAttackSpeed(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetAttackSpeed(UnitBase.AttackSpeed(total, bonus), unit, boostParam);
        else
            SetAttackSpeed(UnitBase.AttackSpeed(total), unit, boostParam);
    }

    void SetAttackRange()
    {
        SetRankParameter(ParamRankList.RankType.AtkRange);
    }

    void SetAttackRange(string atkRange, Unit unit, int boostParam = 0)
    {
        SetParameter(atkRange, ParamRankList.RankType.AtkRange, unit, boostParam, true);
    }

    void SetAttackRange(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllAttackRange(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetAttackRange(UnitBase.AttackRange(total, bonus), unit, boostParam);
        else
            SetAttackRange(UnitBase.AttackRange(total), unit, boostParam);
    }

    void SetRecoverSpeed()
    {
        SetRankParameter(ParamRankList.RankType.Recovery);
    }

    void SetRecoverSpeed(string recSpeed, Unit unit, int boostParam = 0)
    {
        SetParameter(recSpeed, ParamRankList.RankType.Recovery, unit, boostParam, true);
    }

    void SetRecoverSpeed(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllRecoverSpeed(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetRecoverSpeed(UnitBase.RecoverSpeed(total, bonus), unit, boostParam);
        else
            SetRecoverSpeed(UnitBase.RecoverSpeed(total), unit, boostParam);
    }

    void SetStunHp()
    {
        // The stun HP rank is stored in the panel that RankType.Max folds to.
        SetRankParameter(ParamRankList.RankType.Max);
    }

    void SetStunHp(string stunHp, Unit unit, int boostParam = 0)
    {
        SetParameter(stunHp, ParamRankList.RankType.Max, unit, boostParam, true);
    }

    void SetStunHp(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllStunHp(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetStunHp(UnitBase.StunHp(total, bonus), unit, boostParam);
        else
            SetStunHp(UnitBase.StunHp(total), unit, boostParam);
    }

    void SetDef()
    {
        SetRankParameter(ParamRankList.RankType.Def);
    }

    void SetDef(string def, Unit unit, int boostParam = 0)
    {
        SetParameter(def, ParamRankList.RankType.Def, unit, boostParam, true);
    }

    void SetDef(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllDefense(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetDef(UnitBase.Def(total, bonus), unit, boostParam);
        else
            SetDef(UnitBase.Def(total), unit, boostParam);
    }

    void SetMoveSpeed()
    {
        SetRankParameter(ParamRankList.RankType.MoveSpeed);
    }

    void SetMoveSpeed(string moveSpeed, Unit unit, int boostParam = 0)
    {
        SetParameter(moveSpeed, ParamRankList.RankType.MoveSpeed, unit, boostParam, true);
    }

    void SetMoveSpeed(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllMoveSpeed(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetMoveSpeed(UnitBase.MoveSpeed(total, bonus), unit, boostParam);
        else
            SetMoveSpeed(UnitBase.MoveSpeed(total), unit, boostParam);
    }

    void SetCritical()
    {
        SetRankParameter(ParamRankList.RankType.Critical);
    }

    void SetCritical(string critical, Unit unit, int boostParam = 0)
    {
        SetParameter(critical, ParamRankList.RankType.Critical, unit, boostParam, true);
    }

    void SetCritical(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllCritical(mi, out baseValue, false);
        int bonus = total - baseValue;
        if (bonus > 0)
            SetCritical(UnitBase.Critical(total, bonus), unit, boostParam);
        else
            SetCritical(UnitBase.Critical(total), unit, boostParam);
    }

    void SetStunAttack()
    {
        SetRankParameter(ParamRankList.RankType.StunAtk);
    }

    void SetStunAttack(string stunAtk, Unit unit, int boostParam = 0)
    {
        SetParameter(stunAtk, ParamRankList.RankType.StunAtk, unit, boostParam, true);
    }

    void SetStunAttack(MemberInfo mi, Unit unit, int boostParam = 0)
    {
        int baseValue;
        int total = UnitBase.GetAllStunAttack(mi, out baseValue, false);
        int bonus = total - baseValue;
        // Formatted through UnitBase.Stun, with the bonus shown only when it is positive.
        if (bonus > 0)
            SetStunAttack(UnitBase.Stun(total, bonus), unit, boostParam);
        else
            SetStunAttack(UnitBase.Stun(total), unit, boostParam);
    }

    /// <summary>
    /// Double marks a double character, which doubles the expected base cost in SetCost.
    /// </summary>
    private enum CostColorKind
    {
        Single,
        Double,
    }

    /// <summary>
    /// けっこんキャラパラメータのクラス.
    /// </summary>
    [System.Serializable]
    public class StatusPanel
    {
        public UIWidget.Pivot m_Pivot;         //! フォント文字のピボット.

        // 背景パネル
        public UISprite m_Bg;             //! 背景スプライト.
        /// <summary>
        /// Sprite name for the main-stat types; GetSpriteName copies it onto m_Bg.
        /// </summary>
        public UISprite m_BgRankSprite;                   //! キャッシュランク用スプライト.
        /// <summary>
        /// Sprite name for both hidden-stat types, also copied onto m_Bg by GetSpriteName.
        /// </summary>
        public UISprite m_BgHiddenParamRankSprite;                   //! キャッシュランク用スプライト.
        public Vector3 m_BgRankPosition;                  //! 背景パネル配置座標（ランク用）.
        public Vector3 m_BgParamPosition;                 //! 背景パネル配置座標（パラメータ用）.

        // ランク値
        public UILabel m_Font;            //! パラメータフォント.
        public Vector3 m_FontRankPosition;                //! 配置座標（ランク用）.
        /// <summary>
        /// Both layouts place the labels from this position, shifted by the layout's correction.
        /// </summary>
        public Vector3 m_FontParamPosition;               //! 配置座標（パラメータ用）.
        /// <summary>
        /// Only its UILabel component is used, to show the boost text, and its TweenAlpha is reset.
        /// </summary>
        public GameObject m_ParameterBoostLabel;          //! パラメータブーストラベル

        public UILabel m_Rank;            //! ランクフォント.
    }

    /// <summary>
    /// 表示タイプ毎の色
    /// </summary>
    const string DOUBLE_COST_COLOR = "[00F8F8]";
    const string OVER_COST_COLOR = "[FFFF00]";

    /// <summary>
    /// 表示タイプ毎の色を取得
    /// </summary>
    DeckUnitParam.CostColorKind GetCostColorKind(MemberInfo mi)
    {
        if (mi.IsDoubleCharacter())
        {
            return DeckUnitParam.CostColorKind.Double;
        }
        return DeckUnitParam.CostColorKind.Single;
    }

    /// <summary>
    /// コストの数値変更.
    /// </summary>
    /// <param name="cost">Cost.</param>
    void SetCost(int _cost, int cost, DeckUnitParam.CostColorKind colorKind = CostColorKind.Single)
    {
        // colorCode stays empty for a single unit whose costs agree, so the text carries no color
        // tag.
        string colorCode = string.Empty;

        int coefficient = colorKind == CostColorKind.Double ? 2 : 1;
        // The base cost is expected to equal the adjusted cost times the coefficient. Example:
        // single with base 10 and adjusted 8 gives 10 ≠ 8 and OVER_COST_COLOR; double with base 20
        // and adjusted 10 gives 20 = 20 and DOUBLE_COST_COLOR.
        if (_cost != cost * coefficient)
            colorCode = OVER_COST_COLOR;
        else if (colorKind == CostColorKind.Double)
            colorCode = DOUBLE_COST_COLOR;

        // The color tag comes first, and the adjusted cost, passed through UnitBase.DeckCost, is
        // right-aligned to three characters; NGUI reads the bracketed tag as a text color.
        SetCost(string.Format("{1}{0, 3}", UnitBase.DeckCost(cost), colorCode));
    }

    /// <summary>
    /// コストの数値変更.
    /// </summary>
    /// <param name="cost">Cost.</param>
    void SetCost(string recSpeed)
    {
        m_Cost.text = recSpeed;
    }

    void SetType(string type)
    {
        m_Type.text = type;
    }

    /// <summary>
    /// RankTypeをほかで宣言しているスプライトの要素数に補正
    /// </summary>
    /// <returns>The adjust rank type.</returns>
    /// <param name="rankType">Rank type.</param>
    int GetAdjustRankType(ParamRankList.RankType rankType)
    {
        // Folds a rank type onto the five panels by its integer value: a value of 7 lands on panel
        // 2, while 0 to 4 map to themselves.
        return (int)rankType % 5;
    }

    //! 背景用スプライト名取得.
    string GetSpriteName(ParamRankList.RankType rankType)
    {
        int index = GetAdjustRankType(rankType);

        // Both hidden types, rank and number, take the hidden-stat background.
        if (m_ParamType == ParamType.HiddenParamRank || m_ParamType == ParamType.HiddenParamNumber)
        {
            return this[index].m_BgHiddenParamRankSprite.spriteName;
        }
        return this[index].m_BgRankSprite.spriteName;
    }

    /// <summary>
    /// ランクの数値変更.
    /// </summary>
    /// <param name="rankType">ランクを登録するTransform,[ RankType.Hp ]</param>
    void SetRankParameter(ParamRankList.RankType rankType)
    {
        int index = GetAdjustRankType(rankType);

        // The rank view shows only the rank label; the value and boost labels are switched off.
        this[index].m_Rank.GetComponent<UILabel>().enabled = true;
        this[index].m_Font.GetComponent<UILabel>().enabled = false;
        this[index].m_ParameterBoostLabel.GetComponent<UILabel>().enabled = false;

        // レベルランク配置の変更
        if (m_ParamType == ParamType.HiddenParamRank)
        {
            // Both labels get the rank from the graph that matches the view, before the layout
            // below positions them.
            UnitBase.SetRankParameter(m_hiddenParamGraph, rankType, this[index].m_Font);
            UnitBase.SetRankParameter(m_hiddenParamGraph, rankType, this[index].m_Rank);
        }
        else
        {
            UnitBase.SetRankParameter(m_ParamGraph, rankType, this[index].m_Font);
            UnitBase.SetRankParameter(m_ParamGraph, rankType, this[index].m_Rank);
        }
        // Runs after the text is set, so pivot, position and scale come from the rank layout.
        CalcLayoutRank(rankType);

        this[index].m_Bg.spriteName = GetSpriteName(rankType);
    }

    void SetNullRankParameter(ParamRankList.RankType rankType)
    {
        int index = GetAdjustRankType(rankType);

        // Clears both labels without changing which of them is enabled, then applies the rank
        // layout and background.
        UnitBase.SetNullRankParameter(this[index].m_Font);
        UnitBase.SetNullRankParameter(this[index].m_Rank);
        CalcLayoutRank(rankType);

        this[index].m_Bg.spriteName = GetSpriteName(rankType);
    }

    void CalcLayoutRank(ParamRankList.RankType rankType)
    {
        int index = GetAdjustRankType(rankType);

        // パネル類の配置修正
        Vector3 correction = Vector3.zero;
        // Every type except Number gets the 10-unit shift to the left.
        switch (m_ParamType)
        {
            case ParamType.HiddenParamNumber:
            case ParamType.Rank:
            case ParamType.HiddenParamRank:
                correction = new Vector3(-10f, 0f, 0f);
                break;
        }
        // The rank layout uses the panel's own pivot. The rank label takes the shift, the value
        // label stays on m_FontParamPosition, and both are scaled to SIZE_RANK.
        this[index].m_Font.pivot = this[index].m_Pivot;
        this[index].m_Rank.pivot = this[index].m_Pivot;
        this[index].m_Font.transform.localPosition = this[index].m_FontParamPosition;
        this[index].m_Rank.transform.localPosition = this[index].m_FontParamPosition + correction;
        this[index].m_Bg.transform.localPosition = this[index].m_BgParamPosition;
        this[index].m_Font.transform.localScale = new Vector3(SIZE_RANK, SIZE_RANK, 1f);
        this[index].m_Rank.transform.localScale = new Vector3(SIZE_RANK, SIZE_RANK, 1f);
    }

    /// <summary>
    /// パラメータの数値変更.
    /// </summary>
    /// <param name="param">ステータス値.</param>
    /// <param name="rankType">ランクを登録するTransform.</param>
    /// <param name="unit">Unit</param>
    void SetParameter(string param, ParamRankList.RankType rankType, Unit unit, int boostParam = 0, bool hideSelectionFlag = true)
    {
        int index = GetAdjustRankType(rankType);

        // ステータス値登録
        UILabel label = this[index].m_ParameterBoostLabel.GetComponent<UILabel>();
        this[index].m_Font.text = param;

        // レベルランク配置の変更
        CalcLayoutParam(rankType);

        this[index].m_Bg.spriteName = GetSpriteName(rankType);

        // The flag turns the value and boost labels on or off together; the rank label is switched
        // off only when they are shown.
        this[index].m_Font.GetComponent<UILabel>().enabled = hideSelectionFlag;
        label.enabled = hideSelectionFlag;

        if (hideSelectionFlag)
        {
            this[index].m_Rank.GetComponent<UILabel>().enabled = false;

            // The boost offset is looked up with the raw rank type, not the folded panel index.
            int boostParamOffset = unit.GetLimitedGraphBoosrParam((int)rankType);

            // The boost label text comes from ColorSelectionOfLabel, given the unit's offset and
            // the member's boost value.
            label.text = ColorSelectionOfLabel(boostParamOffset, boostParam);

            // Both labels' alpha tweens are reset after the new text is set.
            TweenAssistUtil.ReSetTweenAlpha(label.GetComponent<TweenAlpha>());
            TweenAssistUtil.ReSetTweenAlpha(this[index].m_Font.GetComponent<TweenAlpha>());
        }
    }

    void CalcLayoutParam(ParamRankList.RankType rankType)
    {
        int index = GetAdjustRankType(rankType);

        // パネル類の配置修正
        Vector3 correction = Vector3.zero;
        switch (m_ParamType)
        {
            case ParamType.HiddenParamNumber:
            case ParamType.Rank:
            case ParamType.HiddenParamRank:
                correction = new Vector3(-10f, 0f, 0f);
                break;
        }
        // The number layout forces white text and a right pivot. Here the value label takes the
        // correction and the rank label stays put, the reverse of CalcLayoutRank.
        this[index].m_Font.color = Color.white;
        this[index].m_Rank.color = Color.white;
        this[index].m_Font.pivot = UIWidget.Pivot.Right;
        this[index].m_Rank.pivot = UIWidget.Pivot.Right;
        this[index].m_Font.transform.localPosition = this[index].m_FontParamPosition + correction;
        this[index].m_Rank.transform.localPosition = this[index].m_FontParamPosition;
        this[index].m_Bg.transform.localPosition = this[index].m_BgParamPosition;
        // The value label is scaled narrower than it is tall, SIZE_PARAM_W by SIZE_PARAM.
        this[index].m_Font.transform.localScale = new Vector3(SIZE_PARAM_W, SIZE_PARAM, 1f);
        this[index].m_Rank.transform.localScale = new Vector3(SIZE_PARAM, SIZE_PARAM, 1f);
    }

    /// <summary>
    /// StatusPanelへのアクセッサー.
    /// RankTypeで管理されるインデックスに対応する.
    /// </summary>
    /// <value>The status panel.</value>
    public StatusPanel this[int type]
    {
        get
        {
            // There is no check beyond the array's own; an index past the end throws
            // IndexOutOfRangeException.
            return m_StatusPanels[type];
        }
    }
}
