/*
 * Represents an enemy unit on the battle map whose decisions are handed to an AI pattern
 * controller built by SetAIPattern. The action type, skill, skill frame, skill range and current
 * AI type are all read back from that controller, so SetAIPattern must run before any of those
 * members are used. Static helpers sort a map position into nested rectangular areas and return a
 * unit step that points inward or outward. The navigation members keep an A* path that
 * UpdateNavigation walks one node each time the unit arrives on one. The path is dropped after too
 * many frames without progress, and the target is dropped after too many such drops. Using a skill
 * turns the aura off, counts the skill and forces the idle phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Attacker : Chara, AIPattern.IAIPatternChara
{
    // 基地範囲
    private const float baseMinX = -32f;
    private const float baseMaxX = 736f;
    private const float baseMinY = -32f;
    private const float baseMaxY = 800f;
    // 外範囲
    private const float outsideMinX = 32f;
    private const float outsideMaxX = 672f;
    private const float outsideMinY = 32f;
    private const float outsideMaxY = 672f;
    //沿線範囲
    private const float borderMinX = 64f;
    private const float borderMaxX = 640f;
    private const float borderMinY = 64f;
    private const float borderMaxY = 640f;

    public UILabel countLabel; // 撃破カウント

    public int attackerSetIndex;

    /// <summary>
    /// Entries match the AiType members one to one and in the same order: 18 labels for 18 members.
    /// </summary>
    public static readonly string[] aiTypeNames =
    {
        "通常",
        "待機",
        "距離",
        "逃走",
        "攻撃",
        "残HP低い",
        "最大HP低い",
        "ﾗﾝﾀﾞﾑ",
        "ﾋｰﾗｰ殺し",
        "ｳｨｻﾞｰﾄﾞ(v1.2.8)", 
        "ﾛｰﾄﾞ(v1.2.8)", 
        "ﾀﾝｶｰ(v1.2.8)", 
        "ﾌｧｲﾀｰ(v1.2.8)",
        "ｽﾅｲﾊﾟ(v1.2.8)",
        "残HP高い(v1.2.8)", 
        "無敵解除{v1.3.3}",
        "パラメータダウン状態解除{v1.3.3}",
        "パラメータアップ状態解除{v1.3.3}"
    };

    /// <summary>
    /// Entries match the EnterType members in order: Normal, then Long.
    /// </summary>
    public static readonly string[] enterTypeNames =
    {
        "通常",
        "長い"
    };

    // ドロップ設定
    public int dropRing;    // ドロップ対象リングレア
    public bool isDropEgg;    // ドロップ対象タマゴ
    public DropGem.Rarity dropGemRarity;    // ドロップ対象魂

    public bool isDropGem
    {
        // Any rarity other than None counts as a gem drop.
        get { return (dropGemRarity != DropGem.Rarity.None); }
    }

    // 入場中？
    public bool isEnter;

    // AIフェイズ制御
    private AIPattern.AIPatternController actionController = null;

    // エリア
    public enum Area
    {
        Inside,
        Border,
        Outside,
        Base
    }

    // 現在のエリア
    public Area area;
    // 外範囲にいるか
    public bool isOutside;

    // 自分のエリア
    public static Area GetArea(Vector2 position)
    {
        // The three rectangles are nested (base -32..736/800, outside 32..672, border 64..640) and
        // are tested from the widest down, so the first failed bound decides the area. Examples:
        // (-40,0) is Base; (0,0) is Outside because x < 32; (50,50) is Border because it is inside
        // 32..672 but x < 64; (100,100) is Inside.
        if (position.x < baseMinX || position.x > baseMaxX || position.y < baseMinY ||
            position.y > baseMaxY)
        {
            return Area.Base;
        }

        if (position.x < outsideMinX || position.x > outsideMaxX || position.y < outsideMinY ||
            position.y > outsideMaxY)
        {
            return Area.Outside;
        }

        if (position.x < borderMinX || position.x > borderMaxX || position.y < borderMinY ||
            position.y > borderMaxY)
        {
            return Area.Border;
        }
        return Area.Inside;
    }

    // 復帰ベクター取得
    public static Vector2 GetInsideVector(Vector2 position)
    {
        // 左辺、右辺、下辺、上辺の順位で判定　※一つずつ戻ってくるので順番注意
        if (position.x < borderMinX)
        {
            // Only one axis is returned at a time, in the order left, right, bottom, top. A corner
            // point such as (40,40) gives (1,0), and the y test only applies once x has reached
            // 64. Inside the border rectangle the result is (0,0).
            return new Vector2(1, 0);
        }
        else if (position.x > borderMaxX)
        {
            return new Vector2(-1, 0);
        }
        else if (position.y < borderMinY)
        {
            return new Vector2(0, 1);
        }
        else if (position.y > borderMaxY)
        {
            return new Vector2(0, -1);
        }
        return new Vector2(0, 0);
    }

    // 復帰ベクター取得
    public static Vector2 GetOutsideVector(Vector2 position)
    {
        // 左辺、右辺、下辺、上辺の順に判定　※一つずつ戻ってくるので順番注意
        if (position.x < outsideMinX)
        {
            // Uses the outside bounds (32..672), and the signs are flipped relative to
            // GetInsideVector so the step points away from the centre. For example, (700,10) gives
            // (1,0) because the x test comes before the y test.
            return new Vector2(-1, 0);
        }
        else if (position.x > outsideMaxX)
        {
            return new Vector2(1, 0);
        }
        else if (position.y < outsideMinY)
        {
            return new Vector2(0, -1);
        }
        else if (position.y > outsideMaxY)
        {
            return new Vector2(0, 1);
        }
        return new Vector2(0, 0);
    }

    // ### 出現ウィンドウ管理
    // 出現ウィンドウ使用ID
    public int wIndex;
    // 出現ウィンドウ管理用開始キー
    public int wStartKey;
    // 入場座標
    public IVector2 enterPosition;
    // Waitフレーム
    public int waitFrame;
    // 逃走フレーム
    public int escapeFrame;

    // シークエンスID
    public override int seqId
    {
        // The sequence id is the appearance-window index; the event id below is the unit's id.
        get { return wIndex; }
    }

    // イベントID
    public override int eventId
    {
        get { return unit.id; }
    }

    // 採用AIタイプ
    public enum AiType
    {
        // 中心側に近づく
        Target,
        // 直前で待機し、包囲を目指す
        Stay,
        // タゲ距離を取る
        Distance,
        // 画面条件を脱出する
        Escape,

        // 攻撃
        ForceTarget,
        // 残HP低い
        Weaken,
        // 最大HP低い
        LowMaxHp,
        // ﾗﾝﾀﾞﾑ
        Random,
        // ﾋｰﾗｰ殺し
        KillingHealer,
        // ｳｨｻﾞｰﾄﾞ殺し
        KillingWizard,
        // ﾛｰﾄﾞ殺し
        KillingLoad,
        // ﾀﾝｶｰ殺し
        KillingTanker,
        // ﾌｧｲﾀｰ殺し
        KillingFighter,
        // ｽﾅｲﾊﾟ殺し
        KillingSniper,
        // 残HP高い
        HighHp,

        //無敵解除
        DispelNoDamage,
        //パラメータダウン状態解除
        DispelParamDown,
        //パラメータアップ状態解除
        DispelParamUp
    }

    public bool isDefenderInRange;
    // ロックオン中	
    public bool isLockOn;
    // 手前から戻ることを許可する
    public bool isMoveBack;
    // 出現タイプ：使用側で初期化するので、仮初期化は不要
    public WaveInfo.Type enemyType;
    // 通常、非通常
    public bool isTarget
    {
        // Every enemy type except NoTarget counts as a target, Boss and MBoss included.
        get { return (enemyType != WaveInfo.Type.NoTarget); }
    }
    public bool isBoss
    {
        get { return (enemyType == WaveInfo.Type.Boss); }
    }
    public bool isMBoss
    {
        get { return (enemyType == WaveInfo.Type.MBoss); }
    }
    //回復するかどうか
    public bool isHeal
    {
        get
        {
            // Needs both the healer type and a positive healRatio; a healer with ratio 0 is
            // treated as not healing.
            return (unit.IsTypeHealer && unit.healRatio > 0);
        }
    }
    public int AddHeal
    {
        // healRatio is a percentage of maxHp with integer division: ratio 15 and maxHp 1000 give
        // 150, while ratio 3 and maxHp 50 give 150/100 = 1.
        get { return unit.healRatio * maxHp / 100; }
    }

    // 入場タイプ
    public enum EnterType
    {
        Normal,
        Long
    }

    // AIタイプ
    private AiType _aiType;

    public AiType aiType
    {
        // The setter and getter do not mirror each other. The value set is stored as the default
        // and read back through GetDefaultAiType, while the getter returns the type the controller
        // currently reports.
        get { return actionController.GetAIType(); }
        set { _aiType = value; }
    }

    // AIタイプ取得処理
    public AiType GetDefaultAiType()
    {
        return _aiType;
    }

    // アクション状態
    public AIPattern.AIAction.Type actionType
    {
        get { return actionController.GetAction(); }
    }
    // アクションスキル
    public Skill actionSkill
    {
        // Looks up the skill whose id the controller reports for the current action.
        get { return go.GetSkill(actionController.GetActionSkillId()); }
    }

    // スキル状態判定
    public bool IsSkillState
    {
        get { return (actionType == AIPattern.AIAction.Type.Skill); }
    }

    // 攻撃フレームセット
    // 状態で内部最低フレーム
    public void SetAttackFrame()
    {
        // During the Skill action the attack frame is left untouched; in any other action it is
        // set to 10000.
        if (IsSkillState)
        {
            return;
        }

        this.AttackFrame = 10000;
    }

    // ASPフレーム取得
    public override int GetAspFrame(int asp)
    {
        if (IsSkillState)
        {
            // During a skill the controller's skill frame replaces the usual attack-speed frame.
            return actionController.GetSkillFrame();
        }
        return base.GetAspFrame(asp);
    }

    /**
     * 射程を取得する
     */

    public override int range
    {
        get
        {
            // The skill range only replaces the normal range when the unit is in the Skill action
            // and the controller asks for an override; otherwise the base range applies.
            if (IsSkillState 
                && actionController.CheckOverrideRange())
            {
                return actionController.GetSkillRange();
            }
            else
            {
                return base.range;
            }
        }
    }

    // スキル使用
    public void OnSkill()
    {
        // オーラリセット
        ResetAura();

        // スキルカウントアップ
        actionController.IncrementSkillCount();

        // 強制戦闘終了
        ChangePhase(Chara.Phase.Idle);

        // 抽出キャラリセット
        this.targetChara = null;
    }

    // オーラ
    public bool isAura { get; private set; }

    // SKILL状態リセット
    private void ResetAura()
    {
        // OnSkill calls this first, so every skill use starts with the aura off.
        SetAura(false);
    }

    // スキルリングステイツ
    public void SetAura(bool enable)
    {
        // コンポーネントがなければ何もしない
        if (auraEffect == null) return;

        // 既に状態が一致していたら何もしない
        if (isAura == enable) return;

        // 色セット
        var color = this.attrColor;
        // Keeps the RGB of the attribute colour and switches only the alpha: fully opaque when
        // enabled, fully transparent when disabled.
        color.a = enable ? 1.0f : 0.0f;
        auraEffect.baseColor = color;

        // charge用ベースカラー維持
        if (chargeEffect)
        {
            // The charge effect stays white, but its alpha follows the aura so that both appear
            // and vanish together.
            chargeEffect.baseColor = new Color(1.0f, 1.0f, 1.0f, color.a);
        }

        // セット
        isAura = enable;

        // 点滅SE
        if (isAura)
        {
            // Because of the early return when the state already matches, the sound plays only on
            // a change from off to on.
            go.PlaySe1Shot("damage_burst");
        }
    }

    // 攻撃順
    public int attackOrder;

    // 内部データ参照
    public List<int> internalWall = new List<int>();

    // スキル無効化 //スキル無効化：{解除タイプ}_{解除成功率}_{解除後のインターバル}_{無効化時間}
    public SkillDisease skillDisease;

    // アビリティスキル配列
    public List<AbilitySkillAssist> abilityAssists = new List<AbilitySkillAssist>();

    // 抽出キャラ維持
    public bool isLoop;
    public bool isInfinity;
    private Chara _followTarget;

    // Start
    protected override void Start()
    {
        base.Start();
    }

    // Update
    protected override void Update()
    {
        base.Update();
        if (this.countLabel != null)
        {
            // Moves the label's parent, not the label itself, to this unit's local position every
            // frame so the kill count follows the unit.
            this.countLabel.transform.parent.localPosition = this.transform.localPosition;
        }
    }

    // 更新前制御
    public void PreUpdateAIPattern()
    {
        // Both hooks forward straight to the controller, so they need SetAIPattern to have run.
        actionController.PreUpdate();
    }

    // 更新後制御
    public void AfterUpdateAIPattern()
    {
        actionController.AfterUpdate();
    }

    // リソースからAI設定
    public void SetAIPattern(AIPattern.AIPatternList aiPattern)
    {
        // Each call builds a new controller, discarding the previous one's state, such as its
        // skill count.
        actionController = new AIPattern.AIPatternController(this, aiPattern);
    }

    // AI用処理のための終了処理のオーバーライド
    protected override void OnFinishAction()
    {
        // The base finish handling is replaced entirely rather than extended, since base is not
        // called.
        actionController.OnFinishAction();
    }

    //#オペレーション用記録取得
    public void DumpAttackLog(int damage, float randomRate)
    {
        // Reads fields of targetChara, so it expects a current target to be set.
        string log = string.Format("敵(id:{0} lv:{1}) > 自(id:{2} lv:{3}) ﾀﾞﾒｰｼﾞ:{4}", this.charaType, this.level, this.targetChara.charaType, this.targetChara.level, damage);
        log += string.Format(" = 攻撃力{0} ({1}(ﾍﾞｰｽ) x{2:0.00}(ｽｷﾙ) x{3:0.00}(乱数))", this.Atk, atk, assistAtk, randomRate);
        log += string.Format(" - 防御力{0} ({1}(ﾍﾞｰｽ) {2:+0.00;-0.00}(ｽｷﾙ) )", this.targetChara.Def, this.targetChara.def, this.targetChara.assistDef);
    }

    // ターゲット設定
    public Chara followTarget
    {
        get { return _followTarget; }
        set { _followTarget = value; }
    }

    // 攻撃射程内ターゲットの再チェック
    public void CheckInRangeTarget()
    {
        // ターゲットのチェック
        if (this.targetChara == null) return;

        // ターゲットキャラクターが範囲外なら破棄
        if (!this.targetChara.isAlive || !this.targetChara.isOnMap)
        {
            // A dead target, or one no longer on the map, is cleared without checking distance.
            this.targetChara = null;
            return;
        }

        // ヒーラーが、magicでterget対象がattackerなら、強制終了
        if (isHeal && targetChara.isAttacker)
        {
            // A healer whose target is an attacker keeps that target whatever the distance.
            return;
        }

        // 相手とこちらの距離を取得
        float dist = (float)(this.targetChara.mapPosition - this.mapPosition).magnitude;

        // 射程距離より遠ければ破棄
        if (dist >= RangeDistance)
        {
            // The distance test uses >=, so a target at exactly RangeDistance is cleared.
            this.targetChara = null;
        }
    }

    // 残HP割合
    public float _HpRatio { get { return HpRatio; } }
    // Frame
    public int _Frame { get { return elapsedFrame; } }
    // 名称
    public string _Name { get { return nameJP; } }

    // AIID
    public int AIID { get { return unit.aiid; } }

    // 抽出ターゲット
    public AIPattern.TransitType.TargetType _TargetType { get { return (AIPattern.TransitType.TargetType)actionController.GetCurrentState().m_Transit.m_TargetType; } }

    public AIPattern.TransitType.SearchType _SearchType
    {
        get
        {
            // Reads the search type from the transition data of the controller's current state;
            // GetTargetCharaList passes it to the manager.
            var dataList = actionController.GetCurrentState();
            var transit = dataList.m_Transit;
            var type = (AIPattern.TransitType.SearchType)transit.m_SearchType;
            return type;
        }
    }
    public AiType _DefaultAI { get { return GetDefaultAiType(); } }

    public bool _IsSkillSeal { get { return isSkillSeal; } }

    // パイパラUP
    public bool _IsParamUp
    {
        get
        {
            // 各パラ検査してあれば true
            foreach (var skill in this.skillEffects)
            {
                // Effects flagged isInfinity are ignored, so only buffs with a limited duration
                // count as removable parameter-up states.
                if (skill.CheckParamUp() && !skill.isInfinity)
                {
                    return true;
                }
            }

            return false;
        }
    }
    // パイパラDOWN
    public bool _IsParamDown
    {
        get
        {
            // 各パラ検査してあれば true
            foreach (var skill in this.skillEffects)
            {
                // Same rule as _IsParamUp: infinite debuffs do not count.
                if (skill.CheckParamDown() && !skill.isInfinity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    // 検査対象キャラ一覧（_SearchType で抽出）
    public List<AIPattern.IAIPatternChara> GetTargetCharaList
    {
        get { return Manager.inctance.GetAIPatternTargetCharaList(this, _SearchType); }
    }

    // **経路探索
    private int currentNavigationIndex
    {
        get
        {
            return this._currentNavigationIndex;
        }
        set
        {
            // Any index change, including a reset to 0, restarts the frame counter that measures
            // time spent chasing one node.
            this.currentNavigationFrame = 0;
            this._currentNavigationIndex = value;
        }
    }

    private Chara currentNavigationTarget
    {
        get
        {
            return this._currentNavigationTarget;
        }
        set
        {
            // The retry counter restarts only when the target really changes; assigning the same
            // target keeps the count.
            if (this.currentNavigationTarget != value)
            {
                this.currentNavigationNum = 0;
            }

            this._currentNavigationTarget = value;
        }
    }

    public List<AStarNode> CurrentNavigationPath
    {
        get
        {
            return currentNavigationPath;
        }
    }

    public AStarNode CurrentNavigationNode
    {
        get
        {
            return currentNavigationNode;
        }
    }

    public int CurrentNavigationIndex
    {
        get
        {
            return this.currentNavigationIndex;
        }
    }

    public Chara CurrentNavigationTarget
    {
        get
        {
            return this.currentNavigationTarget;
        }
    }

    // リセットと反復チェック処理
    public void ResetNavigation(Chara chara = null)
    {
        // Clears the path and node, and sets the index to 0 (which zeroes the frame counter). The
        // target is replaced by the argument, so the default null also drops the target.
        this.currentNavigationPath = null;
        this.currentNavigationNode = null;
        this.currentNavigationIndex = 0;
        this.currentNavigationTarget = chara;
    }

    // パスとインデックスの設定 パスが短いと設定を拒否する
    public bool SetNavigation(List<AStarNode> path, Chara chara = null)
    {
        if (path == null)
        {
            ResetNavigation(chara);
        }
        else
        {
            // 短いパスは設定を拒否する
            if (path.Count <= 2)
            {
                // A rejected path returns false and leaves the current navigation as it was. A
                // null path instead resets navigation and returns true.
                return false;
            }

            // The walk starts at the second-to-last node and moves toward index 0. With 5 nodes it
            // visits indices 3, 2 and 1 and resets on reaching index 1, so the first and last
            // entries are never used as waypoints.
            int index = path.Count - 2;

            this.currentNavigationPath = path;
            this.currentNavigationIndex = index;
            this.currentNavigationNode = this.currentNavigationPath[this.currentNavigationIndex];
            this.currentNavigationTarget = chara;
        }

        return true;
    }

    // 毎フレーム経路探索更新処理
    public void UpdateNavigation(int x, int y)
    {
        if (this.currentNavigationNode != null)
        {
            // 到達したら次のノードを設定する
            if (this.currentNavigationNode.x == x && this.currentNavigationNode.y == y)
            {
                // Arrival is an exact match on integer tile coordinates. Reaching index 0 ends the
                // walk through ResetNavigation(), which also clears the target.
                this.currentNavigationIndex--;
                if (this.currentNavigationIndex <= 0)
                {
                    this.ResetNavigation();
                }
                else
                {
                    this.currentNavigationNode = this.currentNavigationPath[this.currentNavigationIndex];
                }
            }
            else
            {
                // フレーム数の上限に達した時の破棄処理
                this.currentNavigationFrame++;
                // Once more frames than FRAME_CHANGE_NAVI pass without arriving, the path is
                // dropped and one retry is counted.
                if (this.currentNavigationFrame > go.Valtevik.PARAM.Navi.FRAME_CHANGE_NAVI)
                {
                    // ターゲットはnullを代入してから処理するように注意
                    this.currentNavigationNum++;
                    if (this.currentNavigationNum >= go.Valtevik.PARAM.Navi.COUNT_CHANGE_TARGET)
                    {
                        // After COUNT_CHANGE_TARGET retries the target is nulled first; that
                        // change zeroes currentNavigationNum through the setter, and the reset
                        // below then keeps the null target.
                        this.currentNavigationTarget = null;
                    }

                    // Passing the current target back keeps it while clearing the path. Because
                    // the target is unchanged, the retry count carries over to the next attempt.
                    this.ResetNavigation(this.currentNavigationTarget);
                }
            }
        }
    }

    // 経路探索用フィールド
    private List<AStarNode> currentNavigationPath;
    private AStarNode currentNavigationNode;
    private int _currentNavigationIndex;
    private int currentNavigationFrame;
    /// <summary>
    /// Counts the path drops against the current target; the setter of currentNavigationTarget
    /// zeroes it.
    /// </summary>
    private int currentNavigationNum;
    // 経路探索対象と対象が移動した回数
    private Chara _currentNavigationTarget;
}
