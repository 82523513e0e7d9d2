/*
 * Drives a unit-detail panel for the mix screens: it tracks before and after values for each stat
 * and shows them in labels with colours, an enlarge-and-shrink effect and ability corrections.
 * CreateStateManager builds one StateSaveDataManager per character, adding a second only for a
 * double character's main, and seeds each StateSaveData with base values, boost values and the
 * unconditional ability correction. UpdateState later shifts each current value into the before
 * slot and stores a new one. UpdateLabel, UpdateBoostLabel and AbilityLabelSetting read those
 * values back for the manager chosen by selectedDoubleCharacterIndex, and ChangeDoubleCharacter
 * flips that index and re-sets the member shown. Update runs the per-frame visuals: the rarity
 * star's alpha pulse, the deformed character's idle frames and the shrink-back of enlarged labels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// mixOp.cs で利用するキャラ詳細
/// </summary>
public class UnitMixDetail : UnitDetail
{
    /// <summary>
    /// Indices 0 to 10 are base stats and 11 to 20 are their boost counterparts, in the same order.
    /// The members after Length have explicit values, so Length stays 21, BaseParamLength and
    /// StartBoostParam are both 11, EndBoostParam is 20 and BoostParamLength is 10. Label arrays
    /// and loops index by these values, so adding or reordering a member moves every index after
    /// it.
    /// </summary>
    public enum StateType
    {
        Hp,// 0
        Atk,// 1
        /// <summary>
        /// AtkHit never gets a StateSaveData entry; loops over base labels skip it, and
        /// SetAttackHit fills its label slot directly.
        /// </summary>
        AtkHit,// 2
        Spd,// 3
        Heal,// 4
        Range,// 5
        StunHp,// 6
        Def,// 7
        MoveSpeed,// 8
        StunAttack,// 9
        Critical,// 10
        BoostHp,// 11
        BoostAtk,// 12
        BoostSpd,// 13
        BoostHeal,// 14
        BoostRange,// 15
        BoostStunHp,// 16
        BoostDef,// 17
        BoostMoveSpeed,// 18
        BoostStunAttack,// 19
        BoostCritical,// 20
        Length,
        BaseParamLength = 11,
        StartBoostParam = (int)BoostHp,
        EndBoostParam = (int)BoostCritical,
        BoostParamLength = (int)EndBoostParam - (int)StartBoostParam + 1,
    }

    /// <summary>
    /// Set in the inspector. ResultEvoMix selects the evolution card offsets for the
    /// double-character cursor, and ResultMix stops OnPressChangeGeneralSkill from refreshing the
    /// skill text.
    /// </summary>
    private enum UnitMixDetailType
    {
        /// <summary>
        /// 合成画面
        /// </summary>
        StrMix,
        /// <summary>
        /// 結果：進化合成
        /// </summary>
        ResultEvoMix,
        /// <summary>
        /// 結果：強化合成
        /// </summary>
        ResultMix,
    }

    [System.Serializable]
    public class StateLabelData
    {
        /// <summary>
        /// Shown only for units that can battle; OnUpdateAll hides it for material units.
        /// </summary>
        public GameObject windowRoot;
        public UILabel[] BeforeBaseParamLabel = new UILabel[(int)StateType.BaseParamLength];
        public UILabel[] AfterBaseParamLabel = new UILabel[(int)StateType.BaseParamLength];
        public UILabel[] BeforeBoostParamLabel = new UILabel[(int)StateType.BaseParamLength];
        public UILabel[] AfterBoostParamLabel = new UILabel[(int)StateType.BaseParamLength];
    }

    [System.Serializable]
    public class ObjectLayoutData
    {
        public enum LayoutType
        {
            LayoutA,
            LayoutB,
        }

        public enum SetType
        {
            Position,
        }

        public GameObject baseRoot;
        public Vector3 layoutA;
        public Vector3 layoutB;

        public void SetLayout(LayoutType type)
        {
            // With no root assigned the call does nothing instead of throwing.
            if (baseRoot == null)
            {
                return;
            }

            switch (type)
            {
                case LayoutType.LayoutA:
                    SetPos(layoutA);
                    break;
                case LayoutType.LayoutB:
                    SetPos(layoutB);
                    break;
            }
        }

        private void SetPos(Vector3 pos)
        {
            baseRoot.transform.localPosition = pos;
        }
    }

    [System.Serializable]
    public class TweenAnimationData
    {
        public enum AnimationType
        {
            Scale,
            Color,
        }

        public AnimationType type;
        public UITweener.Method method;
        public UITweener.Style style;
        /// <summary>
        /// By default the curve runs from 0 at time 0 to 1 at time 1.
        /// </summary>
        public AnimationCurve Curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
        public bool ignoreTimeScale = true;
        public float delay;
        public float duration = 1f;
        public bool steeperCurves;
        public int tweenGroup;
        public GameObject eventReceiver;
        public string callWhenFinished;
        public bool updateTable = false;

        public Vector3 fromScale = Vector3.one;
        public Vector3 toScale = Vector3.one;

        public Color fromColor = Color.white;
        public Color toColor = Color.white;
    }

    [System.Serializable]
    public class TweenAnimationListData
    {
        /// <summary>
        /// FlushEffect walks this list in order; with no entries the effect root is still created,
        /// but nothing animates.
        /// </summary>
        public List<TweenAnimationData> animationList;
    }

    /// <summary>
    /// Holds one stat for one character: the previous and current raw values, the raw value at
    /// creation (the rare value), and the ability correction applied whenever the value is read.
    /// </summary>
    public class StateSaveData
    {
        private StateType m_type;
        private int m_beforeState;
        private int m_afterState;
        private int m_rareState;
        /// <summary>
        /// UpdateAssistParam sets this when swapping the correction changes the corrected current
        /// value; AbilityLabelSetting uses it to decide whether to enlarge the label.
        /// </summary>
        public bool IsChangeAssitParam
        {
            get;
            private set;
        }

        /// <summary>
        /// ApplyParam adds this member's boost values on top of the corrected base stats.
        /// </summary>
        private MemberInfo m_mi;

        private Chara.AssistParam assistParam;
        /// <summary>
        /// Before, after and rare all start at baseState, so a fresh entry reports no change. The
        /// correction starts as a new empty AssistParam until SetAssistParam is called.
        /// </summary>
        public StateSaveData(StateType type, int baseState, MemberInfo mi)
        {
            m_type = type;
            m_beforeState = m_afterState = baseState;
            assistParam = new Chara.AssistParam();
            m_mi = mi;
            m_rareState = baseState;
        }

        /// <summary>
        /// Moves the window one step: the current value becomes the before value. With a base of
        /// 90, calls with 100 and then 120 leave before at 100 and after at 120.
        /// </summary>
        public void UpdateState(int updateState)
        {
            m_beforeState = m_afterState;
            m_afterState = updateState;
        }

        public bool isMatchType(StateType type)
        {
            return m_type == type;
        }

        public void SetAssistParam(Chara.AssistParam parameter)
        {
            assistParam = parameter;
        }

        /// <summary>
        /// The comparison has to run before SetAssistParam replaces the stored correction, because
        /// it needs the old correction as bParam.
        /// </summary>
        public void UpdateAssistParam(Chara.AssistParam parameter)
        {
            CheckIsAssistParam(m_type, assistParam, parameter);
            SetAssistParam(parameter);
        }

        /// <summary>
        /// Applies the old and the new correction to the same raw current value and flags any
        /// difference; an Atk that gives 200 under the old correction and 220 under the new one
        /// sets the flag. Boost types and AtkHit match no case, so both results stay 0 and the flag
        /// is cleared.
        /// </summary>
        private void CheckIsAssistParam(StateType type, Chara.AssistParam bParam, Chara.AssistParam aParam)
        {
            int beforeValue = m_afterState;
            var afterValue = 0;
            var beforeValue2 = 0;

            switch (type)
            {
                case StateType.Hp:
                    afterValue = aParam.ApplyHp(beforeValue);
                    beforeValue2 = bParam.ApplyHp(beforeValue);
                    break;
                case StateType.Atk:
                    afterValue = aParam.ApplyAtk(beforeValue);
                    beforeValue2 = bParam.ApplyAtk(beforeValue);
                    break;
                case StateType.Spd:
                    afterValue = aParam.ApplyAsp(beforeValue);
                    beforeValue2 = bParam.ApplyAsp(beforeValue);
                    break;
                case StateType.Heal:
                    afterValue = aParam.ApplyRsp(beforeValue);
                    beforeValue2 = bParam.ApplyRsp(beforeValue);
                    break;
                case StateType.Range:
                    afterValue = aParam.ApplyRange(beforeValue);
                    beforeValue2 = bParam.ApplyRange(beforeValue);
                    break;
                case StateType.StunHp:
                    afterValue = aParam.ApplyStunHp(beforeValue);
                    beforeValue2 = bParam.ApplyStunHp(beforeValue);
                    break;
                case StateType.Def:
                    afterValue = aParam.ApplyDef(beforeValue);
                    beforeValue2 = bParam.ApplyDef(beforeValue);
                    break;
                case StateType.MoveSpeed:
                    afterValue = aParam.ApplyMoveSpeed(beforeValue);
                    beforeValue2 = bParam.ApplyMoveSpeed(beforeValue);
                    break;
                case StateType.StunAttack:
                    afterValue = aParam.ApplyStunAtk(beforeValue);
                    beforeValue2 = bParam.ApplyStunAtk(beforeValue);
                    break;
                case StateType.Critical:
                    afterValue = aParam.ApplyCritical(beforeValue);
                    beforeValue2 = bParam.ApplyCritical(beforeValue);
                    break;
            }

            IsChangeAssitParam = afterValue != beforeValue2;
        }

        public int GetState(bool isBefore)
        {
            // Picks the raw before or after value, and ApplyParam then corrects it; the rare value
            // is returned without correction.
            int oriState = isBefore ? m_beforeState : m_afterState;
            int calcState = ApplyParam(m_type, oriState);
            return calcState;
        }

        public int GetRareState()
        {
            return m_rareState;
        }

        /// <summary>
        /// Base stats get the ability correction plus the member's matching boost value, so an Hp
        /// of 1000 with no correction and a boost Hp of 50 reads 1050. Boost types and AtkHit fall
        /// to default and come back unchanged.
        /// </summary>
        private int ApplyParam(StateType type, int param)
        {
            switch (type)
            {
                case StateType.Hp:
                    return assistParam.ApplyHp(param) + m_mi.boost.Hp;
                case StateType.Atk:
                    return assistParam.ApplyAtk(param) + m_mi.boost.Atk;
                case StateType.Heal:
                    return assistParam.ApplyRsp(param) + m_mi.boost.Rsp;
                case StateType.Spd:
                    return assistParam.ApplyAsp(param) + m_mi.boost.Asp;
                case StateType.Range:
                    return assistParam.ApplyRange(param) + m_mi.boost.Rng;
                case StateType.StunHp:
                    return assistParam.ApplyStunHp(param) + m_mi.boost.StunHp;
                case StateType.Def:
                    return assistParam.ApplyDef(param) + m_mi.boost.Def;
                case StateType.MoveSpeed:
                    return assistParam.ApplyMoveSpeed(param) + m_mi.boost.Spd;
                case StateType.StunAttack:
                    return assistParam.ApplyStunAtk(param) + m_mi.boost.StunAtk;
                case StateType.Critical:
                    return assistParam.ApplyCritical(param) + m_mi.boost.Critical;
                default:
                    return param;
            }
        }
    }

    /// <summary>
    /// Keeps at most one StateSaveData per StateType in a list and finds entries by linear search;
    /// every entry gets the MemberInfo passed in here.
    /// </summary>
    public class StateSaveDataManager
    {
        public StateSaveDataManager(MemberInfo mi)
        {
            m_dataList = new List<StateSaveData>();
            m_mi = mi;
        }

        /// <summary>
        /// If the type already has an entry the call is ignored, so the first base value added for
        /// a type wins.
        /// </summary>
        public void Add(StateType type, int baseState)
        {
            bool isEmptyData = true;

            foreach (var data in m_dataList)
            {
                if (!data.isMatchType(type))
                {
                    continue;
                }

                isEmptyData = false;
                break;
            }

            if (isEmptyData)
            {
                var data = new StateSaveData(type, baseState, m_mi);
                m_dataList.Add(data);
            }
        }

        /// <summary>
        /// Gives every entry the same correction without touching IsChangeAssitParam, so the first
        /// later comparison is made against this value.
        /// </summary>
        public void InitAssisitParam(Chara.AssistParam parameter)
        {
            foreach (var data in m_dataList)
            {
                data.SetAssistParam(parameter);
            }
        }

        /// <summary>
        /// A type without an entry is skipped without notice.
        /// </summary>
        public void UpdateState(StateType type, int updateState)
        {
            foreach (var data in m_dataList)
            {
                if (!data.isMatchType(type))
                {
                    continue;
                }

                data.UpdateState(updateState);
                break;
            }
        }

        /// <summary>
        /// A type without an entry logs an error and returns null; every caller in this class uses
        /// the result directly.
        /// </summary>
        public StateSaveData GetData(StateType type)
        {
            foreach (var data in m_dataList)
            {
                if (!data.isMatchType(type))
                {
                    continue;
                }

                return data;
            }

            /* そのステートデータがなかったらここまで来てしまう */
            LorriRix.Gacha.EffectLog.LogError("StateSaveData Get Error : UnitMixDetail.cs");
            return null;
        }

        /// <summary>
        /// Returns -1 for a type without an entry, and GetStateText prints that value as it is.
        /// </summary>
        public int GetState(StateType type, bool isBefore)
        {
            foreach (var data in m_dataList)
            {
                if (!data.isMatchType(type))
                {
                    continue;
                }

                return data.GetState(isBefore);
            }

            return -1;
        }

        /// <summary>
        /// Returns 0 for a type without an entry.
        /// </summary>
        public int GetRareState(StateType type)
        {
            foreach (var data in m_dataList)
            {
                if (!data.isMatchType(type))
                {
                    continue;
                }

                return data.GetRareState();
            }
            return 0;
        }

        /// <summary>
        /// Clamps the corrected value to maxValue. With isColor it then adds an NGUI colour tag in
        /// front when the clamped value differs from the raw creation value. A value of 1200 with
        /// maxValue 999 and rare 800 gives the tag followed by 999; without isColor it gives just
        /// "999".
        /// </summary>
        public string GetStateText(StateType type, bool isBefore, int maxValue, bool isColor = false)
        {
            string result = string.Empty;

            int num = GetState(type, isBefore);
            if (num > maxValue)
            {
                num = maxValue;
            }

            if (isColor && (num != GetRareState(type)))
            {
                result = "[52FFFF]";
            }


            result += num.ToString();



            return result;
        }

        /// <summary>
        /// Each entry compares its old and new correction before storing the new one, which
        /// refreshes its IsChangeAssitParam.
        /// </summary>
        public void UpdateAssistParam(Chara.AssistParam parameter)
        {
            foreach (var data in m_dataList)
            {
                data.UpdateAssistParam(parameter);
            }
        }
        private List<StateSaveData> m_dataList;
        private MemberInfo m_mi;
    }

    /// <summary>
    /// Slot Main holds the shown member's manager and slot Sub the pair character's. Both are null
    /// until CreateStateManager runs, and Sub stays null for non-double members. Label code reads
    /// the slot at selectedDoubleCharacterIndex and assumes that manager exists.
    /// </summary>
    private StateSaveDataManager[] stateManager = new StateSaveDataManager[2];
    public float alphaAnimSpeed = 0.05f;
    public UILabel nowExpParamLabel;
    public TweenAnimationListData effectData;
    private GameObject effectRoot;
    public string playEffectName;
    public StateLabelData labelData;

    public UILabel backLevelParamLabel;
    public Transform resultDefalmCharaRoot;
    /// <summary>
    /// OnUpdateAll creates it lazily and UnloadCharaTexture destroys it. Update animates it only
    /// after its load callback has given it a positive charaType.
    /// </summary>
    private Attacker resultDefalmChara;
    /// <summary>
    /// Frame counter for the idle animation; Start resets it to 0 and each Update advances it by
    /// one.
    /// </summary>
    private int charaFrame;

    private const string SINGLE_RARE_SPRITE_NAME = "RareMark";
    private const string DOUBLE_RARE_SPRITE_NAME = "RareMark_W_s";
    public Transform rareStars;
    public GameObject rarePrefabs;
    public float rareInterval;
    private UISprite starSprite;
    /// <summary>
    /// Update uses only the low 6 bits, so any start value just sets where in the 64-frame pulse
    /// the star begins.
    /// </summary>
    private int rareAnimFrame;
    /// <summary>
    /// Star scale at creation. OnUpdateAll stretches x starting from this value, so repeated calls
    /// do not compound the stretch.
    /// </summary>
    private Vector3 srcScale;

    /// <summary>
    /// SetEffectLabel enlarges a label's parent to this scale. EffectUpdate then halves the excess
    /// each frame (effeSpeed 0.5) and stops once the scale is within effeRange of 1.
    /// </summary>
    private float effectSize = 3.0f;
    private float effeRange = 0.001f;
    private float effeSpeed = 0.5f;

    public Color stateUpColor;
    public Color stateColor;
    public Color stateDownColor;
    public Color abilityUpColor;

    public List<ObjectLayoutData> posListData = new List<ObjectLayoutData>();
    // 変更によりTS.Singleton<HomeManager>.Instance.powerUpTypeから取れないので
    private MemberInfo info;
    // ベースレベル
    private int baseLevel;
    [SerializeField]
    private UnitMixDetailType unitMixDetailType;

    //　スキル詳細を初期化したいのでCache
    public HomeSkillView skillView;

    /// <summary>
    /// 通常のパラメーター表示用ウィンドウ
    /// </summary>
    public GameObject m_commonWindow;
    /// <summary>
    /// パラメーター強化用パラメーター表示用ウィンドウ
    /// </summary>
    public GameObject m_parameterBoostWindow;
    /// <summary>
    /// スキルレベル用ルート
    /// </summary>
    public GameObject m_skillLevelRoot;

    /// <summary>
    /// ダブルキャラ切り替え用ボタン
    /// </summary>
    public BoxCollider changeDoubleCharaButton;
    /// <summary>
    /// ダブルキャラ切り替え用スプライト
    /// </summary>
    public UISprite changeDoubleCharaSprite;
    /// <summary>
    /// ダブルキャラ切り替え用プレートスプライト
    /// </summary>
    public UISprite changeDoubleCharaPlateSprite;
    /// <summary>
    /// ダブルキャラカーソル用トランスフォーム
    /// </summary>
    public Transform m_doubleCharaCursorTransform;
    /// <summary>
    /// ダブルキャラカーソル用スプライト
    /// </summary>
    UISprite m_doubleCharaCursorSprite;
    /// <summary>
    /// ダブルキャラカーソルポジションのキャッシュ 要素0がダブル、要素1がシングルのポジションが入ってる
    /// </summary>
    Vector2[] m_doubleCharaCursorPosition;
    /// <summary>
    /// 現在選択しているダブルキャラインデックス
    /// </summary>
    int selectedDoubleCharacterIndex;

    /// <summary>
    /// Creates the star sprite once under rareStars on the same layer and caches its starting scale
    /// for OnUpdateAll. The cursor sprite is cached so the cursor can be hidden without disabling
    /// its transform.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (rarePrefabs)
        {
            starSprite = rarePrefabs.Instantiate<UISprite>(rareStars, Vector3.zero);
            starSprite.gameObject.layer = rareStars.gameObject.layer;
            srcScale = starSprite.transform.localScale;

            /* このタイミング取りにくいのでStart()遅らせないで */
            rareAnimFrame = Rnd.Range(0, 65536);
        }

        if (m_doubleCharaCursorTransform != null)
        {
            m_doubleCharaCursorSprite = m_doubleCharaCursorTransform.gameObject.GetComponent<UISprite>();
        }
    }

    private void Start()
    {
        charaFrame = 0;
    }

    /// <summary>
    /// Derived card size: 700 / 525 gives a factor of about 1.333, so width is 371 × 0.8 × 1.333 ≈
    /// 395.7 and height is 525 × 0.8 × 1.333 = 560. That puts the common origin at about (-77.9,
    /// -320) and the evolution origin at about (-77.9, -200).
    /// </summary>
    private static readonly float CARD_IMAGE_ORIGINAL_WIDTH = 371;
    private static readonly float CARD_IMAGE_ORIGINAL_HEIGHT = 525;
    private static readonly float CARD_IMAGE_MULTIPLE = 700 / CARD_IMAGE_ORIGINAL_HEIGHT;
    private static readonly float CARD_IMAGE_WIDTH = CARD_IMAGE_ORIGINAL_WIDTH * 0.8f * CARD_IMAGE_MULTIPLE;
    private static readonly float CARD_IMAGE_HEIGHT = CARD_IMAGE_ORIGINAL_HEIGHT * 0.8f * CARD_IMAGE_MULTIPLE;
    private static readonly float COMMON_CARD_IMAGE_X = 120 - CARD_IMAGE_WIDTH / 2;
    private static readonly float COMMON_CARD_IMAGE_Y = -600 + CARD_IMAGE_HEIGHT / 2;
    private static readonly float EVO_CARD_IMAGE_X = 120 - CARD_IMAGE_WIDTH / 2;
    private static readonly float EVO_CARD_IMAGE_Y = -480 + CARD_IMAGE_HEIGHT / 2;


    /// <summary>
    /// Runs three per-frame jobs: the star's alpha pulse, the deformed character's idle animation
    /// and the shrink-back of enlarged stat labels.
    /// </summary>
    private void Update()
    {
        if (starSprite != null)
        {
            rareAnimFrame++;
            int cyclePeriod = 64;
            // Masking with 63 wraps the counter into 0..63, which matches the period only because
            // 64 is a power of two.
            int cyclePos = rareAnimFrame & (cyclePeriod - 1);
            float alpha = 1.0f;
            float minAlpha = 0.75f;
            if (cyclePos < cyclePeriod)
            {
                // Cosine ease between 1 and 0.75: position 0 gives alpha 1.0, 16 gives 0.875 and
                // 32 gives 0.75, and alpha rises again over the next 32 frames.
                alpha -= (alpha - minAlpha) * (0.5f - 0.5f * Mathf.Cos(Mathf.PI * 2 * cyclePos / cyclePeriod));
            }
            starSprite.alpha = alpha;
        }

        // charaType is set in the texture-load callback, so the idle animation waits until the
        // texture is ready.
        if (resultDefalmChara && resultDefalmChara.charaType > 0)
        {
            ++charaFrame;
            resultDefalmChara.SetIdleAnim(charaFrame);
        }

        // Base labels run from Hp to Critical with AtkHit skipped, the same range UpdateLabel
        // uses.
        for (int i = 0; i < (int)StateType.Critical + 1; ++i)
        {
            if (i == (int)StateType.AtkHit)
            {
                continue;
            }

            if (labelData.AfterBaseParamLabel[i])
            {
                EffectUpdate(labelData.AfterBaseParamLabel[i].transform.parent);
            }
        }

        for (int i = 0; i < (int)StateType.BoostParamLength; ++i)
        {
            if (labelData.AfterBoostParamLabel[i])
            {
                EffectUpdate(labelData.AfterBoostParamLabel[i].transform.parent);
            }
        }
    }

    /// <summary>
    /// Each call moves the scale halfway back to 1: a label set to 3 goes to 2, then 1.5, then
    /// 1.25. After 11 frames the excess is under 0.001 and the scale is left there.
    /// </summary>
    void EffectUpdate(Transform t)
    {
        float scale = t.localScale.x;
        if (scale > 1 + effeRange || scale < 1 - effeRange)
        {
            scale = Mathf.Lerp(1, scale, effeSpeed);
            t.localScale = new Vector3(scale, scale, 1);
        }
    }

    /// <summary>
    /// Reads the hit count from the unit being shown, switching to the pair unit when a double
    /// character's main is shown with the sub selected. The same text goes to both the before and
    /// the after label.
    /// </summary>
    void SetAttackHit()
    {
        GlobalObject global = GlobalObject.instance;
        Unit unit = global.GetUnit(info.unitId);
        if (unit.IsDoubleCharacterMain
            && selectedDoubleCharacterIndex == 1)
        {
            unit = global.GetPairUnit(unit.pairUnitId);
        }
        if (labelData.BeforeBaseParamLabel[(int)StateType.AtkHit])
        {
            labelData.BeforeBaseParamLabel[(int)StateType.AtkHit].text = UnitBase.AttackNum(unit.hit);
        }

        if (labelData.AfterBaseParamLabel[(int)StateType.AtkHit])
        {
            labelData.AfterBaseParamLabel[(int)StateType.AtkHit].text = UnitBase.AttackNum(unit.hit);
        }

    }

    /// <summary>
    /// UI用表示更新
    /// </summary>
    public void EffectReset()
    {
        // Hit labels first, then every other label from the current managers;
        // ChangeDoubleCharacter calls this after switching characters.
        SetAttackHit();
        UpdateLabel();
    }

    /// <summary>
    /// レベルアップ時のステート変更
    /// </summary>
    public void LevelUpSetState()
    {
        // HPの表示を設定
        UpdateState();

        // エフェクトの初期化
        FlushEffect();

        // パラメータの変更
        UpdateLabel();

        // Shows the level from before this level-up against the maximum, each right-aligned to
        // width 3; for example 12 and 80 give " 12 /  80".
        if (backLevelParamLabel)
        {
            // Lv表記
            backLevelParamLabel.text = string.Format("{0,3} / {1,3}", baseLevel, maxLevel);
        }

        // Must run after the label text is set; assigning it first would show the new level as the
        // previous one.
        baseLevel = level;
    }

    /// <summary>
    /// Rebuilds the unconditional ability correction from info (the member being shown) and passes
    /// it to every manager, both of them for a double character. It then redraws through the
    /// non-ability branch of UpdateLabel, so only base labels whose correction changed are
    /// enlarged.
    /// </summary>
    public void AbilityStateUpdate()
    {
        if (info.IsDoubleCharacter())
        {
            for (int i = 0; i < stateManager.Length; ++i)
            {
                stateManager[i].UpdateAssistParam(ProxyGetAssistParam(info));
            }
        }
        else
        {
            stateManager[0].UpdateAssistParam(ProxyGetAssistParam(info));
        }
        UpdateLabel(false);
    }

    /// <summary>
    /// パラメータ強化でのすてーたすあっぷでーと
    /// </summary>
    public void ParameterBoostStateUpdate()
    {
        // Pushes new values into the managers and redraws the base labels. It then redraws the
        // boost labels, where any change also redraws the matching base label.
        UpdateState(true);
        UpdateLabel(false);

        UpdateBoostLabel();
    }

    /// <summary>
    /// Number of before/after widgets; SetParameterBoostActive and SetParameterBoostValue ignore
    /// indices outside 0..4.
    /// </summary>
    const int m_boostBeforeAfterNum = 5;
    /// <summary>
    /// 強化前後用パラメータ
    /// </summary>
    public MixBoostBeforeAfter[] m_boostBeforeAfter = new MixBoostBeforeAfter[m_boostBeforeAfterNum];

    /// <summary>
    /// Needs MainMemberInfo from CreateStateManager. Each manager gets new raw values: the unit's
    /// stats at the inherited level plus globalObject.resPowerUpGetBst, and boost stats from the
    /// main member's boost plus the same bonus. Each entry's UpdateState moves its previous value
    /// into the before slot.
    /// </summary>
    private void UpdateState(bool isParamBoost = false)
    {
        GlobalObject globalObject = GlobalObject.instance;
        MemberInfo mInfo = MainMemberInfo;
        Unit mainUnit = globalObject.GetUnit(mInfo.unitId);
        Unit pairUnit = null;
        // pairUnit stays null for single characters, so the Sub slot is skipped below.
        if (mainUnit.IsDoubleCharacterMain)
        {
            pairUnit = globalObject.GetPairUnit(mainUnit.pairUnitId);
        }

        for (int i = 0; i < stateManager.Length; ++i)
        {
            StateSaveDataManager manager = stateManager[i];
            // ステートマネージャーが無かったらスルー
            if (manager == null)
            {
                continue;
            }

            Unit unit = i == (int)DoubleCharacterData.Index.Main ? mainUnit : pairUnit;
            // どっちかのキャラクターがいない場合は処理をスルー
            if (unit == null)
            {
                continue;
            }

            manager.UpdateState(StateType.Hp, unit.GetHp(level) + globalObject.resPowerUpGetBst.Hp);
            manager.UpdateState(StateType.Atk, unit.GetAtk(level) + globalObject.resPowerUpGetBst.Atk);
            manager.UpdateState(StateType.Heal, unit.GetRsp(level) + globalObject.resPowerUpGetBst.Rsp);
            manager.UpdateState(StateType.Spd, unit.GetAsp(level) + globalObject.resPowerUpGetBst.Asp);
            manager.UpdateState(StateType.Range, unit.maxRange + globalObject.resPowerUpGetBst.Rng);
            manager.UpdateState(StateType.StunHp, unit.stunHp + globalObject.resPowerUpGetBst.StunHp);
            manager.UpdateState(StateType.Def, unit.GetDef(level) + globalObject.resPowerUpGetBst.Def);
            manager.UpdateState(StateType.MoveSpeed, unit.speed + globalObject.resPowerUpGetBst.Spd);
            manager.UpdateState(StateType.StunAttack, unit.stunAtk + globalObject.resPowerUpGetBst.StunAtk);
            // The unit has no base value for Critical, so only the bonus is stored.
            manager.UpdateState(StateType.Critical, 0 + globalObject.resPowerUpGetBst.Critical);

            // Both managers take the main member's boost values here.
            manager.UpdateState(StateType.BoostHp, mInfo.boost.Hp + globalObject.resPowerUpGetBst.Hp);
            manager.UpdateState(StateType.BoostAtk, mInfo.boost.Atk + globalObject.resPowerUpGetBst.Atk);
            manager.UpdateState(StateType.BoostHeal, mInfo.boost.Rsp + globalObject.resPowerUpGetBst.Rsp);
            manager.UpdateState(StateType.BoostSpd, mInfo.boost.Asp + globalObject.resPowerUpGetBst.Asp);
            manager.UpdateState(StateType.BoostRange, mInfo.boost.Rng + globalObject.resPowerUpGetBst.Rng);
            manager.UpdateState(StateType.BoostStunHp, mInfo.boost.StunHp + globalObject.resPowerUpGetBst.StunHp);
            manager.UpdateState(StateType.BoostDef, mInfo.boost.Def + globalObject.resPowerUpGetBst.Def);
            manager.UpdateState(StateType.BoostMoveSpeed, mInfo.boost.Spd + globalObject.resPowerUpGetBst.Spd);
            manager.UpdateState(StateType.BoostStunAttack, mInfo.boost.StunAtk + globalObject.resPowerUpGetBst.StunAtk);
            manager.UpdateState(StateType.BoostCritical, mInfo.boost.Critical + globalObject.resPowerUpGetBst.Critical);
        }
    }

    /// <summary>
    /// True only for assists without a condition, so conditional abilities never change the
    /// displayed values.
    /// </summary>
    public static bool IsApplyAssistParam(AbilitySkillAssist assist)
    {
        var num = assist.HasCondition;
        return !num;
    }
    /// <summary>
    /// 表示補正用の補正値(MemberInfo渡し版)
    /// </summary>
    /// <param name="memberInfo"></param>
    /// <returns></returns>
    public static Chara.AssistParam ProxyGetAssistParam(MemberInfo memberInfo)
    {
        // Starts from an empty correction and folds in each unconditional assist built from the
        // member, in list order; an empty list returns the empty correction.
        Chara.AssistParam assistParam = new Chara.AssistParam();
        List<AbilitySkillAssist> assistList = AbilitySkillAssist.CreateAssists(memberInfo);
        foreach (var assist in assistList)
        {
            // パラメータ表示が行われている画面だった場合は表示ラベルでは補正値を加味しない
            if (IsApplyAssistParam(assist))
            {
                assistParam.ApplyAbilitySkill(assist);
            }
        }
        return assistParam;
    }

    /// <summary>
    /// ステートの更新
    /// </summary>
    /// <param name="isAbility">補正後ステート更新？</param>
    private void UpdateLabel(bool isAbility = true)
    {
        // Before labels always show the corrected before value clamped to that parameter's
        // maximum, coloured when it differs from the creation value.
        for (int label = 0; label < (int)StateType.Critical + 1; ++label)
        {
            if (label == (int)StateType.AtkHit)
            {
                continue;
            }

            if (labelData.BeforeBaseParamLabel[label] != null)
            {
                var type = (ParameterBoostData.ParameterType)ConvertEnumStateTypeToBoost((UnitMixDetail.StateType)label);
                var maxValue = ConstParam.GetMaxUnitParam(type);
                labelData.BeforeBaseParamLabel[label].text = stateManager[selectedDoubleCharacterIndex].GetStateText((UnitMixDetail.StateType)label, true, maxValue, true);
            }
        }

        // Boost before labels carry a "+" prefix, for example "+15".
        for (int b_label = 0; b_label < (int)StateType.BoostParamLength; ++b_label)
        {
            int type = (int)StateType.StartBoostParam + b_label;
            if (labelData.BeforeBoostParamLabel[b_label] != null)
            {
                var max_type = (ParameterBoostData.ParameterType)ConvertEnumStateTypeToBoost((UnitMixDetail.StateType)type);
                var maxValue = ConstParam.GetMaxUnitParam(max_type);
                labelData.BeforeBoostParamLabel[b_label].text = "+" + stateManager[selectedDoubleCharacterIndex].GetStateText((UnitMixDetail.StateType)type, true, maxValue, true);
            }
        }

        // With isAbility set, after labels go through LabelSetting and are coloured and enlarged
        // when before and after differ. Otherwise only base after labels are redrawn, through
        // AbilityLabelSetting, which enlarges a label only when its ability correction changed.
        if (isAbility)
        {
            for (int label = 0; label < (int)StateType.Critical + 1; ++label)
            {
                if (label == (int)StateType.AtkHit)
                {
                    continue;
                }

                if (labelData.AfterBaseParamLabel[label] != null)
                {
                    LabelSetting(labelData.AfterBaseParamLabel[label], stateManager[selectedDoubleCharacterIndex].GetData((UnitMixDetail.StateType)label));
                }
            }

            for (int a_label = 0; a_label < (int)StateType.BoostParamLength; ++a_label)
            {
                int type = (int)StateType.StartBoostParam + a_label;
                if (labelData.AfterBoostParamLabel[a_label] != null)
                {
                    LabelSetting(labelData.AfterBoostParamLabel[a_label], stateManager[selectedDoubleCharacterIndex].GetData((UnitMixDetail.StateType)type), true);
                }
            }

        }
        else
        {
            for (int label = 0; label < (int)StateType.Critical + 1; ++label)
            {
                if (label == (int)StateType.AtkHit)
                {
                    continue;
                }

                if (labelData.AfterBaseParamLabel[label] != null)
                {
                    var type = (ParameterBoostData.ParameterType)ConvertEnumStateTypeToBoost((UnitMixDetail.StateType)label);
                    var maxValue = ConstParam.GetMaxUnitParam(type);
                    AbilityLabelSetting(labelData.AfterBaseParamLabel[label], (UnitMixDetail.StateType)label, maxValue);
                }
            }
        }
    }

    /// <summary>
    /// Maps a boost type to its base type, for example BoostDef to Def. Any other input returns
    /// BaseParamLength (11), which is not a valid base label slot, so callers pass only boost
    /// types.
    /// </summary>
    private int ConvertBoostToBase(int boostType)
    {
        switch ((UnitMixDetail.StateType)boostType)
        {
            case StateType.BoostHp:
                return (int)UnitMixDetail.StateType.Hp;
            case StateType.BoostAtk:
                return (int)UnitMixDetail.StateType.Atk;
            case StateType.BoostSpd:
                return (int)UnitMixDetail.StateType.Spd;
            case StateType.BoostHeal:
                return (int)UnitMixDetail.StateType.Heal;
            case StateType.BoostRange:
                return (int)UnitMixDetail.StateType.Range;
            case StateType.BoostStunHp:
                return (int)UnitMixDetail.StateType.StunHp;
            case StateType.BoostDef:
                return (int)UnitMixDetail.StateType.Def;
            case StateType.BoostMoveSpeed:
                return (int)UnitMixDetail.StateType.MoveSpeed;
            case StateType.BoostStunAttack:
                return (int)UnitMixDetail.StateType.StunAttack;
            case StateType.BoostCritical:
                return (int)UnitMixDetail.StateType.Critical;
        }
        return (int)UnitMixDetail.StateType.BaseParamLength;
    }

    /// <summary>
    /// For each boost type, the before label shows "+" and the before value capped at 999999
    /// without colour, and the after label goes through LabelSetting. When a boost value changed,
    /// the matching base after label is redrawn as well, since UpdateState adds the same bonus to
    /// base values.
    /// </summary>
    public void UpdateBoostLabel()
    {
        for (int b_label = 0; b_label < (int)StateType.BoostParamLength; ++b_label)
        {
            int type = (int)StateType.StartBoostParam + b_label;
            if (labelData.BeforeBoostParamLabel[b_label] != null)
            {
                // A fixed cap for boost labels here, where UpdateLabel uses
                // ConstParam.GetMaxUnitParam.
                int maxValue = 999999;
                labelData.BeforeBoostParamLabel[b_label].text = "+" + stateManager[selectedDoubleCharacterIndex].GetStateText((UnitMixDetail.StateType)type, true, maxValue);
            }

            if (labelData.AfterBoostParamLabel[b_label] != null)
            {
                bool isChangeAssist = LabelSetting(labelData.AfterBoostParamLabel[b_label], stateManager[selectedDoubleCharacterIndex].GetData((UnitMixDetail.StateType)type), true);
                if (isChangeAssist)
                {
                    // ブースト価を通常値に変換
                    var convertBase = ConvertBoostToBase(type);
                    LabelSetting(labelData.AfterBaseParamLabel[convertBase], stateManager[selectedDoubleCharacterIndex].GetData((UnitMixDetail.StateType)convertBase));
                }
            }
        }
    }

    /// <summary>
    /// 補正後にl変化していたかどうか
    /// trueならあり 
    /// </summary>
    private bool LabelSetting(UILabel l, StateSaveData data, bool boost = false)
    {
        // ラベルとステートの取得
        return LabelSetting(l, data.GetState(false), data.GetState(true), data.GetRareState(), boost);
    }

    /// <summary>
    /// Shows the corrected current value capped at maxValue, so 1500 with a maximum of 999 shows
    /// "999". The label is enlarged only when the last UpdateAssistParam changed this stat, and its
    /// colour is left as it was.
    /// </summary>
    private void AbilityLabelSetting(UILabel label, StateType type, int maxValue)
    {
        var d = stateManager[selectedDoubleCharacterIndex].GetData(type);
        int num = d.GetState(false);
        if (num > maxValue)
        {
            num = maxValue;
        }

        label.text = num.ToString();

        // アビエフェクト付与
        if (d.IsChangeAssitParam)
        {
            SetEffectLabel(label);
        }
    }

    /// <summary>
    /// エフェクトの更新
    /// </summary>
    private void FlushEffect()
    {
        // Without rareBg there is nothing to animate.
        if (rareBg == null)
        {
            return;
        }

        // エフェクト用親生成
        if (!effectRoot)
        {
            // On the first call, builds an "EffectRoot" object under rareBg's parent and adds a
            // child made from rareBg with the same local scale. One tween is attached per
            // animationList entry: scale on the root, with the root as event receiver, and colour
            // on the child.
            GameObject parentObj = ConversionNGUITools.AddChild(rareBg.transform.parent.gameObject);
            parentObj.name = "EffectRoot";
            effectRoot = parentObj;

            // 子供丸ごとRareBGをエフェクト用置き場に移動
            GameObject childObj = ConversionNGUITools.AddChild(parentObj, rareBg.gameObject);
            childObj.transform.localScale = rareBg.transform.localScale;

            foreach (var i in effectData.animationList)
            {
                switch (i.type)
                {
                    case TweenAnimationData.AnimationType.Scale:
                        TweenSetScale(parentObj, i, parentObj);
                        break;
                    case TweenAnimationData.AnimationType.Color:
                        TweenSetColor(childObj, i);
                        break;
                }
            }
        }
        else
        {
            // Later calls only restart the tweens already attached, finding the colour target as
            // the root's first child; entries added to animationList after the first call are
            // never attached.
            foreach (var i in effectData.animationList)
            {
                switch (i.type)
                {
                    case TweenAnimationData.AnimationType.Scale:
                        TweenPlayScale(effectRoot);
                        break;
                    case TweenAnimationData.AnimationType.Color:
                        TweenPlayColor(effectRoot.transform.GetChild(0).gameObject);
                        break;
                }
            }
        }

        return;

    }

    /// <summary>
    /// TweenScaleを用意
    /// </summary>
    /// <param name="target">対象</param>
    /// <param name="data">エフェクトデータ</param>
    private void TweenSetScale(GameObject target, TweenAnimationData data, GameObject eventReceiver = null)
    {
        // Each call adds a new component, so calling it twice on one object would stack two
        // TweenScale instances; FlushEffect calls it only while creating the effect root.
        TweenScale tween_scale = target.AddComponent<TweenScale>();

        // 再生タイプの設定
        tween_scale.method = data.method;
        tween_scale.style = data.style;

        // アニメカーブの設定
        tween_scale.animationCurve = data.Curve;

        // 時間関係
        tween_scale.delay = data.delay;
        tween_scale.duration = data.duration;

        // 再生終了時に呼び出されるイベント処理
        if (eventReceiver == null)
        {
            tween_scale.eventReceiver = data.eventReceiver;
            tween_scale.callWhenFinished = data.callWhenFinished;
        }
        else
        {
            // A receiver passed in replaces the data's receiver and clears the callback name;
            // FlushEffect passes the effect root here.
            tween_scale.eventReceiver = eventReceiver;
            tween_scale.callWhenFinished = string.Empty;
        }

        // スケールのFromTo
        tween_scale.from = data.fromScale;
        tween_scale.to = data.toScale;

        tween_scale.updateTable = data.updateTable;
    }

    /// <summary>
    /// Does nothing when the object has no TweenScale; otherwise rewinds it and plays it forward
    /// from the start.
    /// </summary>
    private void TweenPlayScale(GameObject target)
    {
        TweenScale ts = target.GetComponent<TweenScale>();
        if (ts == null)
        {
            return;
        }

        ts.Reset();
        ts.Play(true);
    }

    /// <summary>
    /// TweenColorを用意
    /// </summary>
    /// <param name="target">対象</param>
    /// <param name="data">エフェクトデータ</param>
    private void TweenSetColor(GameObject target, TweenAnimationData data, GameObject eventReceiver = null)
    {
        // Works like TweenSetScale but for colour, and does not copy updateTable; FlushEffect
        // attaches it to the effect root's child.
        TweenColor tween_color = target.AddComponent<TweenColor>();

        // 再生タイプの設定
        tween_color.method = data.method;
        tween_color.style = data.style;

        // アニメカーブの設定
        tween_color.animationCurve = data.Curve;

        // 時間関係
        tween_color.delay = data.delay;
        tween_color.duration = data.duration;

        // 再生終了時に呼び出されるイベント処理
        if (eventReceiver == null)
        {
            tween_color.eventReceiver = data.eventReceiver;
            tween_color.callWhenFinished = data.callWhenFinished;
        }
        else
        {
            tween_color.eventReceiver = eventReceiver;
            tween_color.callWhenFinished = string.Empty;
        }

        // カラーのFromTo
        tween_color.from = data.fromColor;
        tween_color.to = data.toColor;
    }

    /// <summary>
    /// Rewinds and replays the colour tween; an object without one is left alone.
    /// </summary>
    private void TweenPlayColor(GameObject target)
    {
        TweenColor tc = target.GetComponent<TweenColor>();
        if (tc == null)
        {
            return;
        }

        tc.Reset();
        tc.Play(true);
    }

    private void TweenEnd()
    {

        Destroy(rareBg.GetComponent<TweenColor>());

    }

    /// <summary>
    /// ラベルの設定
    /// bNumには進化コスト用の数値をマテリアル分加算して渡している
    /// </summary>
    private bool LabelSetting(UILabel l, int aNum, int bNum, int rareNum, bool boost = false)
    {
        // aNum is the corrected after value and bNum the corrected before value, so 120 after 100
        // gives a change of 20.
        int changeNum = 0;
        // Boost labels print with a leading plus, for example "+15".
        string formStr = !boost ? "[num]" : "+[num]";
        changeNum = (aNum - bNum);

        // 色の設定
        SetLabelColor(l, changeNum, rareNum != bNum, changeNum != 0);

        // 数値の表示
        l.text = formStr.Replace("[num]", aNum.ToString());

        // 数値が変わったならエフェクトを付ける
        if (changeNum != 0)
        {
            // A change enlarges the label and returns true; UpdateBoostLabel uses that to redraw
            // the matching base label.
            SetEffectLabel(l);
            return true;
        }
        return false;
    }


    /// <summary>
    /// ラベルカラーの設定
    /// </summary>
    /// <param name="margin">変更分の素質数値</param>
    private void SetLabelColor(UILabel label, int margin, bool rareParam, bool change)
    {
        // 進化素材からのブースト値だったら変更した色を付ける
        if (change)
        {
            // LabelSetting passes change as margin != 0, so from there any changed value ends here
            // and turns yellow.
            label.color = new Color(1, 1, 0);
            return;
        }

        // 増減数で色変更
        if (margin > 0)
        {
            label.color = stateUpColor;
        }
        else if (margin == 0)
        {
            // An unchanged value still gets the up colour when the before value differs from the
            // creation value, for example a stat raised by an earlier step.
            if (rareParam)
            {
                label.color = stateUpColor;
            }
            else
            {
                label.color = stateColor;
            }
        }
        else
        {
            label.color = stateDownColor;
        }
    }

    /// <summary>
    /// ラベルにエフェクトをつける
    /// </summary>
    private void SetEffectLabel(UILabel label)
    {
        // Enlarges the parent, not the label itself, to effectSize (3) in x and y; Update then
        // eases it back through EffectUpdate.
        label.transform.parent.localScale = new Vector3(1 * effectSize, 1 * effectSize, 1);
        label.enabled = true;
    }

    /// <summary>
    /// Redraws the header fields for a member. It clones the member and points the clone at the
    /// pair unit when the sub character is selected. It then runs the base setup with the
    /// param-boost flag from HomeManager and fills each assigned label, skipping unassigned ones.
    /// </summary>
    public void MixUpdate(MemberInfo member)
    {

        var hm = CYSAREX.Singleton<HomeManager>.Instance;
        var ism = hm.powerUpType == AppNet.PowerUpType.Param;
        var _unit = GlobalObject.instance.GetUnit(member.unitId);

        // Read before base.OnSetMember runs; when the sub character is selected it is replaced by
        // the passed member's unit id.
        int id = unitId;
        MemberInfo tmpMember = member.Clone();
        if (selectedDoubleCharacterIndex == (int)DoubleCharacterData.Index.Sub)
        {
            tmpMember.unitId = _unit.pairUnitId;
            tmpMember.selfPairId = _unit.pairUnitId;
            id = _unit.id;
        }

        SetOnce(true);
        base.OnSetMember(tmpMember, -1, ism);
        info = tmpMember;

        if (noLabel)
        {
            // Three-digit zero-padded number, so 7 gives "No. 007".
            noLabel.text = string.Format("No. {0:000}", id);
        }

        if (nameLabel)
        {
            nameLabel.text = nameJP;
        }

        if (attributeSprite)
        {
            // The clamp keeps an attr outside 0..5 inside the sprite name table.
            attributeSprite.spriteName = Unit.attrSpriteNames[Mathf.Clamp(attr, 0, 5)];
        }

        if (expHBar)
        {
            // Fraction of the current level's requirement, so 30 of 120 gives 0.25.
            expHBar.value = (float)exp / (float)needExp;
        }

        if (costParamText)
        {
            costParamText.text = string.Format("{0, 2}", cost);
        }


        if (levelParamText)
        {
            // At or above the maximum the text is the max-level string between colour tags.
            // Otherwise the level is right-aligned to width 2 after a colour tag built from
            // stateUpColor, so level 5 of 80 gives that tag, " 5", a second tag and " / 80".
            if (level >= maxLevel)
            {
                levelParamText.text = string.Format("{0}{1} {2} / {3}"
                    , "[ffa500]"
                    , HomeStringWrapper.GetString(HomeStringWrapper.TEXT_ID.MaxLevel)
                    , "[ffffff]", maxLevel);
            }
            else
            {
                levelParamText.text = string.Format("{0}{1, 2}{2} / {3, 2}", "[" + stateUpColor.ToLabelString().Remove(0, 2) + "]", level, "[ffffff]", maxLevel);
            }
        }

        if (restExpParamText)
        {
            // Remaining experience, or "-" once level equals maxLevel.
            restExpParamText.text = level == maxLevel ? "-" : (needExp - exp).ToString();
        }

        if (attributeSprite)
        {
            attributeSprite.spriteName = HomeCRL.GetNenSpriteName(attr);
        }

        if (attributeText)
        {
            attributeText.text = HomeCRL.GetNenName(attr);
        }

        // スキルを戻す
        UpdateSkillExplanation();
        UpdateType();

        if (leaderSkillNameLabel)
        {
            leaderSkillNameLabel.text = leaderSkillName;
        }

        if (leaderSkillExplanationLabel)
        {
            leaderSkillExplanationLabel.text = leaderSkillExplanation;
        }

        if (nowExpParamLabel)
        {
            // Shows raw exp only, where OnUpdateAll adds the experience of all earlier levels.
            nowExpParamLabel.text = string.Format("{0}", exp);
        }
    }

    /// <summary>
    /// Always passes false as the param-boost flag to the base. It then records the member, keeps
    /// the first level seen as baseLevel, and sets up the double-character cursor and switch button
    /// for this member.
    /// </summary>
    protected override void OnSetMember(MemberInfo memberInfo, int friendUserId, bool isParamBoost = false)
    {
        base.OnSetMember(memberInfo, friendUserId, false);

        info = memberInfo;

        // Only the first call sets baseLevel; after that LevelUpSetState advances it.
        if (baseLevel == 0)
        {
            baseLevel = level;
        }

        var global = GlobalObject.instance;
        var baseUnitId = memberInfo.unitId;
        // Cursors are keyed by the main unit, so a sub member is resolved to its main unit first.
        if (memberInfo.IsDoubleCharacterSub())
        {
            var unit = global.GetUnitFromPairId(memberInfo.unitId);
            baseUnitId = unit.id;
        }
        var cursor = global.doubleCharacterCursors.Find(tmp => tmp.unitId == baseUnitId);

        // A new array on every call, so without a cursor both positions are (0, 0).
        m_doubleCharaCursorPosition = new Vector2[2];
        // カーソルがnull = カーソルなし、ダブルキャラ以外と判断
        if (cursor != null)
        {
            var isEvoDetailType = unitMixDetailType == UnitMixDetailType.ResultEvoMix;
            float x = isEvoDetailType ? EVO_CARD_IMAGE_X : COMMON_CARD_IMAGE_X;
            float y = isEvoDetailType ? EVO_CARD_IMAGE_Y : COMMON_CARD_IMAGE_Y;
            // Cursor points are fractions of the card, with x to the right and y downward. For the
            // common layout, (0.5, 0.5) maps to about -77.9 + 0.5 × 395.7 = 120 and -320 - 0.5 ×
            // 560 = -600, the middle of the card area, and (0, 0) maps to its top-left corner.
            m_doubleCharaCursorPosition[(int)DoubleCharacterData.Index.Main].x = x + cursor.main.x * CARD_IMAGE_WIDTH;
            m_doubleCharaCursorPosition[(int)DoubleCharacterData.Index.Main].y = y - cursor.main.y * CARD_IMAGE_HEIGHT;
            m_doubleCharaCursorPosition[(int)DoubleCharacterData.Index.Sub].x = x + cursor.sub.x * CARD_IMAGE_WIDTH;
            m_doubleCharaCursorPosition[(int)DoubleCharacterData.Index.Sub].y = y - cursor.sub.y * CARD_IMAGE_HEIGHT;
        }

        // Set the active state first, because SetDoubleCharacterCursorPosition returns early while
        // the sprite is disabled.
        SetDoubleCharacterCursorActive(memberInfo.IsDoubleCharacter());
        SetDoubleCharacterCursorPosition();

        InitChangeDoubleCharaButton(memberInfo);
    }
    /// <summary>
    /// Set by CreateStateManager and read by UpdateState, so it stays on the main member even when
    /// info points at the sub.
    /// </summary>
    MemberInfo MainMemberInfo { get; set; }

    /// <summary>
    /// Clears both slots; nothing is rebuilt until CreateStateManager runs.
    /// </summary>
    public void InitStateManager()
    {
        for (int i = 0; i < stateManager.Length; ++i)
        {
            stateManager[i] = null;
        }
    }

    /// <summary>
    /// 強さ詳細表示用のマネージャーを作成
    /// </summary>
    public void CreateStateManager(MemberInfo memberInfo)
    {
        // Rebuilds the managers from scratch. After InitStateManager both slots are null, so Main
        // is always created, and Sub only when the member is a double character's main.
        var global = GlobalObject.instance;
        MainMemberInfo = memberInfo;

        // メンバー情報一時領域
        MemberInfo pairtMemberInfo = null;
        // どっちかのキャラクターステータス一時領域
        Unit mainUnit = null;
        Unit pairUnit = null;

        // ステートのクリア
        InitStateManager();

        if (stateManager[(int)DoubleCharacterData.Index.Main] == null)
        {
            stateManager[(int)DoubleCharacterData.Index.Main] = new StateSaveDataManager(memberInfo);
            // メインのユニット情報を取得
            mainUnit = global.GetUnit(memberInfo.unitId);
        }

        // 副キャラのマネージャー
        if (stateManager[(int)DoubleCharacterData.Index.Sub] == null
            && memberInfo.IsDoubleCharacterMain())
        {
            // プレイヤー情報を副キャラ用にクローン
            pairtMemberInfo = memberInfo.Clone();
            // ペアキャラを取得
            pairUnit = global.GetPairUnit(mainUnit.pairUnitId);
            // ペアキャラの情報を MemberInfo に設定
            pairtMemberInfo.unitId = mainUnit.pairUnitId;
            // The clone points at the pair unit for both ids, the same way ChangeDoubleCharacter
            // does when switching to the sub.
            pairtMemberInfo.selfPairId = mainUnit.pairUnitId;
            // ペアキャラ用の計算クラス作成
            stateManager[(int)DoubleCharacterData.Index.Sub] = new StateSaveDataManager(pairtMemberInfo);
        }

        // Uses the member's own level here, while UpdateState later uses the inherited level
        // field.
        int level = memberInfo.level;
        // メイン副分の計算
        for (int i = 0; i < stateManager.Length; ++i)
        {
            if (stateManager[i] == null)
            {
                continue;
            }

            // 使いたいマネージャーを一時領域 (後で差し替え)
            MemberInfo hoge = i == (int)DoubleCharacterData.Index.Main ? memberInfo : pairtMemberInfo;
            // The Sub slot uses the pair's unit and the cloned member, so its boost values and
            // ability correction come from the clone.
            Unit unit = i == (int)DoubleCharacterData.Index.Main ? mainUnit : pairUnit;

            // The lists are new here, so each type is added exactly once: base values from the
            // unit at this level, boost values from the member.
            stateManager[i].Add(StateType.Hp, unit.GetHp(level));
            stateManager[i].Add(StateType.Atk, unit.GetAtk(level));
            stateManager[i].Add(StateType.Heal, unit.GetRsp(level));
            stateManager[i].Add(StateType.Spd, unit.GetAsp(level));
            stateManager[i].Add(StateType.Range, unit.maxRange);
            stateManager[i].Add(StateType.StunHp, unit.stunHp);
            stateManager[i].Add(StateType.Def, unit.GetDef(level));
            stateManager[i].Add(StateType.MoveSpeed, unit.speed);
            stateManager[i].Add(StateType.StunAttack, unit.stunAtk);
            // Critical starts at 0 because the unit has no base value for it.
            stateManager[i].Add(StateType.Critical, 0);

            stateManager[i].Add(StateType.BoostHp, hoge.boost.Hp);
            stateManager[i].Add(StateType.BoostAtk, hoge.boost.Atk);
            stateManager[i].Add(StateType.BoostHeal, hoge.boost.Rsp);
            stateManager[i].Add(StateType.BoostSpd, hoge.boost.Asp);
            stateManager[i].Add(StateType.BoostRange, hoge.boost.Rng);
            stateManager[i].Add(StateType.BoostStunHp, hoge.boost.StunHp);
            stateManager[i].Add(StateType.BoostDef, hoge.boost.Def);
            stateManager[i].Add(StateType.BoostMoveSpeed, hoge.boost.Spd);
            stateManager[i].Add(StateType.BoostStunAttack, hoge.boost.StunAtk);
            stateManager[i].Add(StateType.BoostCritical, hoge.boost.Critical);

            // 初期アビリティ補正を入れておく
            stateManager[i].InitAssisitParam(ProxyGetAssistParam(hoge));
        }
    }

    /// <summary>
    /// ダブルキャラクターのカーソル表示状態を設定
    /// </summary>
    /// <param name="active"></param>
    void SetDoubleCharacterCursorActive(bool active)
    {
        // Only the sprite is toggled, so the transform stays in place while hidden.
        if (m_doubleCharaCursorSprite != null)
        {
            m_doubleCharaCursorSprite.enabled = active;
        }
    }
    /// <summary>
    /// ダブルキャラクターのカーソルのポジションを現在設定されている物から設定
    /// </summary>
    void SetDoubleCharacterCursorPosition()
    {
        // A hidden or unassigned cursor is not moved.
        if (m_doubleCharaCursorSprite == null
            || m_doubleCharaCursorSprite.enabled == false)
        {
            return;
        }

        var pos = m_doubleCharaCursorTransform.localPosition;

        // Only x and y change; z keeps its current value.
        pos.x = m_doubleCharaCursorPosition[selectedDoubleCharacterIndex].x;
        pos.y = m_doubleCharaCursorPosition[selectedDoubleCharacterIndex].y;

        m_doubleCharaCursorTransform.localPosition = pos;
    }
    /// <summary>
    /// ダブルキャラ変更ボタンの初期化
    /// </summary>
    public void InitChangeDoubleCharaButton(MemberInfo member)
    {
        // The button collider is enabled only for double characters, and the two sprites copy the
        // button's enabled state.
        if (changeDoubleCharaButton != null)
        {
            changeDoubleCharaButton.enabled = member.IsDoubleCharacter();
        }
        if (changeDoubleCharaSprite != null)
        {
            changeDoubleCharaSprite.enabled = changeDoubleCharaButton.enabled;
        }
        if (changeDoubleCharaPlateSprite != null)
        {
            changeDoubleCharaPlateSprite.enabled = changeDoubleCharaButton.enabled;
        }
        // A member with a pair id is the sub character (index 1); any other member is the main
        // (index 0).
        selectedDoubleCharacterIndex = member.selfPairId > 0 ? 1 : 0;
    }

    /// <summary>
    /// ダブルキャラの切り替え
    /// </summary>
    public void ChangeDoubleCharacter()
    {
        // Flips between 0 and 1, then builds a copy of info pointing at the newly selected
        // character and runs OnSetMember on it. OnSetMember recomputes the index from the copy's
        // selfPairId and moves the cursor, and EffectReset then redraws the labels from the other
        // manager.
        selectedDoubleCharacterIndex = 1 - selectedDoubleCharacterIndex;
        {
            var memberCopy = info.Clone();
            // Main to sub: both ids become the pair unit's id.
            if (selectedDoubleCharacterIndex != (int)DoubleCharacterData.Index.Main
                && memberCopy.IsDoubleCharacterMain())
            {
                var unit = GlobalObject.instance.GetUnit(memberCopy.unitId);
                memberCopy.unitId = unit.pairUnitId;
                memberCopy.selfPairId = unit.pairUnitId;
            }
            else if (selectedDoubleCharacterIndex == (int)DoubleCharacterData.Index.Main
                && memberCopy.IsDoubleCharacterSub())
            {
                // Sub to main: the main unit is looked up from the pair id, and a selfPairId of 0
                // marks the copy as the main.
                var unit = GlobalObject.instance.GetUnitFromPairId(memberCopy.selfPairId);
                memberCopy.unitId = unit.id;
                memberCopy.selfPairId = 0;
            }
            var hm = CYSAREX.Singleton<HomeManager>.Instance;
            var ism = hm.powerUpType == AppNet.PowerUpType.Param;
            OnSetMember(memberCopy, -1, ism);
        }

        EffectReset();
    }

    /// <summary>
    /// Switches characters locally within this detail view.
    /// </summary>
    void OnPressUnitDetailChangeDoubleCharacter()
    {
        ChangeDoubleCharacter();
    }

    void OnPressUnitDetailChangeDoubleCharacterForMix()
    {
        // In the mix screens the switch is handed to HomeManager instead of being done here.
        CYSAREX.Singleton<HomeManager>.Instance.ChangeDoubleCharacterIcon();
    }

    protected override void OnPressChangeGeneralSkill()
    {
        // ちょっと癖のあるUnitではあるが
        IncrementIndex();
        // The result screen of an enhancement mix keeps its current skill text when the index
        // advances.
        if (unitMixDetailType != UnitMixDetailType.ResultMix)
        {
            UpdateSkillExplanation();
        }
    }

    /// <summary>
    /// Overrides only the name label; MixUpdate sets it back to nameJP on its next call.
    /// </summary>
    public void UpdateUnitName(string unitName)
    {
        if (nameLabel)
        {
            nameLabel.text = unitName;
        }
    }
    public override void OnUpdateAll()
    {
        // After the base redraw, sets the experience and level labels, creates the deformed
        // character, sizes the rarity star, and switches layout, mask and stat window by whether
        // the unit can battle. When resultDefalmCharaRoot is assigned and unitId is 0 or less, the
        // method returns early and skips everything after that point.
        base.OnUpdateAll();

        // 元モンスター強化から最終Lvまで上がった時に表示崩れがあるのを修正
        Unit unit = GlobalObject.instance.GetUnit(unitId);

        if (nowExpParamLabel)
        {
            int totalExp = 0;
            // Total experience is each earlier level's requirement plus current exp; at level 3
            // that is GetExp(1) + GetExp(2) + exp.
            for (int tmpLv = 1; tmpLv < level; tmpLv++)
            {
                totalExp += unit.GetExp(tmpLv);
            }
            nowExpParamLabel.text = string.Format("{0}", totalExp + exp);
        }

        // Shows the previous level clamped to 0..maxLevel, so level 1 shows "  0".
        if (backLevelParamLabel)
        {
            // もどす
            backLevelParamLabel.text = string.Format("{0,3} / {1,3}", Mathf.Clamp(level - 1, 0, maxLevel), maxLevel);
        }

        if (resultDefalmCharaRoot)
        {
            if (unitId <= 0)
            {
                return;
            }

            // Created only once. Texture loading runs as a coroutine on GlobalObject, and only its
            // callback sets the character type, direction and first idle frame.
            if (resultDefalmChara == null)
            {
                var hm = CYSAREX.Singleton<HomeManager>.Instance;

                resultDefalmChara = hm.InstantiateObject<Attacker>(hm.attackerPrefab, resultDefalmCharaRoot, Vector3.zero);

                GlobalObject.instance.StartCoroutine(GlobalObject.instance.AddCharaTextureCorouitne(GlobalObject.instance.units[unitId].imageId,
                    () =>
                    {
                        resultDefalmChara.charaType = unitId;
                        resultDefalmChara.dir = Dir16.Down;
                        resultDefalmChara.SetIdleAnim(0);
                    }));
            }
        }

        if (starSprite != null)
        {
            var tmpscale = srcScale;
            // The x scale grows with rarity minus one, so rarity 4 gives 3 times the original
            // width; the 0.01 floor keeps rarity 1 or lower at a sliver rather than zero or
            // negative.
            tmpscale.x *= Mathf.Max(0.01f, (rare - 1));
            starSprite.transform.localScale = tmpscale;
            // The sprite name depends on whether the unit is a double character's main.
            starSprite.spriteName = unit.IsDoubleCharacterMain ? DOUBLE_RARE_SPRITE_NAME : SINGLE_RARE_SPRITE_NAME;
        }

        // Units that cannot battle are treated as materials: they get the alternate layout, a
        // hidden skill-level root and stat window, and a different mask value that further depends
        // on IsEvo2Material.
        bool isMaterial = !unit.CanBattle;
        bool isEvo = unit.IsEvo2Material;
        ChangeLayout(isMaterial);

        // マスク設定
        SetMask((DispMask)(isMaterial ? (isEvo ? 22375 : 86113) : 128895));

        if (labelData.windowRoot)
        {
            labelData.windowRoot.SetActive(!isMaterial);
        }
    }

    private void ChangeLayout(bool isMaterial)
    {
        // LayoutB for materials and LayoutA otherwise, applied to every entry.
        var type = isMaterial ? ObjectLayoutData.LayoutType.LayoutB : ObjectLayoutData.LayoutType.LayoutA;
        foreach (var data in posListData)
        {
            data.SetLayout(type);
        }

        // なんか微妙だけど、ルートで制御
        if (m_skillLevelRoot != null)
        {
            m_skillLevelRoot.SetActive(!isMaterial);
        }
    }

    /// <summary>
    /// 変身素材選択で変身素材に設定されたときにだけ呼ばれるはず
    /// </summary>
    public void UnloadCharaTexture()
    {
        // Clearing the field lets the next OnUpdateAll create a new character.
        if (resultDefalmChara != null)
        {
            Destroy(resultDefalmChara.gameObject);
            resultDefalmChara = null;
        }
    }

    protected override void SetSupportSkill(string _supportSkillName, string _supportSkillExplain)
    {
        // Without a cached skill view, the base class handles the text.
        if (skillView == null)
        {
            base.SetSupportSkill(_supportSkillName, _supportSkillExplain);
        }
        else
        {
            skillView.SetSupportSkill(_supportSkillName, _supportSkillExplain);
        }
    }

    public void SetTotalLp(int totalLp)
    {
        if (limitPlate)
        {
            (limitPlate as LimitPlateMixDetail).SetResult(totalLp);
        }
    }

    /// <summary>
    /// 表示変更
    /// </summary>
    public void SetDisplayType(bool paramBoost)
    {
        // Exactly one of the two windows is shown; both must be assigned.
        m_commonWindow.SetActive(!paramBoost);
        m_parameterBoostWindow.SetActive(paramBoost);
    }

    /// <summary>
    /// Maps a ParameterBoostData.ParameterType value to info's total for that stat through
    /// UnitBase; an unknown value gives -1.
    /// </summary>
    private int GetNowParam(int rankType)
    {
        var unit = GlobalObject.instance.GetUnit(unitId);
        switch((ParameterBoostData.ParameterType)rankType)
        {
            default:
                return -1;

            case ParameterBoostData.ParameterType.HP:
                return UnitBase.GetAllHp(info, false);
            case ParameterBoostData.ParameterType.Power:
                return UnitBase.GetAllAttack(info, false);
            case ParameterBoostData.ParameterType.Range:
                return UnitBase.GetAllAttackRange(info, false);
            case ParameterBoostData.ParameterType.AttackSpeed:
                return UnitBase.GetAllAttackSpeed(info, false);
            case ParameterBoostData.ParameterType.RecoverySpeed:
                return UnitBase.GetAllRecoverSpeed(info, false);
            case ParameterBoostData.ParameterType.StunHP:
                return UnitBase.GetAllStunHp(info, false);
            case ParameterBoostData.ParameterType.Defence:
                return UnitBase.GetAllDefense(info, false);
            case ParameterBoostData.ParameterType.Critical:
                return UnitBase.GetAllCritical(info, false);
            case ParameterBoostData.ParameterType.Speed:
                return UnitBase.GetAllMoveSpeed(info, false);
            case ParameterBoostData.ParameterType.StunPower:
                return UnitBase.GetAllStunAttack(info, false);
        }
    }

    /// <summary>
    /// 強化前、後のパラメータ表示をアクティブ
    /// </summary>
    public void SetParameterBoostActive(int index, bool active)
    {
        // Indices outside 0..4 and empty slots are ignored.
        if (index < 0 || index >= m_boostBeforeAfter.Length)
        {
            return;
        }

        if (m_boostBeforeAfter[index] != null)
        {
            m_boostBeforeAfter[index].gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// 強化前、後のパラメータ設定
    /// 
    /// addBoostParam : 増加で加算される予定のあるブーストパラメータ値
    /// </summary>
    public void SetParameterBoostValue(int index, int rankType, int addBoostParam, MemberInfo mi)
    {
        if (index < 0 || index >= m_boostBeforeAfter.Length)
        {
            return;
        }

        if (m_boostBeforeAfter[index] == null)
        {
            return;
        }

        // Before is the current total, and after adds the pending boost. If the member's boost
        // plus the pending amount exceeds the unit's limit, after becomes the non-boost part plus
        // the limit. The result is then capped at the parameter maximum. For example, a total of
        // 500 with boost 40, pending 30 and limit 50 gives diff 460 and an after value of 510
        // instead of 530.
        var nowParam = GetNowParam(rankType);
        var boost = mi.boost.GetBoostParam(rankType);
        var diff = nowParam - boost;
        var afterParam = nowParam + addBoostParam;

        var global = GlobalObject.instance;
        var unit = global.GetUnit(mi.unitId);

        var boostLimit = unit.GetLimitedBoostParam(rankType);
        if (boost + addBoostParam > boostLimit)
        {
            afterParam = diff + boostLimit;
        }

        var maxParam = ConstParam.GetMaxUnitParam((ParameterBoostData.ParameterType)rankType);
        if (afterParam > maxParam)
        {
            afterParam = maxParam;
        }
        // The widget is filled and then shown; SetParameterBoostActive repeats the index check.
        m_boostBeforeAfter[index].SetParameterType(rankType);
        m_boostBeforeAfter[index].SetBeforeValue(nowParam.ToString());
        m_boostBeforeAfter[index].SetAfterValue(afterParam.ToString());

        SetParameterBoostActive(index, true);
    }

    /// <summary>
    /// Base and boost types map to the same ParameterBoostData.ParameterType value. AtkHit, Length
    /// and any other value return -1, so callers skip AtkHit before casting the result.
    /// </summary>
    public int ConvertEnumStateTypeToBoost(StateType typeFrom)
    {
        switch (typeFrom)
        {
            case StateType.Hp:
            case StateType.BoostHp:
                return (int)ParameterBoostData.ParameterType.HP;

            case StateType.Atk:
            case StateType.BoostAtk:
                return (int)ParameterBoostData.ParameterType.Power;

            case StateType.Range:
            case StateType.BoostRange:
                return (int)ParameterBoostData.ParameterType.Range;

            case StateType.Spd:
            case StateType.BoostSpd:
                return (int)ParameterBoostData.ParameterType.AttackSpeed;

            case StateType.Heal:
            case StateType.BoostHeal:
                return (int)ParameterBoostData.ParameterType.RecoverySpeed;

            case StateType.StunHp:
            case StateType.BoostStunHp:
                return (int)ParameterBoostData.ParameterType.StunHP;

            case StateType.Def:
            case StateType.BoostDef:
                return (int)ParameterBoostData.ParameterType.Defence;

            case StateType.Critical:
            case StateType.BoostCritical:
                return (int)ParameterBoostData.ParameterType.Critical;

            case StateType.MoveSpeed:
            case StateType.BoostMoveSpeed:
                return (int)ParameterBoostData.ParameterType.Speed;

            case StateType.StunAttack:
            case StateType.BoostStunAttack:
                return (int)ParameterBoostData.ParameterType.StunPower;

            default:
                return -1;
        }
    }
}
