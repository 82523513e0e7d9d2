/*
 * Holds one battle character's state and derives its stats on every read, without caching them.
 * Each stat starts from the unit data picked by charaType and level. AssistParam effects are added
 * next, then type boosts cached by InitBoost, and for Defender instances aura buffs and parameter
 * boosts. Each frame, Update places the HP bar, icons, markers and effects at the character's map
 * position without shake, and LateUpdate draws the current CharaAnim2 action frame. It does this
 * by writing UV rects and transforms for the main sprite, the sub-layers and the shear shadow.
 * Setting charaType clears the cached units, reloads the image and recomputes the type boosts.
 * SetAction picks the animation from dispDir, which the dir setter keeps up to date. Start must
 * run before any attack-list call, because it creates attackList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Chara : MonoBehaviour
{
	/// <summary>
	/// Set through ChangePhase or ConnectPhase. IsAttacking counts Attack, Attack2 and Swing as
	/// attacking, while IsStartAttack matches only Attack.
	/// </summary>
	public enum Phase
	{
		Idle,
		Attack,
		Attack2,
        Swing,
		Dead,
	}
	
	/// <summary>
	/// The integer values index paramTypeColors, so the 11 members must stay in the same order as
	/// that array's 11 entries.
	/// </summary>
	public enum ParamType : int
	{
		Hp,
		Atk,
		Def,
		Asp,
		Rsp,
		Range,
		Speed,
		SkillPoint,
		RareDropUp,
		RingUp,
		Hate,
	}

	/// <summary>
	/// Divisors for the spring settings and for the kick velocity, so those settings act as
	/// fractions of 256. For example, a shakeResist of 230 keeps about 0.9 of shakeVelocity per
	/// UpdateShake call.
	/// </summary>
	private const float ShakeRegistScaleInv = 256f;
	private const float ShakeSpringScaleInv = 256f;
	private const float ShakeSetScaleInv = 256f;
	/// <summary>
	/// Per-call decay factor applied to velocity in UpdateShake and to appearAmount in UpdateColor;
	/// ten calls leave 0.9^10 ≈ 0.35 of the starting value.
	/// </summary>
	private const float ScaleVelocityPerUpdate = 0.9f;
	/// <summary>
	/// Converts second-based resist and stun values into frames in the ApplyResist* methods and in
	/// AssistParam.ApplyAbilitySkill.
	/// </summary>
	private const int ParamFramePerSecond = 60;
	/// <summary>
	/// Pixel size of one chip cell. LateUpdateCharaAnim2 multiplies chipSize by it, so a 2x1 chip
	/// character cuts a 384x192 region before deformImageScale is applied.
	/// </summary>
	public const int UnitSizeScale = 192;
	private const float ParamUpRangeDelta = 0.19f;
	/// <summary>
	/// Written to transform.localPosition by UpdatePosition and Update in place of the map position
	/// whenever isVisible is false.
	/// </summary>
	private static readonly Vector3 PositionWhenInvisible = new Vector3(1111f, 1111f, 0f);
	private static readonly Vector3 MapEffectPositionOffset = new Vector3(0f, -40f, 0f);
	private static readonly Vector3 MapShadowPositionOffset = new Vector3(0f, 18f, 0f);
	/// <summary>
	/// The touch hit circle is centred 40 units below mapPosition, and its radius is 60 larger than
	/// radius; the default radius of 28 gives 88.
	/// </summary>
	private const int TouchCollisionRadiusOffset = 60;
	private static readonly Vector2 TouchCollisionPositionOffset = new Vector2(0f, -40f);
	
	// 味方キャラのHPバー描画設定
	public bool isDispHpBar = true;
	
	// マーカー実体のリスト
	public List<Marker> markers = new List<Marker>();
	
	// キャラのサブレイヤーリスト：奥に2枚、手前に2枚
	public List<Layer> subLayers = new List<Layer>();
	/// <summary>
	/// Layer orders queried from the current action. Entry i is drawn with subLayers[i], and the
	/// negated order becomes that sub-layer's local z.
	/// </summary>
	private static int[] SubLayerIndexList = new int[] { -2, -1, +1, +2 };
	
	// 外部要因の表示色補正
	[System.NonSerialized]
	public Color masterColorScale = Color.white;
	
	// 表示するかどうか
	public bool isVisible = true;
	
	public HpBar hpBar;
	public HpBar attackBar;
	public static readonly Vector3 AttackBarPosition = new Vector3(0, -15, 0);
	public static Color AttackBarColor = new Color(0, 0.8f, 0);

	public MarkIcon markIcon;

	public MarkIcon actionStatIcon;
	public static readonly Vector3 ActionStatIconPosition = new Vector3(0, -15, 0); // 状態異常などのアイコン
	
	public MarkIcon skillIcon;
	
	public LockOnMarker lockOnMarker;

	public SkillEffectRestTime skillEffectRestTime;

	public CharaShadow charaShadow;
	
	public CharaAnimEffect auraEffect;
	public CharaAnimEffect paralyzeEffect;
	public CharaAnimEffect curseEffect;
	public CharaAnimEffect sealEffect;
	public CharaAnimEffect chargeEffect;

	public ArenaStatus arenaStatus;
	
	public int subHp;           // サブHP
	public int enterFrame;      // 登場演出のフレーム数
	public int exitFrame;       // 退場演出のフレーム数
	public Vector2 exitPosition;// 退場移動後の移動先
	
	/// <summary>
	/// Logical map position. Display code converts it with FlipY before writing it to a transform,
	/// and the enter/exit and shake offsets are added only in the derived properties.
	/// </summary>
	private Vector2 _mapPosition;
	protected bool _isOnMap;

	/// <summary>
	/// Set by PushAway to direction times power, and multiplied by 0.9 in each UpdateShake call.
	/// </summary>
	public Vector2 velocity;    // 速度
	public Vector2 move;
	
	/// <summary>
	/// Damped spring state. shakeMove is added only to mapDispPosition, so shaking never changes
	/// mapPosition or the positions of the attached UI objects.
	/// </summary>
	private Vector2 shakeVelocity;
	private Vector2 shakeMove;
	
    /// <summary>
    /// The actionCount setter masks this to the low 16 bits.
    /// </summary>
    private int _actionCount;   // 行動回数
	
	// バフ/デバフまとめ
	protected float typeBoostHp = 1f;
	/// <summary>
	/// With typeBoostHp these are filled by InitTypeBoost. Float fields are multipliers and int
	/// fields are added offsets. Until InitBoost runs, typeBoostHeal, typeBoostDef,
	/// typeBoostDamageCut and typeBoostPoison are 0, while typeBoostHp and typeBoostAtk start at 1.
	/// </summary>
	protected float typeBoostAtk = 1f;
	protected int typeBoostAsp;
	protected int typeBoostRsp;
	protected int typeBoostRange;
	protected int typeBoostStun;
	protected int typeMoveSpeed;
	
	protected float typeBoostHeal;
	protected float typeBoostDef;
	protected float typeBoostDamageCut;
	protected float typeBoostPoison;

    /// <summary>
    /// 攻撃リスト
    /// </summary>
    public AttackList attackList;

    public int abilityLevel;    //今キャラが装備しているアビリティレベル
    public bool isSpecialScaled;// 特殊形式（小さい大きい敵）の画像スケーリングか
    /// <summary>
    /// Loaded together with charaAnim2 by the directImageId setter. LateUpdateCharaAnim2 clears the
    /// drawn materials whenever either of them is null.
    /// </summary>
    private Material charaMaterial; //キャラ画像を貼るマテリアル
    private CharaAnim2 charaAnim2;
	/// <summary>
	/// action2 is the animation chosen by SetActionCharaAnim2. actionFlip is 1 or -1 and mirrors
	/// the x translation, rotation and x scale of the main, shadow and sub-layer transforms.
	/// </summary>
	private CharaAnim2.Action action2;
	private float actionFlip;
	
	public int _level;
	
	// コピー用のユニット
    private Unit _masterUnit;
	
	// キャラタイプから生成されたユニット
    private Unit _unit;

    public int actionFrame;
	/// <summary>
	/// Start sets this to a random value from Rnd.Range(0, 65536) and starts frame at the same
	/// value; elapsedFrame is their difference, floored at 0.
	/// </summary>
	private int _startFrame;
	public int frame;
	
	/// <summary>
	/// True facing. dispDir is the facing used for animation lookup, and the dir setter updates it
	/// with a dead zone near each quadrant's axis.
	/// </summary>
	private Dir16 _dir;
	public Dir16 dispDir;
	public int rotationAnim;
	/// <summary>
	/// Picks go.pairUnits instead of go.units when resolving unit and masterUnit. The setter does
	/// not clear those caches.
	/// </summary>
	private bool _isDoubleCharacterSub;

    [SerializeField]
    private int _charaType;
	
	// 戻り値計算用
	private int __returnDamage;
	private bool _hasReturnDamage;
	
	public UITexture chara;
	public Transform charaAnimTransform;
	public Vector3 charaOrigin;
	/// <summary>
	/// Reciprocals of the main texture size, recomputed in every LateUpdateCharaAnim2 call to turn
	/// pixel offsets into UV fractions.
	/// </summary>
	protected float textureInvWidth;
	protected float textureInvHeight;
	
	/// <summary>
	/// Both are created on the first assignment through maxHp or hp, and OnDestroy unregisters
	/// them. Reading hp or maxHp before the first assignment dereferences null.
	/// </summary>
	public EntangledInt _maxHp;
	private EntangledInt _hp;
	
	/// <summary>
	/// Shown as the attackBar progress in Update.
	/// </summary>
	public float attackFreeze;

	public int hpBeforeResurrect;	// 復活する前のＨＰ
	public int hpAfterResurrect;	// 復活した後のＨＰ
	public int escapeFromDeathCount;	// 瀕死から逃げることできる回数
	
	public bool isMoving;
	public bool isDragMoving;
	// HPバーが初期化されているかどうか
	private bool isInitHpBar;
	
	// ダメージ演出量（毎フレーム減衰する）
	public float damageAmount;

	/// <summary>
	/// Subtracted from alpha in UpdateColor through (1 - appearAmount), and decayed by 0.9 per
	/// call.
	/// </summary>
	public float appearAmount;
	public bool isInParamUpRange;
	public float paramUpRangeFrame;

	public bool _isDestroyObject;

	public int enterID;
	public int enterIndex;

	// 特技コピー時のスキルID（負ならコピーなし）
	public int copySkillId = -1;

	public List<SkillEffect> skillEffects = new List<SkillEffect>();

	public AssistParam assistParam = new AssistParam();

	public List<ExplosionInfo> explosionList = new List<ExplosionInfo>();
	public List<ExplosionInfo> deleteExplosionList = new List<ExplosionInfo>();

	public IVector2 chipSize = new IVector2(1, 1);
	public float radius = 28f;
	public string actionName = string.Empty;
	public Color hpBarColor = Color.green;
	
	// 影シアー合成用
	private float shearShadowSlide;
	/// <summary>
	/// Copied from the map in each UpdateColor call and applied to the flip shadow in
	/// LateUpadteAction2.
	/// </summary>
	private float shearShadowAlpha;
	private float shearShadowHeadAlpha;
	private float shearShadowHeight = 0.5f;
	
	// 最終色
	public Color charaColor = Color.white;

	//一時的なスタンゲージ
	public int stunHp = 0;

	//スタンゲージ回復フレーム
	public int stunInvalidFrame;

	//ヘイトが集中してるターゲットとその色フラグ
	public Defender                 hateTarget;
	public bool                     isHate;

	//フェイズに使うフレーム数
	public int phaseFrame;

	//攻撃対象
	public Chara targetChara;
	/// <summary>
	/// Attack wait progress, stored as a fraction of the current attack interval. If Asp changes,
	/// AttackFrame rescales to the new interval instead of keeping a fixed frame count.
	/// </summary>
	private float attackFrameRatio;

    //攻撃イベント
    public HunterMission.AttackEvent atkEvent;

    //スキル発動回数
    public int	skillHitCount;
	public int	hitCount;

	//ターゲットチェンジ制限カウンタ
	public int	targetFrame;

	//ＡＳＰ制限カウンタ
	public int aspMaxKeepFrame;

	//追加攻撃を行う回数
	public int additionalAttackCount;

	//アタック時のエフェクト出現フレーム
	public int effectAttackFrame;

	//ターゲットチェンジ用：カウンターを行う相手
	public Chara counterChara;
	
	//ジオン砲のカウント
	public int gionCount;
	public int gionFrames;

	public List<SkillReflectAction>	reflectActions = new List<SkillReflectAction>();

	protected GlobalObject	_go;

	//
	// 復活
	//
	public bool isResurrected
	{
		// True only while hp equals hpAfterResurrect exactly; any later change to hp makes it
		// false.
		get { return hp == hpAfterResurrect; }
	}

    public bool isAttacker
    {
        // Compares the exact runtime type, so a subclass of Attacker or Defender fails these
        // checks.
        get { return GetType() == typeof(Attacker); }
    }

    public bool isDefender
    {
        get { return GetType() == typeof(Defender); }
    }

	//
	// 特殊VIP
	//
	public virtual bool IsVip
	{
		get { return false; }
	}

	//
	// 破棄
	//
	void OnDestroy()
	{
		// The EntangledInt objects exist only if hp or maxHp was ever assigned, hence the null
		// checks before UnRegister.
		if (_hp != null)
		{
			_hp.UnRegister();
		}

		if (_maxHp != null)
		{
			_maxHp.UnRegister();
		}
	}

	/// <summary>
	/// Destroys the GameObjects of the attached effects, markers, icons, bars and arena status held
	/// in these fields, then destroys its own GameObject.
	/// </summary>
	public virtual void Destroy()
	{
		DestroyGameObject(paralyzeEffect);
		DestroyGameObject(auraEffect);
		DestroyGameObject(chargeEffect);
		DestroyGameObject(charaShadow);
		DestroyGameObject(skillEffectRestTime);

		foreach (var marker in markers)
		{
			DestroyGameObject(marker);
		}
		
		DestroyGameObject(lockOnMarker);
		DestroyGameObject(skillIcon);
		DestroyGameObject(actionStatIcon);
		DestroyGameObject(markIcon);
		DestroyGameObject(attackBar);
		DestroyGameObject(hpBar);
		DestroyGameObject(arenaStatus);

		Destroy(gameObject);
	}

	/// <summary>
	/// Unity's bool conversion on Component is false for null and for destroyed objects, so
	/// unassigned or already-destroyed references are skipped.
	/// </summary>
	protected void DestroyGameObject(Component c)
	{
		if (c)
		{
			Destroy(c.gameObject);
		}
	}
	//
	// 座標
	//
	public Vector2 mapPosition
	{
		set { _mapPosition = value; }
		get { return _mapPosition; }
	}
	
	public Vector2 touchCollisionPosition
	{
		get { return _mapPosition + TouchCollisionPositionOffset; }
	}

	public float touchCollisionRadius
	{
		get { return radius + TouchCollisionRadiusOffset; }
	}

	// 演出フレームも加味した現在の座標
	public Vector2 mapBasePosition
	{
		get
		{
			var position = mapPosition;
			
			// 登場する範囲
			if (0 < enterFrame)
			{
				// With t = (enterFrame/30)², enterFrame 30 puts the character at exitPosition and
				// enterFrame 15 a quarter of the way there. Vector2.Lerp clamps t to 1, so larger
				// values stay at exitPosition.
				var t = Mathf.Pow(enterFrame / 30.0f, 2.0f);
				position = Vector2.Lerp(position, exitPosition, t);
			}
		
			// 退場する範囲
			if (0 < exitFrame) 
			{
				// Mirror of the enter curve: exitFrame 30 gives t = 0 (mapPosition) and exitFrame
				// 15 gives t = 0.25. When both counters are positive, the exit step lerps from the
				// already moved position.
				var t = Mathf.Pow((30 - exitFrame) / 30.0f, 2.0f);
				position = Vector2.Lerp(position, exitPosition, t);
			}
		
			return position;
		}
	}

	// 表示用の座標
	public Vector2 mapDispPosition
	{
		get
		{
			// Only this display position includes the shake offset; mapBasePosition and everything
			// Update places omit it.
			var position = mapBasePosition + shakeMove;
			
			return position;
		}
	}
	
	public IVector2 mapIntPosition
	{
		// Built from the raw _mapPosition, ignoring the enter/exit offsets and shake.
		get { return Map.ToIntPosition(_mapPosition); }
	}

	public Vector3 mapCharaPosition
	{
		// Adds the sprite's local offset, flipped back with FlipY. UpdateColor samples the map
		// shadow attribute at this point.
		get { return (Vector3)_mapPosition + chara.transform.localPosition.FlipY(); }
	}

	// エフェクトを表示する地面の座標
	public Vector3 mapEffectPosition
	{
		get { return (Vector3)_mapPosition + MapEffectPositionOffset; }
	}

	public Vector3 mapShadowPosition
	{
		get { return (Vector3)_mapPosition + MapShadowPositionOffset; }
	}

	public virtual bool isOnMap
	{
		// The base getter ignores _isOnMap and always returns true; the setter still stores the
		// value for overrides.
		get { return true; }
		set { _isOnMap = value; }
	}

	public bool PushAway(Chara pusher, Vector2 dirVector)
	{
		return PushAway(pusher.unit.pushAwayRatio, pusher.unit.pushAwayPower, dirVector);
	}

	/// <summary>
	/// pushAwayRatio is compared with Rnd.Range(0, 100), so it works as a percent chance. On
	/// success the old velocity is replaced, not added to. A zero dirVector normalizes to zero, so
	/// velocity becomes zero.
	/// </summary>
	public bool PushAway(int pushAwayRatio, int pushAwayPower, Vector2 dirVector)
	{
		if (Rnd.Range(0, 100) < pushAwayRatio)
		{
			velocity = dirVector.normalized * (float)pushAwayPower;
			return true;	// ノックバック成功
		}
		
		return false;	// ノックバック失敗
	}
	//
	// 更新
	//
	public void UpdateShake()
	{
		// 戻ろうとする弾性
		shakeVelocity *= go.playerParamInfo.shakeResist / ShakeRegistScaleInv;
		// The first step scales velocity by shakeResist/256, and this step pulls it back toward
		// zero offset. For example, shakeMove 10, shakeVelocity 0 and shakeSpring 64 give velocity
		// -2.5 and a new shakeMove of 7.5. The knockback velocity decays in the same call.
		shakeVelocity += -(go.playerParamInfo.shakeSpring / ShakeSpringScaleInv) * shakeMove;
		
		// 移動
		shakeMove += shakeVelocity;


		// 速度も減衰させる
		velocity *= ScaleVelocityPerUpdate;
	}
	
	public void SetShakeVelocity(Vector2 velocity)
	{
		// Scales the kick by 1/256, so a kick of (512, 0) moves the offset by 2 on the next
		// UpdateShake before damping.
		shakeVelocity = velocity / ShakeSetScaleInv;
	}
	
	public void ClearShake()
	{
		shakeMove = Vector2.zero;
		shakeVelocity = Vector2.zero;
	}

	public void UpdatePosition()
	{
		if (isVisible)
		{
			// Uses the shaken display position, unlike Update, which places the attached objects
			// at mapBasePosition.
			transform.localPosition = mapDispPosition.FlipY();
		}
		else
		{
			transform.localPosition = PositionWhenInvisible;
		}
	}

	/// <summary>
	/// Clamped so that it always indexes Unit.attrSpriteNames within 0..7.
	/// </summary>
	public int attr { get { return Mathf.Clamp(unit.attr, 0, 7); } }
	public string attrSpriteName { get { return Unit.attrSpriteNames[attr]; } }
	public string attrName { get { return go.playerParamInfo.GetAttrName(attr); } }
	public Color attrColor { get { return go.playerParamInfo.GetAttrColor(attr); } }

	/// <summary>
	/// type is clamped to 0..8 and type2 to 0..5, and both index the same Unit.typeSpriteNames and
	/// type name and colour lookups.
	/// </summary>
	public int type { get { return Mathf.Clamp(unit.type, 0, 8); } }
	public string typeSpriteName { get { return Unit.typeSpriteNames[type]; } }
	public string typeName { get { return go.playerParamInfo.GetTypeName(type); } }
	public Color typeColor { get { return go.playerParamInfo.GetTypeColor(type); } }

	public int type2 { get { return Mathf.Clamp(unit.type2, 0, 5); } }
	public string type2SpriteName { get { return Unit.typeSpriteNames[type2]; } }
	public string type2Name { get { return go.playerParamInfo.GetTypeName(type2); } }
	public Color type2Color { get { return go.playerParamInfo.GetTypeColor(type2); } }

	public string nameJP { get { return unit.nameJP + unit.name2; } }
	/// <summary>
	/// This member hides UnityEngine.Object.name, so code that reads name through a Chara reference
	/// gets the unit's name, not the GameObject's.
	/// </summary>
	public string name { get { return unit.nameJP; } }
	public string name2 { get { return unit.name2; } }

	public int initialHp { get { return unit.GetHp(level); } }
	
	public int actionCount
	{
		get { return _actionCount; }
		// Keeps the count within 0..65535, so 65535 + 1 wraps to 0.
		set { _actionCount = value & 0xffff; }
	}

	public void IncrementActionCount()
	{
		// The count is raised before the OnFinishAction hook runs, so an override sees the new
		// value.
		actionCount++;
		OnFinishAction();
	}

	protected virtual void OnFinishAction()
	{
	}

	/// <summary>
	/// Raw per-level unit values; the capitalised Atk, Def, Asp and Rsp add buffs and clamps on top
	/// of them.
	/// </summary>
	public int atk { get { return unit.GetAtk(level); } }
	public int def { get { return unit.GetDef(level); } }
	public int asp { get { return unit.GetAsp(level); } }
	public int rsp { get { return unit.GetRsp(level); } }

    

    /// <summary>
    /// Turns an Asp level into a frame count through the aspFrames table. Asp is clamped to
    /// 1..aspFrames.Length-1, so it is always a valid index.
    /// </summary>
    public virtual int GetAspFrame(int asp)
	{
		return go.playerParamInfo.GetAspFrames(asp);
	}
	
	public virtual int range
	{
		get { return unit.maxRange; }
	}
	
	public int rangeDistance
	{
		get { return RangeToDistance(range); }
	}

	private const int DistancePerRange = 64;
	private const int DistanceOffset = 32;
	public static int RangeToDistance(int range)
	{
		// Each range step is 64 units plus a 32-unit base; range 3 gives 3 × 64 + 32 = 224.
		return range * DistancePerRange + DistanceOffset;
	}

    public void AddAttackDamage(Chara target, int damage)
    {
        // attackList is created in Start, so this and the other attack-list methods below need
        // Start to have run first.
        attackList.AddAttack(target, damage);
    }

    public void ClearAttackDamage()
    {
        attackList.ClearAttack();
    }

    public HunterMission.AttackEvent CreateAttackEvent()
    {
        return attackList.CreateAttackEvent();
    }

    public void AddSkillDamage(Chara target, int damage)
    {
        attackList.AddSkill(target, damage);
    }

    public void ClearSkillDamage()
    {
        attackList.ClearSkill();
    }

    public HunterMission.SkillEvent CreateSkillDamageEvent()
    {
        return attackList.CreateSkillEvent();
    }
    public int speed { get { return unit.speed; } }

    public Skill skill
    {
        get
        {
            // 「必殺技隔離ルーム」を考慮
            if (Manager.inctance)
            {
                // Skill choice: if stageInfo exists, a replacement from its tokkou entry wins;
                // otherwise, in arena mode, the arena data's entry wins. A double-character sub
                // looks up its master unit's id and takes the pair skill id.
                var unitId = (isDoubleCharacterSub) ? (masterUnit.id) : (unit.id);
                if (Manager.inctance.stageInfo != null)
                {
                    var tokkou = Manager.inctance.stageInfo.GetTokkouInfo(unitId);
                    if (tokkou != null)
                    {
                        return (isDoubleCharacterSub) ? (go.GetSkill(tokkou.pairReplaceSkillID)) : (go.GetSkill(tokkou.replaceSkillID));
                    }
                }
                else if (Manager.inctance.isArena)
                {
                    var tokkou = go.currentArenaData.GetTokkouInfo(unitId);
                    if (tokkou != null)
                    {
                        return (isDoubleCharacterSub) ? (go.GetSkill(tokkou.pairReplaceSkillID)) : (go.GetSkill(tokkou.replaceSkillID));
                    }
                }
            }

            // With no replacement, a copied skill (copySkillId ≥ 0) takes priority over the unit's
            // own skillId.
            return go.GetSkill((copySkillId < 0) ? (unit.skillId) : (copySkillId));
        }
    }

    public Skill autoSkill
    {
        get
        {
            // Same lookup order as skill, but copySkillId is not consulted. masterUnit is read for
            // a sub character even when no Manager instance exists.
            int skillId = unit.autoSkillId;
            {
                // 「必殺技隔離ルーム」を考慮
                var unitId = (isDoubleCharacterSub) ? (masterUnit.id) : (unit.id);
                if (Manager.inctance)
                {
                    if (Manager.inctance.stageInfo != null)
                    {
                        var tokkou = Manager.inctance.stageInfo.GetTokkouInfo(unitId);
                        if (tokkou != null)
                        {
                            skillId = (isDoubleCharacterSub) ? (tokkou.pairAutoSkillID) : (tokkou.autoSkillID);
                        }
                    }
                    else if (Manager.inctance.isArena)
                    {
                        var tokkou = go.currentArenaData.GetTokkouInfo(unitId);
                        if (tokkou != null)
                        {
                            skillId = (isDoubleCharacterSub) ? (tokkou.pairAutoSkillID) : (tokkou.autoSkillID);
                        }
                    }
                }
            }
            // Any resolved id of 0 or below, including a replacement id from a tokkou entry, means
            // no auto skill and returns null.
            return (skillId <= 0) ? (null) : (go.GetSkill(skillId));
        }
    }

    public Skill coopSkill
	{
		get
		{
			// 「必殺技隔離ルーム」を考慮
            var unitId = (isDoubleCharacterSub) ? (masterUnit.id) : (unit.id);
            // Same lookup order as skill. The fallback is unit.coopSkillId with no copy check and
            // no check for ids of 0 or below.
            if (Manager.inctance)
            {
                if (Manager.inctance.stageInfo != null)
                {
                    var tokkou = Manager.inctance.stageInfo.GetTokkouInfo(unitId);
                    if (tokkou != null)
                    {
                        return (isDoubleCharacterSub) ? (go.GetSkill(tokkou.pairReplaceCoopSkillID)) : (go.GetSkill(tokkou.replaceCoopSkillID));
                    }
                }
                else if (Manager.inctance.isArena)
                {
                    var tokkou = go.currentArenaData.GetTokkouInfo(unitId);
                    if (tokkou != null)
                    {
                        return (isDoubleCharacterSub) ? (go.GetSkill(tokkou.pairReplaceCoopSkillID)) : (go.GetSkill(tokkou.replaceCoopSkillID));
                    }
                }
            }

            return go.GetSkill(unit.coopSkillId);
		}
	}
	
    public int ApplyResistPoison(int dmg)
	{
		// The damage is scaled and truncated, with a floor of 1: 10 × 0.5 gives 5, and 1 × 0.5
		// gives 0, which is raised to 1.
		return Mathf.Max(1, (int)(dmg * assistParam.resistPoison));
	}
	
	public int ApplyResistParalysis(int frame)
	{
		// resistParalyzed is in seconds: frame 120 with resist -1 gives 120 - 60 = 60, floored at
		// 0. Unlike the methods below, a negative frame is clamped and not passed through.
		return Mathf.Max(0, frame + assistParam.resistParalyzed * ParamFramePerSecond);
	}
	
	// ＠覇者への道では引数負です
	public int ApplyResistAtk(int frame)
	{
		// A negative frame comes back unchanged. Otherwise the resist value in seconds is added as
		// frames and the result floored at 0: 300 with resistAtk -2 gives 180, and with -10 gives
		// 0. The methods below follow the same rule with their own resist field.
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistAtk * ParamFramePerSecond);
	}
	
	// ＠覇者への道では引数負です
	public int ApplyResistDef(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistDef * ParamFramePerSecond);
	}
	
	// ＠覇者への道では引数負です
	public int ApplyResistAsp(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistAsp * ParamFramePerSecond);
	}

	// ＠覇者への道では引数負です
	public int ApplyResistRange(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistRange * ParamFramePerSecond);
	}

	// ＠覇者への道では引数負です
	public int ApplyResistSpeed(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistSpeed * ParamFramePerSecond);
	}

	// ＠覇者への道では引数負です
	public int ApplyResistRsp(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistRsp * ParamFramePerSecond);
	}

	// ＠覇者への道では引数負です
	public int ApplyResistHp(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistHp * ParamFramePerSecond);
	}

	// ＠覇者への道では引数負です
	public int ApplyResistMsp(int frame)
	{
		if (frame < 0)
		{
			return frame; // デバフ無効(無条件成功)
		}
		return Mathf.Max(0, frame + assistParam.resistMsp * ParamFramePerSecond);
	}

	public bool isLastStunned
	{
		get { return assistParam.isLastStunned; }
	}

	//
	// ASSIST
	//
	public bool isPoisoned
	{
		get { return assistParam.isPoisoned; }
	}
	
	public bool isParalyzed
	{
		get { return assistParam.isParalyzed; }
	}

	public bool isStunned
	{
		get { return assistParam.isStunned; }
	}
	
	public bool isDisableState
	{
		// Paralysis or stun both count as disabled, and isSkillSeal below also treats either as
		// sealed.
		get { return isParalyzed || isStunned; }
	}

	public bool isSkillSeal
	{
		get { return isDisableState || isSeal; }
	}

	public bool isSeal
	{
		get { return assistParam.isSkillSeal; }
	}

	public bool isDamageReturn
	{
		get { return assistParam.isDamageReturn; }
	}	

	public bool isNormalAttackReturn
	{
		get { return assistParam.isNormalAttackReturn; }
	}
	
	public bool isNoDamage
	{
		get { return assistParam.isNoDamage; }
	}	

	public bool _IsNoDamage
	{
		get { return isNoDamage; }
	}

	public bool isAllAttack
	{
		// True if the unit has the flag, or if the AllAttack bit is set; ApplyNormalSkillParams
		// sets that bit for range-attack effects.
		get { return unit.isAllAttack || assistParam.IsAttribute(AssistParam.Attribute.AllAttack); }
	}
	
	public bool isAllHeal
	{
		get { return unit.isAllHeal || assistParam.IsAttribute(AssistParam.Attribute.AllHeal); }
	}
	
	// 呪い…
	public int cursedCount
	{
		get { return assistParam.cursedCount; }
	}
	
	public float assistAtk
	{
		get { return assistParam.assistAtk; }
	}

	public int assistDef
	{
		get { return assistParam.assistDef; }
	}

	public int abilityDef
	{
		get { return assistParam.abilityDef; }
	}

	public int assistDefPlus
	{
		get { return assistParam.assistDefPlus; }
	}

	public float assistDefMul
	{
		get { return assistParam.assistDefMul; }
	}
	
	public int assistMSP
	{
		get { return assistParam.assistMSP; }
	}

	public float assistBoostSP
	{
		get { return assistParam.assistBoostSP; }
	}

	public float assistBoostItem
	{
		get { return assistParam.assistBoostItem; }
	}

	public bool IsAttribute(AssistParam.Attribute attribute)
	{
		return assistParam.IsAttribute(attribute);
	}

	public void ResetAssists()
	{
		assistParam.ResetAssists();
	}

    //
    // PARAM
    //
	public int InitialHp
	{
		// Clamped to 1..9999999, so this never returns 0 even when the unit's HP for the level is
		// 0.
		get { return Mathf.Clamp(Mathf.FloorToInt(initialHp), 1, 9999999); }
	}
	
	// キャラ＝アタック　同レベル
	public int Atk
	{
		get
		{
            // For a Defender in auto mode or in either arena role, the limited aura adds an
            // auto-mode buff. Every Defender also adds the aura's assistAtk and its parameter
            // boost.
            int paramBuffUp = 0, paramBuffDown = 0, paramBoost = 0;
            if (isDefender)
            {
                var defender = (Defender)this;
                if (defender.autoMode || defender.defenderType == DefenderType.ArenaDefender || this.defenderType == DefenderType.ArenaOpponent)
                {
                    LimitedAuraExecute.CommandParamUpInAutoMode(defender.limitedAuraAssists, LimitedAuraBase.Param.Atk, out paramBuffUp);
                }
                paramBuffDown = defender.limitedAuraAssistParam.assistAtk;
                paramBoost = ((Defender)this).paramBoost.Atk;
            }
            // Order: sum, then AssistParam.ApplyAtk (add assistAddAtk, multiply by assistAtk,
            // floor, clamp), then the type multiplier (floor, clamp). For example, 100 + 20 = 120;
            // × 1.5 gives 180; × 1.1 gives 198.
            return ApplyTypeBoostAtk(assistParam.ApplyAtk(atk + paramBuffUp + paramBuffDown + paramBoost));
		}
	}
	
	public bool isCritical
	{
		// Rolls again on every read, so two reads in a row can disagree. The chance is the
		// critical boost (Defender only) plus assistCritical, clamped to 0..100.
		get { return Rnd.Range(0, 100) < assistParam.ApplyCritical(GetBoostParam(ParameterBoostData.ParameterType.Critical)); }
	}
	
	public int CriticalAtk
	{
		// Multiplies the buffed Atk by the global critical factor, then floors and clamps to
		// 0..9999999.
		get { return Mathf.Clamp(Mathf.FloorToInt((float)Atk * go.Valtevik.PARAM.CRITICAL_DAMAGE), 0, 9999999); }
	}
	
	public bool isAttackAvoid
	{
		get { return false; }
	}
	
	// キャラ＝アタック　同レベル
	public int Def
	{
		get
		{
            int paramBuffUp = 0, paramBuffDown = 0, paramBoost = 0;
            if (this.isDefender)
            {
                var defender = (Defender)this;
                if (defender.autoMode || defender.defenderType == DefenderType.ArenaDefender || this.defenderType == DefenderType.ArenaOpponent)
                {
                    LimitedAuraExecute.CommandParamUpInAutoMode(defender.limitedAuraAssists, LimitedAuraBase.Param.Def, out paramBuffUp);
                }
                paramBuffDown = defender.limitedAuraAssistParam.assistDef;
                paramBoost = ((Defender)this).paramBoost.Def;
            }
			// abilityDef is scaled by typeBoostDef before being added, and the total is multiplied
			// by assistDefMul, truncated and floored at 0. For example, def 50, abilityDef 20 ×
			// 1.5 = 30 and assistDef 10 give 90; × 0.8 gives 72.
			int def = (int)((this.def + paramBuffUp + paramBuffDown + paramBoost + ApplyTypeBoostDef(abilityDef) + assistParam.assistDef) * assistParam.assistDefMul);
			return Mathf.Max(0, def);
		}
	}
	
	// キャラ＝アタック　同レベル
	public int Asp
	{
		get {
            int paramBuffUp = 0, paramBuffDown = 0, paramBoost = 0;
            if (isDefender)
            {
                var defender = (Defender)this;
                if (defender.autoMode || defender.defenderType == DefenderType.ArenaDefender || this.defenderType == DefenderType.ArenaOpponent)
                {
                    LimitedAuraExecute.CommandParamUpInAutoMode(defender.limitedAuraAssists, LimitedAuraBase.Param.Asp, out paramBuffUp);
                }
                paramBuffDown = defender.limitedAuraAssistParam.assistAsp;
                paramBoost = ((Defender)this).paramBoost.Asp;
            }
            // Clamped to 1..aspFrames.Length-1 twice, after the assist and again after the type
            // offset, so GetAspFrame always receives an index inside the table.
            return ApplyTypeBoostAsp(assistParam.ApplyAsp(asp + paramBuffUp + paramBuffDown + paramBoost));
        }
	}
	
	// キャラ＝アタック　同レベル
	public int Rsp
	{
		get
		{
            int paramBuffUp = 0, paramBuffDown = 0, paramBoost = 0;
            if (isDefender)
            {
                var defender = (Defender)this;
                if (defender.autoMode || defender.defenderType == DefenderType.ArenaDefender || this.defenderType == DefenderType.ArenaOpponent)
                {
                    LimitedAuraExecute.CommandParamUpInAutoMode(defender.limitedAuraAssists, LimitedAuraBase.Param.Rsp, out paramBuffUp);
                }
                paramBuffDown = defender.limitedAuraAssistParam.assistRsp;
                paramBoost = ((Defender)this).paramBoost.Rsp;
            }
            return ApplyTypeBoostRsp(assistParam.ApplyRsp(rsp + paramBuffUp + paramBuffDown + paramBoost));
        }
	}
	
	// キャラ＝アタック　同レベル
	public int Range
	{
		get
		{
            int paramBuffUp = 0, paramBuffDown = 0, paramBoost = 0;
            if (isDefender)
            {
                var defender = (Defender)this;
                if (defender.autoMode || defender.defenderType == DefenderType.ArenaDefender || this.defenderType == DefenderType.ArenaOpponent)
                {
                    LimitedAuraExecute.CommandParamUpInAutoMode(defender.limitedAuraAssists, LimitedAuraBase.Param.Range, out paramBuffUp);
                }
                paramBuffDown = defender.limitedAuraAssistParam.assistRange;
                paramBoost = ((Defender)this).paramBoost.Rng;
            }

            // Starts from the virtual range and is clamped to 1..9 twice; range 9 plus a buff of 2
            // still gives 9.
            return ApplyTypeBoostRange(assistParam.ApplyRange(range + paramBuffUp + paramBuffDown + paramBoost));
		}
	}
	
	// キャラ＝アタック　同レベル
	public int RangeDistance
	{
		get { return RangeToDistance(Range); }
	}

	// キャラ＝アタック　同レベル
	public int SqrRangeDistance
	{
		// Squared distance for comparison against squared vector lengths; range 3 gives 224² =
		// 50176.
		get { int x = RangeDistance; return x * x; }
	}
	
	public int ExplosionRangeDistance
	{
		get { return RangeToDistance(unit.isExplosionArea); }
	}

	public float ExplosionRangeRate
	{
		// The unit stores the explosion rate as a percent; 50 becomes 0.5.
		get { return unit.isExplosionRate / 100f; }
	}
	
	// キャラ＝アタック　同レベル
	public int Speed
	{
		get
		{
            int paramBuffUp = 0, paramBuffDown = 0, paramBoost = 0;
            if (isDefender)
            {
                var defender = (Defender)this;
                if (defender.autoMode || defender.defenderType == DefenderType.ArenaDefender || this.defenderType == DefenderType.ArenaOpponent)
                {
                    LimitedAuraExecute.CommandParamUpInAutoMode(defender.limitedAuraAssists, LimitedAuraBase.Param.Speed, out paramBuffUp);
                }
                paramBuffDown = defender.limitedAuraAssistParam.assistSpeed;
                paramBoost = ((Defender)this).paramBoost.Spd;
            }
            // assistSpeed is added directly, without AssistParam.ApplyMoveSpeed. The only clamp is
            // ApplyTypeBoostMove's 1..9.
            var spd = ApplyTypeBoostMove(speed + paramBuffUp + assistParam.assistSpeed + paramBuffDown + paramBoost);
            
            return spd;
		}
	}
	
	public int Heal
	{
		// Truncates maxHp × typeBoostHeal, so it returns 0 until InitBoost has set typeBoostHeal.
		get { return (int)(maxHp * typeBoostHeal); }
	}

	/// <summary>
	/// One entry per ParamType member, in enum order, read by GetParamColor through the enum's
	/// integer value.
	/// </summary>
	public static Color[] paramTypeColors = new Color[]
	{
		new Utility.Hsv(0.0f, 0.5f, 1).ToColor(), //Hp
		new Utility.Hsv(0.0f, 0.9f, 0.8f).ToColor(), // Atk
		new Utility.Hsv(0.7f, 0.7f, 1).ToColor(), //Def
		new Utility.Hsv(0.5f, 0.7f, 1).ToColor(), //Asp
		new Utility.Hsv(0.9f, 0.7f, 1).ToColor(), //Rsp
		new Utility.Hsv(0.7f, 0.8f, 1).ToColor(), //Range
		new Utility.Hsv(0.4f, 0.7f, 1).ToColor(), //Speed
		new Utility.Hsv(0.1f, 0.7f, 1).ToColor(), //Sp
		new Utility.Hsv(0.9f, 0.7f, 1).ToColor(), //RareDropUp
		new Utility.Hsv(0.2f, 0.7f, 1).ToColor(), //RingUp
		new Utility.Hsv(0.0f, 0.5f, 1).ToColor(), //Hate
	};

	public static Color GetParamColor(ParamType paramType)
	{
		return paramTypeColors[(int)paramType];
	}

	//
	// ダイレクト設定値
	//
	private int _directImageId = -1;
	
	public int directImageId
	{
		get { return _directImageId; }
		set
		{
			_directImageId = value;
			// The material, chip size (1x1 when the image has no info) and animation all come from
			// the new image id.
			charaMaterial = go.GetDeformMaterial(_directImageId);
			
			// チップサイズはCharaInfoから取得する
			if (go.deformCharaInfos.ContainsKey(_directImageId))
			{
				var info = go.deformCharaInfos[_directImageId];
				chipSize = info.chipSize;
			}
			else
			{
				chipSize = new IVector2(1, 1);
			}
			charaAnim2 = go.GetDeformCharaAnim2(_directImageId);
			// Clearing the action means nothing is drawn for the new image until SetAction picks
			// an action from the new animation.
			actionName = string.Empty;
			action2 = null;
		}
	}
	
	// get
	public virtual int seqId { get { return 0; } }
	public virtual int eventId { get { return 0; } }
	
	public bool IsExistGroupId(int id) { return unit.IsExistGroup(id); }

	//
	// ダブル・キャラクター
	// 1体の画像から分割してダブルキャラクターを生成する
	//

	// どちらか
	public bool isDoubleCharacter
	{
		get { return isDoubleCharacterMain || isDoubleCharacterSub; }
	}

	// メインのキャラクター
	public bool isDoubleCharacterMain
	{
		get { return unit.IsDoubleCharacterMain; }
	}

	// サブのキャラクター
	public bool isDoubleCharacterSub
	{
		get
		{
			return _isDoubleCharacterSub;
		}
		set
		{
			_isDoubleCharacterSub = value;
		}
	}
	
	//
	// グループ・キャラクター
	// 複数キャラクテーブルを所有し、タイプによりパラメータを切り替える
	//

	public void SetCharaType(bool isSub, int charaType)
	{
		// isSub must be set first, because the charaType setter resolves unit through the table
		// that isDoubleCharacterSub selects; the reverse order would load the wrong table's image
		// and boosts.
		isDoubleCharacterSub = isSub;
		this.charaType = charaType;
	}
	
	public void ClearExplosion()
	{
		explosionList.Clear();
		deleteExplosionList.Clear();
	}
	
	// ユニットの属性取得
	public int charaType
	{
		get
		{
			// Falls back to key 0 when the stored key is not in the table in use, so unit resolves
			// the key-0 entry in that case.
			if (isDoubleCharacterSub)
			{
				if (go.pairUnits.ContainsKey(_charaType))
				{
					return _charaType;
				}
			}
			else
			{
				if (go.units.ContainsKey(_charaType))
				{
                    return _charaType;
                }
            }
			return 0;
		}
		set
		{
			// Clears both unit caches before reading unit again, so the new image and the type
			// boosts come from the new entry.
			_charaType = value;
			_unit = null;
			_masterUnit = null;
			
			// グループからキャラを切り替えたのでグラフィックを再設定
			directImageId = unit.imageId;
			
			// タイプボーナス（アタック値倍率など）適用
			InitBoost();
		}
	}

	public int returnDamage
	{
		get { return __returnDamage; }
		set
		{
			__returnDamage = value; 
		}
	}
	
	// 戻り値があるかどうかの判別が苦しかったので値で別途判別
	public bool hasReturnDamage
	{
		get { return _hasReturnDamage; }
		set { _hasReturnDamage = value; }
	}

    public int level
	{
		get { return _level; }
		set { _level = value; }
	}

	// マスターキャラクター
	public Unit masterUnit
	{
		get
		{
			// For a sub character this is looked up by pair id from the sub unit's id; otherwise
			// it is the unit itself. It stays cached until charaType is set again.
			if (_masterUnit == null)
			{
				if (isDoubleCharacterSub)
				{
					_masterUnit = go.GetUnitFromPairId(unit.id);
				}
				else
				{
					_masterUnit = unit;
				}
			}
			return _masterUnit;
		}
	}

	public Unit unit
	{
		get
		{
			if (_unit == null)
			{
				// Lazily cached; changing isDoubleCharacterSub alone keeps the old entry until the
				// charaType setter clears it.
				if (isDoubleCharacterSub)
				{
					_unit = go.pairUnits[charaType];
				}
				else
				{
					_unit = go.units[charaType];
				}
			}
			
			return _unit;
		}
	}
	
	//
	// 経過フレーム
	//
	public int elapsedFrame
	{
		// Floored at 0, so frame values below the random start still give 0.
		get { return Mathf.Max(0, frame - _startFrame); }
	}

	//
	// 方向
	//
	public Dir16 dir
	{
		get { return _dir; }
		set
		{
			// Treating 65536 as a full turn, as the masks do, adding 8192 and keeping the top two
			// bits gives quadrants centred on the four axes. For example, any dir in -8192..8191
			// gives 0, and 16384 gives 16384, so dirFlip equals the quadrant's axis.
			_dir = value;
			// 向きを4象限に分ける
			var dirFlip = (((int)_dir + (ushort.MaxValue+1) / 8) & (3<<14));
			// Uses the current public dispDir, so writing dispDir directly changes the outcome of
			// the next dir assignment.
			var dispDirFlip = (((int)dispDir + (ushort.MaxValue+1) / 8) & (3<<14));

			if (dirFlip == dispDirFlip)
			{
				// 同じ象限のまま

				int dirForwardDelta = unchecked(dirFlip - (int)_dir) & 0xffff;

				// Folds the distance from the axis to at most half a turn. For example, dir 1000
				// gives (0 - 1000) & 0xffff = 64536, which folds to 1000.
				if ((ushort.MaxValue+1) / 2 <= dirForwardDelta)
				{
					dirForwardDelta = (ushort.MaxValue+1) - dirForwardDelta;
				}

				// Within 2048 (1/32 turn) of the axis, dispDir is left alone even if it points
				// elsewhere in the quadrant. For example, dispDir 5000 and dir 1000 keep 5000,
				// while dir 3000 sets dispDir to 3000.
				if (dirForwardDelta < (ushort.MaxValue+1) / 32)
				{
					// 表示向きは変えない
				}
				else
				{
					dispDir = _dir;
				}
			}
			else
			{
				// 象限が変わった
				dispDir = _dir;
			}
		}
	}
	
	//
	// ＨＰ
	//
	public int maxHp
	{
		// Stored base plus the HP boost, then (base + assistAddHp) × assistHP, then × typeBoostHp,
		// truncated. For example, (1000 + 100) × 1.2 = 1320. The setter stores the raw base, so a
		// value read back after setting can differ from the one written.
		get { return ApplyTypeBoostHp(assistParam.ApplyHp(_maxHp.Value + GetBoostParam(ParameterBoostData.ParameterType.HP))); }
		set
		{
			if (_maxHp == null)
			{
				_maxHp = new EntangledInt(value);
			}
			// The EntangledInt is created on the first assignment and then given the value again.
			_maxHp.Value = value;
		}
	}
	
	public int hp
	{
		get { return _hp.Value; }
		set
		{
			if (_hp == null)
			{
				_hp = new EntangledInt(value);
			}
			_hp.Value = value;
		}
	}
	
	public float HpRatio
	{
		// Float division, so a maxHp of 0 gives Infinity or NaN instead of throwing.
		get { return (float)hp / (float)maxHp; }
	}
	
	public bool isAlive
	{
		get { return (hp > 0); }
	}
	
	public int dyingHp
	{
		// Integer percent of maxHp: 1000 at a rate of 20 gives 200. isDying is also true at 0 or
		// below.
		get { return maxHp * go.playerParamInfo.resurrectRateDead / 100; }
	}
	
	public int dyingRecoverHp
	{
		// Same base rate as dyingHp, plus assistResurrectRate, clamped to 0..100 percent.
		get { return maxHp * assistParam.ApplyResurrectRateDying(go.playerParamInfo.resurrectRateDead) / 100; }
	}
	
	public bool isDying
	{
		get { return hp <= dyingHp; }
	}

	public int recoverHp
	{
		get { return GetRecoveryHp(go.playerParamInfo.resurrectRateAlive); }
	}

	public int recoverHpWithoutMap
	{
		get { return GetRecoveryHp(0); }
	}
	
	private int GetRecoveryHp(int rate)
	{
		// Rate plus assistResurrectRate, clamped to 0..100, then an integer percent of maxHp;
		// recoverHpWithoutMap uses a base rate of 0.
		return maxHp * assistParam.ApplyResurrectRateAlive(rate) / 100;
	}
	
	// 
	// 活性
	//
	public void AddHp(int addHp, bool withoutEffect = false)
	{
        //　演出発動判定
        if ((addHp > 0) && (withoutEffect == false))
        {
            // The feedback runs only for positive amounts without withoutEffect: a Defender with a
            // deck icon flashes its gauge, and an Attacker plays the recover sound.
            if (this.isAttacker == false)
            {
                var deffender = this as Defender;
                if((deffender != null) && (deffender.deckIcon != null))
                {
                    deffender.deckIcon.gaugeEffect = true;
                }
            }
            else
            {
                go.PlaySe1Shot("recover");
            }
        }

        //死んでいる状態ではＨＰゲージは動かない
		if (hp > 0)
		{
			// Negative amounts are damage; hp 50 with -80 clamps to 0. A character at 0 or below
			// is not changed.
			hp = Mathf.Clamp(hp + addHp, 0, maxHp);
		}
	}

	public void ReviveHp(int addHp, bool withoutEffect = false)
	{
		//　演出発動判定
		if ((addHp > 0) && (withoutEffect == false))
		{
			if (this.isAttacker == false)
			{
				var deffender = this as Defender;
				if ((deffender != null) && (deffender.deckIcon != null))
				{
					deffender.deckIcon.gaugeEffect = true;
				}
			}
			else
			{
				go.PlaySe1Shot("recover");
			}
		}


		// ダウン状態の時だけ回復する
		if (hp <= 0)
		{
			// Only a downed character changes: hp -5 with +100 gives 95. The feedback above runs
			// even when hp is positive and nothing changes.
			hp = Mathf.Clamp(hp + addHp, 0, maxHp);
		}
	}

	public void AddMaxHp(int addMaxHp)
	{
		//死んでいる状態ではＨＰ最大値は動かない
		if (hp > 0)
		{
			// Reads the boosted maxHp, adds to it and stores the result as the new raw base,
			// clamped to 0..9999; only while alive.
			maxHp = Mathf.Clamp(maxHp + addMaxHp, 0, 9999);
		}
    }

    //
    // ＵＩ
    //
    public bool IsInitHpBar
	{
		get { return isInitHpBar; }
	}

	public bool isDestroyObject
	{
		get { return _isDestroyObject; }
		set { _isDestroyObject = value; }
	}
	
	// 
	// 彩色値
	//
	public void UpdateColor(Map map)
	{
		// 登場演出
		appearAmount *= ScaleVelocityPerUpdate;
		
		// ダメージ演出
		damageAmount *= 0.95f;
		var damageRate = damageAmount;
		if (isDefender && isDying)
		{
			// 瀕死中は点滅させる
			if (damageAmount < 0.1f)
			{
				// A dying defender blinks: once the decaying amount drops below 0.1, it is pushed
				// up by 1, so the fractional part keeps cycling.
				damageAmount += 1.0f;
			}
			// Triangle wave on the fractional part: 0.25 gives 0.5, 0.5 gives 1.0, and 0.75 gives
			// 1.5, which folds to 0.5.
			damageRate = (damageAmount % 1.0f) * 2.0f;
			damageRate = (damageRate < 1.0f) ? (damageRate) : (2.0f - damageRate);
		}

		// 基本色
		var mapColor = map.GetAttrBilinear(mapCharaPosition, Map.Attr.Shadow);
		// Half of the sampled map shadow attribute darkens from white toward black; Color.Lerp
		// clamps t, so an attribute of 1 gives mid grey. Red is then blended in by damageRate.
		var c = mapColor * 0.5f;

		var color = Color.Lerp(Color.white, Color.black, c);
		var color2 = Color.Lerp(color, new Color(1,0,0), damageRate);

		//
		// ドラッグ中は半透明
		//
		if (isDragMoving)
		{
			// Dragging replaces the shaded and damage colour with fixed half grey, which the
			// appear alpha still scales.
			color2 = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}
		//
		// 上書き
		//
		color2.a *= (1.0f - appearAmount);
		charaColor = color2;
		
		shearShadowHeight = map.shearShadowHeight;
		shearShadowSlide = map.shearShadowSlide;
		shearShadowAlpha = map.shearShadowAlpha;
		shearShadowHeadAlpha = map.shearShadowHeadAlpha;
		
		// 表示は暗めに
		if (isNoDamage)
		{
			// Applied after the shadow values are copied from the map, so the 0.75 dimming also
			// reaches the shear shadow alpha.
			charaColor.a *= 0.75f;
			shearShadowAlpha *= 0.75f;
		}
	}

//
// STUN
//
	// 最大スタンゲージ値
	public int maxStunHp
	{
		// The StunHP boost adds only for Defender instances, since GetBoostParam returns 0
		// otherwise.
		get { return unit.stunHp + assistParam.assistStunHP + GetBoostParam(ParameterBoostData.ParameterType.StunHP); }
	}
	
	
	// スタン攻撃力
	public int stunAtk
	{
		// Unit stun attack plus the assist bonus and the Defender boost, then the additive type
		// offset, with no clamp.
		get { return ApplyTypeBoostStun(unit.stunAtk + assistParam.assistStunAtk + GetBoostParam(ParameterBoostData.ParameterType.StunPower)); }

	}

	public int assistStunFrame
	{
		get { return assistParam.assistStunFrame; }
	}

//
// Phase
//
	public Phase phase { get; private set; }

	public void ChangePhase(Phase phase)
	{
		this.phase = phase;
		// phaseFrame restarts on every ChangePhase, and entering Attack also clears the
		// accumulated attack list.
		phaseFrame = 0;

		if (IsStartAttack())
		{
			attackList.ClearAttack();
		}
	}

	// フェーズを変更した時に、やらなくていい処理を回避する為…
	public void ConnectPhase(Chara.Phase phase)
	{
		// Leaves phaseFrame and the attack list untouched.
		this.phase = phase;
	}


	public bool IsStartAttack()
	{
		return phase == Phase.Attack;
	}

	public bool IsAttacking()
	{
		// Attack, Attack2 and Swing all count, while IsStartAttack matches only Attack.
		return phase == Phase.Attack || phase == Phase.Attack2 || phase == Phase.Swing;
	}

    public int AttackFrame
	{
		// Ratio × frames for the current Asp. For example, with 60 frames, setting AttackFrame to
		// 30 stores 0.5, and if Asp later maps to 40 frames, it reads back as 20.
		get { return (int)(attackFrameRatio * GetAspFrame(Asp)); }
		set
		{
			attackFrameRatio = value / (float)GetAspFrame(Asp);
		}
	}

	public void AddAttackFrame(int frame)
    {
		// Adds the step as a fraction of the current interval; at 60 frames each +1 adds 1/60, and
		// IsAttackFrame becomes true at a ratio of 1.
		attackFrameRatio += (float)frame/ (float)GetAspFrame(Asp);
	}

    public bool IsAttackFrame
	{
		get { return AttackFrameRatio >= 1f;}
	}

	public float AttackFrameRatio
	{
		get { return attackFrameRatio; }
		set { attackFrameRatio = value; }
	}

//
// DefenderType
//
	public DefenderType defenderType;

	public bool IsBattleType()
	{
		return defenderType == DefenderType.Battle;
	}

	public bool IsDefenderType()
	{
		return defenderType == DefenderType.ArenaDefender;
	}

	public bool IsOpponentType()
	{
		return defenderType == DefenderType.ArenaOpponent;
	}

	public enum DefenderType
	{
		Battle,
		ArenaDefender,
		ArenaOpponent,
	}

//
// 
//
	public bool aroundRight;
	public int	aroundDelay;

	public enum TacticsType
	{
		None,
		Charge,
		Guard,
	}
	public TacticsType tacticsType;
	public int tacticsFrames;

	//
	// GlobalObject
	//
	protected GlobalObject go
	{
		get
		{
			// Resolved lazily because the property can be read before Start assigns _go.
			if (_go == null)
			{
				_go = GlobalObject.instance;
			}

			return _go;
		}
	}

	//
	// Unity Function
	//
	protected virtual void Start()
	{
		// Start order matters: frames, origin and marker first, then attackList, then the assist
		// array defaults.
		_go = GlobalObject.instance;
		
		_startFrame = Rnd.Range(0, 65536);
		frame = _startFrame;

		// Recorded once; the special-scaling path in LateUpdateCharaAnim2 offsets the sprite from
		// this origin every frame.
		charaOrigin = chara.transform.localPosition;

		if (lockOnMarker == null && Manager.inctance)
		{
			// Creates a marker from the manager's prefab under the parent of the manager's marker
			// only when none is assigned and a Manager instance exists.
			lockOnMarker = Manager.inctance.lockOnMarkerPrefab.Instantiate<LockOnMarker>(Manager.inctance.lockOnMarker.transform.parent);
		}

        // Replaced on every Start, so attack data recorded earlier is dropped.
        attackList = new AttackList(this);

        if (assistParam == null)
		{
			assistParam = new AssistParam();
		}
		// Arrays that are null or empty get nine entries, the size ApplyTypeBoostDamageCut indexes
		// after clamping the type to 0..8.
		if (assistParam.assistLimitAtk == null || assistParam.assistLimitAtk.Length <= 0)
		{
			assistParam.assistLimitAtk = new float[]
			{
				1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f,
			};
		}
		if (assistParam.assistLimitDef == null || assistParam.assistLimitDef.Length <= 0)
		{
			assistParam.assistLimitDef = new int[9];
		}

		foreach (var l in subLayers)
		{
			if (l.sprite != null)
			{
				// Set on every sub-layer sprite before LateUpdateAction2SubLayers writes their
				// uvRect.
				l.sprite.isUseLocalUV = true;
			}
		}
	}
	
	protected virtual void Update()
	{
		// Shifts the attached objects for multi-chip images: 2x2 chips give (0.5, 0.75) × 64 =
		// (32, 48), and 1x1 gives zero.
		var spriteSize = new Vector3((chipSize.x - 1), (chipSize.y - 1) * 1.5f, 0) * 0.5f * 64f;
		Vector3 localPosition = (!isVisible) ? (PositionWhenInvisible) :
		                        ((Vector3)mapBasePosition.FlipY() + spriteSize);

		//DestroyObjectの後、しばらくキャラが表示されている時間の演出
		if (isDestroyObject)
		{
			// Lowers every attached object by 15 while a destroyed character stays on screen.
			localPosition.y -= 15f;
		}

		//
		// マーカー
		//
		foreach (var marker in markers)
		{
			marker.transform.localPosition = localPosition;
		}

		//
		// HP
		//
		if (hpBar)
		{
			if (isInitHpBar == false)
			{
				// Initialisation happens once, on the first Update with an hpBar; attackBar is
				// initialised only in that branch, so without an hpBar it is never initialised.
				isInitHpBar = true;
				hpBar.Init();

				if (attackBar)
				{
					attackBar.Init();
				}
			}
			
			if (isDispHpBar && (maxHp > 0))
			{
				hpBar.hpBarTexture.enabled = true;
				hpBar.hpBarTexture.color = hpBarColor;
				hpBar.transform.localPosition = localPosition;
				// hp is clamped before dividing, so 250 of 1000 gives 0.25 and negative hp shows
				// as 0.
				hpBar.SetProgress((float)(Mathf.Clamp(hp, 0, maxHp)) / maxHp);
			}
			else
			{
				hpBar.hpBarTexture.enabled = false;
			}
		}

		if (attackBar)
		{
			if (isDispHpBar)
			{
				attackBar.transform.localPosition = localPosition;
				attackBar.SetProgress(attackFreeze);
			}

			// The attack bar moves and updates only while isDispHpBar is set, and is hidden
			// otherwise.
			attackBar.hpBarTexture.enabled = isDispHpBar;
		}
		
		if (markIcon)
		{
			markIcon.transform.localPosition = localPosition;
			markIcon.sprite.enabled = isDispHpBar;
		}
		
		if (actionStatIcon)
		{
			actionStatIcon.transform.localPosition = localPosition;
		}

		if (skillIcon)
		{
			skillIcon.transform.localPosition = localPosition;
		}

		//
		// エフェクト
		//
		if (charaShadow)
		{
			charaShadow.transform.localPosition = localPosition;
		}

		if (auraEffect)
		{
			auraEffect.transform.localPosition = new Vector3(localPosition.x, localPosition.y, auraEffect.transform.localPosition.z);
		}
		
		if (chargeEffect)
		{
			chargeEffect.transform.localPosition = new Vector3(localPosition.x, localPosition.y, chargeEffect.transform.localPosition.z);
			// エフェクトを使いまわす用の設定
			if (chargeEffect.isAutoRemove == false && chargeEffect.lifeFrame < chargeEffect.frame)
			{
				// A charge effect that is not auto-removed restarts at frame 0 after passing its
				// lifeFrame, so the same object loops.
				chargeEffect.frame = 0;
			}
		}
		
		if (curseEffect)
		{
			curseEffect.transform.localPosition = new Vector3(localPosition.x, localPosition.y, curseEffect.transform.localPosition.z);
		}
		
		if (sealEffect)
		{
			sealEffect.transform.localPosition = new Vector3(localPosition.x, localPosition.y, sealEffect.transform.localPosition.z);
		}

		if (skillEffectRestTime)
		{
			skillEffectRestTime.transform.localPosition = localPosition;
		}
		
		if (arenaStatus)
		{
			arenaStatus.transform.localPosition = localPosition;
		}
		
		if (gionFrames > 0)
		{
			// Counts down once per Update; when it reaches 0, gionCount resets.
			if ((--gionFrames) <= 0)
			{
				gionCount = 0;
			}
		}
	}

	protected virtual void FixedUpdate()
	{
	}
	
	protected virtual void LateUpdate()
	{
		LateUpdateCharaAnim2();
	}
	
	
	public void LateUpdateCharaAnim2()
	{
		// アニメやマテリアルが無い場合は表示しない
		if (charaAnim2 == null || charaMaterial == null)
		{
			// With no animation or material, both the character and the shadow lose their material
			// and nothing else is updated this frame.
			chara.material = null;
			
			if (charaShadow)
			{
				charaShadow.flipShadow.material = null;
			}
			return;
		}
		
		IVector2 unitSize;
		// Chip size in texture pixels before deformImageScale; used as the sprite scale in the
		// special-scaling branch.
		unitSize.x = UnitSizeScale * chipSize.x;
		unitSize.y = UnitSizeScale * chipSize.y;

		var textureHeight = 0;
		chara.material = charaMaterial;
		if (charaShadow)
		{
			charaShadow.flipShadow.material = charaMaterial;
		}

		if (isSpecialScaled == true)
		{
			chara.transform.localScale = new Vector3(unitSize.x, unitSize.y, 1f);
			// The offset from charaOrigin is divided by the root's own scale, so it stays fixed in
			// the parent's units.
			chara.transform.localPosition = charaOrigin + new Vector3((chipSize.x - 1) / transform.localScale.x, (chipSize.y - 1) / transform.localScale.y, 0) * 0.5f * 64f;
		}

		// Recomputed every frame from the current material, so swapping images needs no other
		// refresh.
		textureInvWidth = 1.0f / charaMaterial.mainTexture.width;
		textureInvHeight = 1.0f / charaMaterial.mainTexture.height;
		textureHeight = charaMaterial.mainTexture.height;
		// Scaled and truncated to whole pixels after localScale is set, so only the UV rectangle
		// uses the scaled size.
		unitSize.x = (int)(unitSize.x * ImageScale.deformImageScale);
		unitSize.y = (int)(unitSize.y * ImageScale.deformImageScale);

		// CharaAnim2
		LateUpadteAction2(unitSize, textureHeight);
	}
	
	private void LateUpadteAction2(IVector2 unitSize, int textureHeight)
	{
		// With no action, last frame's UVs and transforms stay as they were.
		if (action2 == null)
		{
			return;
		}
		
		var offset = new Vector2(0, 0);
		
		// layer0
		var layer = action2.GetLayerByOrder(0).GetLeaf(action2.wrap, actionFrame);

		// layer.c is scaled by the scaled unit size. The v coordinate is flipped because UVs start
		// at the bottom: with a texture 1024 high, a unit 192 high and c.y = 1, v = (1024 - 192 -
		// 192) / 1024 = 0.625.
		var x = layer.c.x * unitSize.x;
		var y = layer.c.y * unitSize.y;
		chara.uvRect = new Rect(
			offset.x + x * textureInvWidth,
			offset.y + (textureHeight - unitSize.y - y) * textureInvHeight,
			unitSize.x * textureInvWidth,
			unitSize.y * textureInvHeight);
		// Final tint: UpdateColor result × layer colour × external scale.
		chara.color = charaColor * layer.color * masterColorScale;
		
		//
		//　サブレイヤー更新
		//
		if (this.GetOptionSettingSubLayerEnabled() == true)
		{
			LateUpdateAction2SubLayers();
		}
		
		//
		//　シャドウー更新
		//
		if (charaShadow)
		{
			//
			// メイン
			//
			var shadow = charaShadow.flipShadow;
			shadow.uvRect = chara.uvRect;
			shadow.transform.localScale = chara.transform.localScale;
			shadow.transform.localPosition = chara.transform.localPosition;

			var alpha = shearShadowAlpha;
			if (isDragMoving)
				alpha *= 0.5f;	// ドラッグ中は半透明
			// Black with the map's shear alpha, halved while dragging, times the layer colour.
			shadow.color = new Color(0f,0f,0f,alpha) * layer.color;
			shadow.headAlpha = shearShadowHeadAlpha;
			
			
			//　１が本人の高さ
			//　０．５が本人の高さの半分の高さ
			var shadowScaleY = shearShadowHeight;
			
			//　０にならないように特別な制御
			if (Mathf.Abs(shadowScaleY) < 0.001f) 
			{
				// Any height within ±0.001 becomes +0.001, so a zero y scale never collapses the
				// shadow root.
				shadowScaleY = 0.001f;
			}
			
			var shadowRoot = charaShadow.flipShadowRoot;
			// The root is lifted by -20 + height × 54 to stay under the feet: a height of 0.5
			// gives 7.
			shadowRoot.localScale = new Vector3(1, shadowScaleY, 1);
			//　キャラの足元に合わせる
			shadowRoot.localPosition = new Vector3(0, - 20f + shadowScaleY * 54f, 0); 
			
			// Shear direction follows the facing after the flip, and the bottom shears opposite at
			// 1/3.7 of the top.
			var slide = ((layer.s.x * actionFlip) < 0) ? (-1.0f) : (1.0f);
			shadow.shearTop    = slide * shearShadowSlide;
			shadow.shearBottom = -slide * shearShadowSlide / 3.7f;
		}
			
		//
		// アニメ部分
		//
		if (charaAnimTransform)
		{
			// x translation, rotation and x scale are mirrored by actionFlip, and y is negated.
			// The shadow's animation transform below gets identical values.
			charaAnimTransform.localPosition = new Vector3(layer.t.x * actionFlip, -layer.t.y, 0f) * ImageScale.deformImageScale;
			charaAnimTransform.localEulerAngles = new Vector3(0, 0, layer.r * actionFlip);
			charaAnimTransform.localScale = new Vector3(layer.s.x * actionFlip, layer.s.y, 1f);
		}
			
		// 影のアニメ部分
		if (charaShadow)
		{
			var shadowAnimTransform = charaShadow.flipShadowAnimTransform;
			shadowAnimTransform.localPosition = new Vector3(layer.t.x * actionFlip, -layer.t.y, 0f) * ImageScale.deformImageScale;
			shadowAnimTransform.localEulerAngles = new Vector3(0, 0, layer.r * actionFlip);
			shadowAnimTransform.localScale = new Vector3(layer.s.x * actionFlip, layer.s.y, 1f);
		}
	}

	//
	// Sub Layer
	//
	private void LateUpdateAction2SubLayers()
	{
		for (int i = 0; i < SubLayerIndexList.Length; ++i)
		{
			var index = SubLayerIndexList[i];
			var layer = action2.GetLayerByOrder(index);
			// The action layer is looked up before the index check, and orders without a matching
			// subLayers entry are skipped.
			if (subLayers.IsValidIndex(i) == false)
			{
				continue;
			}
			
			var subLayer = subLayers[i];
			if (layer == null)
			{
				// 非表示
				subLayer.sprite.enabled = false;
				// An order with no layer in this action hides that sub-layer and moves on to the
				// next one.
				continue;
			}
			
			//
			// サブ画像
			//
			subLayer.sprite.enabled = true;
			var info = go.GetEffectCharaInfo(layer.textureId);
			var subScale = new Vector3(info.chipSize.x, info.chipSize.y, 1f);
			subLayer.sprite.transform.localScale = subScale;
			subLayer.sprite.spriteName = go.effectTextureNames[layer.textureId];
			// The atlas follows the effect's blend type; other blend types keep the previous
			// atlas.
			switch (info.blendType)
			{
				case EffectInfo.BlendType.Blend:
					subLayer.sprite.atlas = go.atlasBlend;
					break;
				case EffectInfo.BlendType.Add:
					subLayer.sprite.atlas = go.atlasAdditive;
					break;
				case EffectInfo.BlendType.Sub:
					subLayer.sprite.atlas = go.atlasSubtraction;
					break;
			}
			
			UIAtlas.Sprite atlasSprite = subLayer.sprite.GetAtlasSprite();
			// A missing atlas sprite returns from the whole method, leaving the later sub-layers
			// as they were last frame.
			if (atlasSprite == null) { return; }
			subLayer.textureWidth    = atlasSprite.outer.width;
			subLayer.textureHeight   = atlasSprite.outer.height;
			
			subLayer.textureInvWidth = 1.0f/subLayer.textureWidth;
			subLayer.textureInvHeight= 1.0f/subLayer.textureHeight;
				
			var leaf = layer.GetLeaf(action2.wrap, actionFrame);
			// Cells are measured in the effect's chip size, not the character's unit size, with
			// the same bottom-up v flip as the main sprite.
			var x = leaf.c.x * (float)subScale.x;
			var y = leaf.c.y * (float)subScale.y;
			var uvRect = new Rect(x *subLayer.textureInvWidth,
			                      (subLayer.textureHeight-subScale.y-y) *subLayer.textureInvHeight,
			                       subScale.x *subLayer.textureInvWidth,
			                       subScale.y *subLayer.textureInvHeight);
			if (subLayer.sprite != null)
				subLayer.sprite.uvRect = uvRect;
			
			if (subLayer.transform)
			{
				// The z of -index stacks the four sub-layers by their order in SubLayerIndexList.
				subLayer.transform.localPosition = new Vector3(leaf.t.x * actionFlip,
				                                               -leaf.t.y,
				                                               -index);
				subLayer.transform.localEulerAngles = new Vector3(0, 0, leaf.r * actionFlip);
				subLayer.transform.localScale = new Vector3(leaf.s.x * actionFlip, leaf.s.y, 1f);
			}

			if (subLayer.sprite != null)
			{
				subLayer.sprite.color = charaColor * leaf.color * masterColorScale;
			}
		}
	}

	//
	// アクション
	//
	public void SetIdleAnim(int frame = 0)
	{
		// Chooses "move" while isMoving is set and "idle" otherwise.
		SetAction((isMoving == false) ? "idle" : "move",
		          frame);
	}
	
	public void SetAction(string actionName, int actionFrame)
	{
		this.actionName= actionName;
		this.actionFrame = actionFrame;
		
		// Every new action starts unmirrored; SetActionFlipCharaAnim2 may switch it to -1.
		actionFlip = 1f;

		SetActionCharaAnim2(actionName, actionFrame);
	}
	
	private void SetActionCharaAnim2(string actionName, int actionFrame)
	{
		if (charaAnim2 == null)
		{
			return;
		}
		
		int deltaDir = 0;
		// GetAction also reports a deltaDir for the direction it found, and the flip check below
		// compares that value.
		action2 = charaAnim2.GetAction(actionName, dispDir, ref deltaDir);
		SetActionSafeIdleCharaAnim2(ref deltaDir);
		SetActionFlipCharaAnim2(deltaDir);
	}
	
	private void SetActionSafeIdleCharaAnim2(ref int deltaDir)
	{
		if (action2 != null)
		{
			return;
		}
		if (actionName != "idle")
		{
			// A missing action falls back to idle in the same direction. If idle is missing too,
			// action2 stays null and nothing is drawn.
			action2 = charaAnim2.GetAction("idle", dispDir, ref deltaDir);
		}
		if (action2 == null)
		{
			return;
		}
	}
	
	private void SetActionFlipCharaAnim2(int deltaDir)
	{
		if (action2 == null)
		{
			return;
		}
		// At most 8192 (1/8 of 65536) keeps the found action unmirrored.
		if (deltaDir <= ((ushort.MaxValue + 1) / 8))
		{
			return;
		}
		
		// 反転の方が成功するならこっち
		var flipDir = (Dir16)(-(int)dispDir);
		int flipDeltaDir = 0;
		// Tries the negated direction with the same idle fallback, and uses it with actionFlip -1
		// only when its deltaDir is strictly smaller.
		var flipAction = charaAnim2.GetAction(actionName, flipDir, ref flipDeltaDir);
		if (flipAction == null && actionName != "idle")
		{
			flipAction = charaAnim2.GetAction("idle", flipDir, ref flipDeltaDir);
		}
		if (flipAction != null)
		{
			if (flipDeltaDir < deltaDir)
			{
				action2 = flipAction;
				actionFlip = -1.0f;
			}
		}
	}

	public int GetTotalFrame()
	{
		// そんなデータが無い事もある
		var frame = 0;
		
		if (action2 != null)
		{
			// 0 when no action is selected.
			frame = action2.GetTotalFrame();
		}
		
		return frame;
	}

	/// <summary>
	/// 攻撃がヒットするフレームを返す
	/// </summary>
	/// <returns>ヒットフレーム（無い場合は0）</returns>
	public int GetHitFrame()
	{
		// GetHitFrame of -1 becomes 0, so callers cannot tell "no hit frame" from a hit at frame
		// 0.
		int hitFrame = -1;
		
		if (action2 != null)
		{
			hitFrame = action2.GetLayerByOrder(0).GetHitFrame();
		}
		
		// 無い場合は0
		if (hitFrame == -1)
			return 0;

		return hitFrame;
	}
	
	public void InitBoost()
	{
		InitTypeBoost();
	}
	
	private void InitTypeBoost()
	{
		// Ratios turn table percentages into multipliers, and additional values are raw offsets;
		// both come from GlobalObject.GetTypeBoost for this character.
		typeBoostHp = GetTypeBoostRatio(BoostData.Param.Hp);
		typeBoostAtk = GetTypeBoostRatio(BoostData.Param.Atk);
		typeBoostRsp = GetTypeBoostAdditional(BoostData.Param.RecSpd);
		typeBoostAsp = GetTypeBoostAdditional(BoostData.Param.AtkSpd);
		typeBoostRange = GetTypeBoostAdditional(BoostData.Param.AtkRange);
		typeBoostStun = GetTypeBoostAdditional(BoostData.Param.Stun);
		typeMoveSpeed = GetTypeBoostAdditional(BoostData.Param.Mov);
		typeBoostHeal = GetTypeBoostRatio(BoostData.Param.Heal);
		typeBoostDef = GetTypeBoostRatio(BoostData.Param.DefRatio);
		typeBoostDamageCut = GetTypeBoostRatio(BoostData.Param.DamageCut);
		typeBoostPoison = GetTypeBoostRatio(BoostData.Param.Poison);
	}
	
	protected int ApplyTypeBoostHp(int hp)
	{
		// Truncates toward zero: 1001 × 1.5 = 1501.5 becomes 1501.
		return (int)((float)hp * typeBoostHp);
	}
	
	protected int ApplyTypeBoostAtk(int atk)
	{
		return Mathf.Clamp(Mathf.FloorToInt((float)atk * typeBoostAtk), 0, 9999999);
	}
	
	protected int ApplyTypeBoostDef(int def)
	{
		return Mathf.Clamp((int)((float)def * typeBoostDef), 0, 9999999);
	}
	
	protected int ApplyTypeBoostAsp(int asp)
	{
		var aspLimit = go.playerParamInfo.aspFrames.Length - 1;
		// Clamped to 1..aspFrames.Length-1 so the result stays a valid aspFrames index.
		return Mathf.Clamp(asp + typeBoostAsp, 1, aspLimit);
	}
	
	protected int ApplyTypeBoostRange(int range)
	{
		return Mathf.Clamp(range + typeBoostRange, 1, 9);
	}
	
	protected int ApplyTypeBoostRsp(int rsp)
	{
		return Mathf.Clamp(rsp + typeBoostRsp, 0, 9999);
	}
	
	protected int ApplyTypeBoostStun(int stun)
	{
		// Additive with no clamp, unlike the other type-boost helpers.
		return stun + typeBoostStun;
	}

	public int ApplyTypeBoostStunTime(int stunFrame)
	{
		// The flat frames are added before the ratio: (120 + 60) × 0.5 = 90.
		return (int)((stunFrame + assistParam.resistStunTimeAdd) * assistParam.resistStunTime);
	}
	
	protected int ApplyTypeBoostMove(int mov)
	{
		return Mathf.Clamp(mov + typeMoveSpeed, 1, 9);
	}
	
	public int ApplyTypeBoostDamageCut(int type)
	{
		// Clamped to 0..8, the nine entries Start and AssistParam give assistLimitDef: 20 × 1.5
		// gives 30.
		type = Mathf.Clamp(type, 0, 8);
		return (int)(assistParam.assistLimitDef[type] * typeBoostDamageCut);
	}
	
	public int ApplyTypeBoostPoison(int damage)
	{
		// Truncated product; this is 0 until InitBoost has set typeBoostPoison.
		return (int)(damage * typeBoostPoison);
	}

	public int ApplyReduceDamage(int damage, Manager.DamageCause damageCause)
	{
		// Only SkillPoison damage is changed; every other cause passes through unchanged.
		switch (damageCause)
		{
			case Manager.DamageCause.SkillPoison:
			{
				return ApplyTypeBoostPoison(damage);
			}
			default:
			{
				return damage;
			}
		}
	}
	
	protected float GetTypeBoostRatio(BoostData.Param param)
	{
		// Percent to multiplier: 120 becomes 1.2. A table value of 0 becomes 1.0, so 0 cannot mean
		// a zero multiplier.
		var fValue = go.GetTypeBoost(this, param) / 100f;
		if (fValue == 0.0f)
		{
			fValue = 1.0f;
		}
		
		return fValue;
	}
	
	protected int GetTypeBoostAdditional(BoostData.Param param)
	{
		return go.GetTypeBoost(this, param);
	}
	
	//
	// 攻撃アニメのフレーム数を返す
	//
	public int GetAttackActionTotalFrame()
	{
		// Uses the "attack" action facing Down, so both charaAnim2 and that action must exist.
		return charaAnim2.GetAction("attack", Dir16.Down).GetTotalFrame();
	}
	
	//
	// サブレイヤーを表示できるかどうか
	//
	private bool GetOptionSettingSubLayerEnabled()
	{
		// Always true, so LateUpadteAction2 updates sub-layers on every frame with an action.
		return true;
	}

	// 
	// セルフヒール
	// 
	public void UpdateSelfHeal(int percent = 100)
	{
		// 蓄積量計算
		var selfHealCount = Rsp * percent;
		// オーバーフロー対策
		if (selfHealCount > 0x7fff)
		{
			// Rsp × percent, capped at 32767, so the next multiply by 65536 stays under
			// int.MaxValue: 32767 × 65536 = 2147418112.
			selfHealCount = 0x7fff;
		}
		// Fixed point with 16 fractional bits; Rsp 30 at 100 percent adds 3000 × 65536 / 6000 =
		// 32768, which is half a point, so 1 HP every two calls.
		subHp += selfHealCount * 65536 / 6000;

		// 実回復量計算
		var selfHealAmount = subHp >> 16;
		// The whole points are healed and the fraction is kept. Healing goes through AddHp without
		// effects, so it applies only while alive.
		subHp &= 0xffff;

		// 回復
		AddHp(selfHealAmount, true);
	}
	
	// 範囲内？
	public static bool IsInRange(Vector2 center, Vector2 target, int range)
	{
		// Strictly less than the distance: range 1 reaches 96 exclusive.
		var length = (target - center).magnitude;
		return length < RangeToDistance(range);
	}
    #region パラメーターブーストアップ値
    /// <summary>
    /// パラメーターブースト値取得
    /// </summary>
    /// <param name="type">値を手に入れたいパラメータータイプ</param>
    /// <returns>ブースト値(ブースト無しの場合は0が返ります)</returns>
    public int GetBoostParam(ParameterBoostData.ParameterType type)
	{
		// 敵はブーストフラグ等を持っていないので計算に含めない
		if (isDefender == false)
		{
			// Non-Defender characters always get 0, so every boost term in the stat formulas
			// applies to Defender only.
			return 0;
		}
		
		// ブースト値を計算
		Chara chara = this;
		ParameterBoostData pbData = ((Defender)chara).paramBoost;
		// Negative or zero stored boosts both come out as 0.
		int value = pbData.GetBoostParam((int)type);
		
		// 返す
		if (value > 0)
			return value;
		return 0;
	}
	#endregion

	public int MaxHpWithoutBoost
	{
		get
		{
			// Same pipeline as maxHp without the HP boost term; the stun properties below likewise
			// drop their boost term.
			return ApplyTypeBoostHp(assistParam.ApplyHp(_maxHp.Value));
		}
	}

	public int MaxStunHpWithoutBoost
	{
		get
		{
			return unit.stunHp + assistParam.assistStunHP;
		}
	}
	public int StunAtkWithoutBoost
	{
		get
		{
			return ApplyTypeBoostStun(unit.stunAtk + assistParam.assistStunAtk);
		}
	}

	//
	// サブレイヤー描画情報
	//
	[System.Serializable]
	public class Layer
	{
		/// <summary>
		/// Serialised references to one sub-layer's transform and sprite. The texture size fields
		/// are recomputed during drawing and are not saved.
		/// </summary>
		public Transform transform;
		public UISprite sprite;
		
		[System.NonSerialized]
		public EffectInfo info;
		[System.NonSerialized]
		public float textureWidth;
		[System.NonSerialized]
		public float textureHeight;
		[System.NonSerialized]
		public float textureInvWidth;
		[System.NonSerialized]
		public float textureInvHeight;
	}

	// アシスト効果管理パラメーター群
	public class AssistParam
	{
		/// <summary>
		/// Multipliers start at 1 and additive fields at 0; ResetAssists restores these same
		/// values, and the Apply* methods build on them.
		/// </summary>
		public float assistHP = 1.0f;
		public int assistMSP;
		public float assistAtk = 1.0f;
		public int assistDef;
		public int abilityDef;
		public int assistAsp;
		public int assistRsp;
		public int assistRange;
		public int assistSpeed;
		public int assistAddHp;
		public int assistAddAtk;
		public int assistCritical;

        // ダメージ無効
        public bool isNoDamage;

        // ダメージ反射
        public bool isDamageReturn;
        public bool isNormalAttackReturn;
        public bool isPoisoned;
		public bool isParalyzed;
		public bool isStunned;
		public bool isLastStunned;
		public bool isSkillSeal;

        // 0が呪われていない。0以上は呪われている。（累積する）
        public int cursedCount;

		public int assistDefPlus;

		public float assistDefMul = 1.0f;

		// 毒ダメージ倍率
		public float resistPoison = 1.0f;

		// 麻痺耐性（秒）
		public int resistParalyzed;
		
		public int resistAtk;
		
		public int resistDef;
		
		public int resistAsp;
		
		public int resistRange;
		
		public int resistSpeed;
		
		public int resistRsp;
		
		public int resistHp;
		
		public int resistMsp;
		
		/// <summary>
		/// Both arrays have nine slots, one per clamped type index 0..8. ResetAssists refills them
		/// in place, keeping their length.
		/// </summary>
		public float[] assistLimitAtk = new float[]
		                           {
			1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f,
		};
		
		public int[] assistLimitDef = new int[9];
		
		public float resistStunTime = 1f;// スタン時間耐性割合
		
		public float resistStunTimeAdd;// スタン時間耐性数値
		
		public int assistStunHP;// スタンHP補正

		public int assistStunAtk;// スタン値補正
		
		public int assistStunFrame;// スタンフレーム補正
		
		public float assistBoostSP;// SP獲得量増加
		
		public float assistBoostItem = 1f;// アイテム入手量増加
		
		public int assistResurrectRate;// 復活率加算割合
		
		public int assistAttribute;// 各種特殊効果
		
		//
		// 特殊効果
		//
		public enum Attribute
		{
			/// <summary>
			/// Bit flags stored in assistAttribute. The Apply* methods set them with OR and only
			/// ResetAssists clears them.
			/// </summary>
			DisablePoison           = 1 << 0,
			DisableParalysis        = 1 << 1,
			DisableKnockback        = 1 << 2,
			DoubleSkillPoint        = 1 << 3,
			DisableCurse            = 1 << 4,
			DisableAspDown          = 1 << 5,
			DisableDefDown          = 1 << 6,
			DisableRangeDown        = 1 << 7,
			AllAttack               = 1 << 8,
			DisableHate             = 1 << 9,
			DisableSeal             = 1 << 10,
			AllHeal                 = 1 << 11,
			DisableSpeedDown        = 1 << 12,
			DisableRspDown          = 1 << 13,
			DisableHpDown           = 1 << 14,
			DisableStun             = 1 << 15,  // スタン無効
			EnableSupport           = 1 << 16,  // 特殊アビ「援護魔法」有効
			Count                   = (1 << 16) + 1,
			/// <summary>
			/// Combined masks: AllDisease covers poison, paralysis and seal; AllParam covers curse
			/// and six stat-down flags.
			/// </summary>
			AllDisease              = DisablePoison | DisableParalysis | DisableSeal,
			AllParam                = DisableCurse | DisableAspDown | DisableDefDown | DisableRangeDown | DisableSpeedDown | DisableRspDown | DisableHpDown,
		};

		public bool IsAttribute(Attribute attribute)
		{
			// True if any bit of the given mask is set, so for AllDisease one disabled ailment is
			// enough.
			return (assistAttribute & (int)attribute) != 0;
		}
		
		public void ResetAssists()
		{
			assistHP = 1.0f;
			assistMSP = 0;
			assistAtk = 1.0f;
			assistDef = 0;
			abilityDef = 0;
			assistAsp = 0;
			assistRsp = 0;
			assistRange = 0;
			assistSpeed = 0;
			assistAddHp = 0;
			assistAddAtk = 0;
			assistCritical = 0;

			isNoDamage = false;
			isDamageReturn = false;
			isNormalAttackReturn = false;
			isPoisoned = false;
			isParalyzed = false;
			// Copied before isStunned is cleared, so the previous stun state survives exactly one
			// reset; swapping these lines would always give false.
			isLastStunned = isStunned;
			isStunned = false;
			isSkillSeal = false;
			cursedCount = 0;
			assistDefPlus = 0;
			assistDefMul = 1.0f;

			resistPoison = 1.0f;
			resistParalyzed = 0;
			
			resistAtk = 0;
			
			resistDef = 0;
			
			resistAsp = 0;
			
			resistRange = 0;
			
			resistSpeed = 0;
			
			resistRsp = 0;
			
			resistHp = 0;
			
			resistMsp = 0;

			resistStunTime = 1.0f;
			
			resistStunTimeAdd = 0;

			assistResurrectRate = 0;
			assistAttribute = 0;
			
			// Filled in place, so the array lengths set elsewhere are kept.
			for (int i = 0; i < assistLimitAtk.Length; ++i)
			{
				assistLimitAtk[i] = 1f;
			}
			
			for (int i = 0; i < assistLimitDef.Length; ++i)
			{
				assistLimitDef[i] = 0;
			}

			assistStunHP = 0;
			assistStunAtk = 0;
			assistStunFrame = 0;
			assistBoostSP = 0;
			assistBoostItem = 1f;
		}

		
		
		public void ApplyNormalSkillParams(SkillEffect skillEffect)
		{
			// Flags are only ORed in, so any one effect turns them on until the next ResetAssists.
			isNoDamage			|= skillEffect.IsNoDamage();
			isDamageReturn		|= skillEffect.IsDamageReturn();
			isPoisoned			|= skillEffect.IsPoisoned();
			isNormalAttackReturn|= skillEffect.IsNormalAttackReturn();
			isParalyzed			|= skillEffect.IsParalyzed();
			isStunned			|= skillEffect.IsStunned();
			isSkillSeal			|= skillEffect.IsSkillSeal();
			
			// Range-attack effects set the same AllAttack bit that isAllAttack checks.
			if (skillEffect.IsRangeAttack())
			{
				assistAttribute		|= (int)Attribute.AllAttack;
			}
			
			if (skillEffect.IsCursed())
			{
				cursedCount++;
			}
		}
		
		
		//
		// サポートスキル：アシストパラメータ適用
		//
		public void ApplySupportSkill(LeaderSkillAssist assist)
		{
			// listParam and listValue are read in parallel for GetParamCount entries; params not
			// listed in the switch are ignored.
			var count = assist.GetParamCount();
			for (int i = 0; i < count; ++i)
			{
				var param = assist.listParam[i];
				var value = assist.listValue[i];
				switch (param)
				{
					case LeaderSkillAssist.Param.Hp:
						// HP and attack multiply across skills, so two ×1.1 skills give 1.21,
						// while the other stats add truncated integers.
						assistHP *= value;
						break;
					
					case LeaderSkillAssist.Param.Msp:
						assistMSP += (int)value;
						break;
					
					case LeaderSkillAssist.Param.Atk:
						assistAtk *= value;
						break;
					
					case LeaderSkillAssist.Param.Def:
						assistDef += (int)value;
						break;
					
					case LeaderSkillAssist.Param.Asp:
						assistAsp += (int)value;
						break;
					
					case LeaderSkillAssist.Param.Rsp:
						assistRsp += (int)value;
						break;
					
					case LeaderSkillAssist.Param.Range:
						assistRange += (int)value;
						break;
					
					case LeaderSkillAssist.Param.Speed:
						assistSpeed += (int)value;
						break;
					
					case LeaderSkillAssist.Param.DisablePoison:
						assistAttribute |= (int)Attribute.DisablePoison;
						break;
					case LeaderSkillAssist.Param.DisableParalyze:
						assistAttribute |= (int)Attribute.DisableParalysis;
						break;
					case LeaderSkillAssist.Param.DisableStun:
						assistAttribute |= (int)Attribute.DisableStun;
						break;
					case LeaderSkillAssist.Param.DisableSeal:
						assistAttribute |= (int)Attribute.DisableSeal;
						break;

					//
					// 状態異常系
					// 
					case LeaderSkillAssist.Param.DisableKnockBack:
						// ノックバック
						assistAttribute |= (int)Attribute.DisableKnockback;
						break;
					case LeaderSkillAssist.Param.DisableDisease:
						// 毒・麻痺・封印
						assistAttribute |= (int)Attribute.AllDisease;
						break;

					//
					// パラメーター変動系
					// 
					case LeaderSkillAssist.Param.DisableAtkDown:
						// 攻撃力低下状態
						assistAttribute |= (int)Attribute.DisableCurse;
						break;
					case LeaderSkillAssist.Param.DisableAspDown:
						// 攻撃頻度低下状態
						assistAttribute |= (int)Attribute.DisableAspDown;
						break;
					case LeaderSkillAssist.Param.DisableDefDown:
						// 防御力低下状態
						assistAttribute |= (int)Attribute.DisableDefDown;
						break;
					case LeaderSkillAssist.Param.DisableRngDown:
						// 射程距離低下状態
						assistAttribute |= (int)Attribute.DisableRangeDown;
						break;
					case LeaderSkillAssist.Param.DisableSpdDown:
						// 移動速度低下状態
						assistAttribute |= (int)Attribute.DisableSpeedDown;
						break;
					case LeaderSkillAssist.Param.DisableRspDown:
						// 回復頻度低下状態
						assistAttribute |= (int)Attribute.DisableRspDown;
						break;
					case LeaderSkillAssist.Param.DisableHpDown:
						// 体力低下状態
						assistAttribute |= (int)Attribute.DisableHpDown;
						break;
					case LeaderSkillAssist.Param.DisableParamDown:
						// 全パラメーター変動系状態異常
						assistAttribute |= (int)Attribute.AllParam;
						break;
				}
			}
		}
		
		
		//
		// アビリティスキル：アシストパラメータ適用
		//
		public void ApplyAbilitySkill(AbilitySkillAssist assist)
		{
			// Like ApplySupportSkill, but one param per call, with more kinds.
			switch (assist.param)
			{
				case AbilitySkillAssist.Param.Hp:
					assistHP *= assist.value;
					break;
				
				case AbilitySkillAssist.Param.Msp:
					assistMSP += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.Atk:
					assistAtk *= assist.value;
					break;
				
				case AbilitySkillAssist.Param.Def:
					// Ability defence goes to abilityDef, which Def scales by typeBoostDef, not to
					// assistDef.
					abilityDef += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.Asp:
					assistAsp += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.Rsp:
					assistRsp += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.Range:
					assistRange += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.Speed:
					assistSpeed += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.LAtk:
					// Only type bits 0..7 are read, so slot 8 of the limit arrays is never changed
					// here.
					for (int i = 0; i < 8; ++i)
					{
						if ((assist.typeMask & (1 << i)) != 0)
						{
							assistLimitAtk[i] *= assist.value;
						}
					}
					
					break;
				
				case AbilitySkillAssist.Param.LDef:
					for (int i = 0; i < 8; ++i)
					{
						if ((assist.typeMask & (1 << i)) != 0)
						{
							assistLimitDef[i] += (int)assist.value;
						}
					}
					
					break;
				
				case AbilitySkillAssist.Param.DisablePoison:
					assistAttribute |= (int)Attribute.DisablePoison;
					break;
				
				case AbilitySkillAssist.Param.DisableParalysis:
					assistAttribute |= (int)Attribute.DisableParalysis;
					break;
				
				case AbilitySkillAssist.Param.DisableSeal:
					assistAttribute |= (int)Attribute.DisableSeal;
					break;
				
				case AbilitySkillAssist.Param.DisableKnockback:
					assistAttribute |= (int)Attribute.DisableKnockback;
					break;
				
				case AbilitySkillAssist.Param.DoubleSkillPoint:
					assistAttribute |= (int)Attribute.DoubleSkillPoint;
					break;
				
				case AbilitySkillAssist.Param.DisableCurse:
					assistAttribute |= (int)Attribute.DisableCurse;
					break;
				
				case AbilitySkillAssist.Param.DisableAspDown:
					assistAttribute |= (int)Attribute.DisableAspDown;
					break;
				
				case AbilitySkillAssist.Param.DisableDefDown:
					assistAttribute |= (int)Attribute.DisableDefDown;
					break;
				
				case AbilitySkillAssist.Param.DisableRangeDown:
					assistAttribute |= (int)Attribute.DisableRangeDown;
					break;
				
				case AbilitySkillAssist.Param.DisableAllDisease:
					assistAttribute |= (int)Attribute.AllDisease;
					break;

				case AbilitySkillAssist.Param.DisableAllParamDown:
					assistAttribute |= (int)Attribute.AllParam;
					break;
				
				case AbilitySkillAssist.Param.StunHp:
					assistStunHP += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.StunAtk:
					assistStunAtk += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.BoostSp:
					// The value is truncated before being added to the float field: 1.5 adds 1.
					assistBoostSP += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.BoostItem:
					assistBoostItem *= assist.value;
					break;
				
				case AbilitySkillAssist.Param.AddHp:
					assistAddHp += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.AddAtk:
					assistAddAtk += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.ResistPoison:
					resistPoison *= assist.value;
					break;
				
				case AbilitySkillAssist.Param.ResistParalysis:
					resistParalyzed += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.StunTime:
					// Seconds become frames: 2 adds 120.
					assistStunFrame += (int)assist.value * ParamFramePerSecond;
					break;
				
				case AbilitySkillAssist.Param.SuperCompensation:
					assistResurrectRate += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.AllAttack:
					assistAttribute |= (int)Attribute.AllAttack;
					break;
				
				case AbilitySkillAssist.Param.Critical:
					assistCritical += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.DisableHate:
					assistAttribute |= (int)Attribute.DisableHate;
					break;
				
				case AbilitySkillAssist.Param.AllHeal:
					assistAttribute |= (int)Attribute.AllHeal;
					break;
				
				case AbilitySkillAssist.Param.ResistAllParam:
					// Adds to the eight stat resist fields, but not to resistParalyzed.
					resistAtk += (int)assist.value;
					resistDef += (int)assist.value;
					resistAsp += (int)assist.value;
					resistRange += (int)assist.value;
					resistSpeed += (int)assist.value;
					resistRsp += (int)assist.value;
					resistHp += (int)assist.value;
					resistMsp += (int)assist.value;
					break;
				
				case AbilitySkillAssist.Param.DisableStun:
					assistAttribute |= (int)Attribute.DisableStun;
					break;
				
				case AbilitySkillAssist.Param.DisableSpdDown:
					assistAttribute |= (int)Attribute.DisableSpeedDown;
					break;
				
				case AbilitySkillAssist.Param.ResistStun:
					resistStunTime *= assist.value;
					break;
				
				case AbilitySkillAssist.Param.ResistStunAdd:
					resistStunTimeAdd += (int)assist.value * ParamFramePerSecond;
					break;
				
				case AbilitySkillAssist.Param.EnableSupport:
					assistAttribute |= (int)Attribute.EnableSupport;
					break;
			}
		}
		
		
		//
		// 各種アシスト効果適用
		//

		// HP
		public int ApplyHp(int hp)
		{
			// Add, then multiply, then truncate: (1000 + 100) × 1.2 = 1320.
			return (int)((hp + assistAddHp) * assistHP);
		}

		// アタック
		public int ApplyAtk(int atk)
		{
			return Mathf.Clamp(Mathf.FloorToInt((atk + assistAddAtk) * assistAtk), 0, 9999999);
		}

		//　アタックスピード
		public int ApplyAsp(int asp)
		{
			var go = GlobalObject.instance;
			var aspLimit = go.playerParamInfo.aspFrames.Length -1;
			// Reads GlobalObject.instance directly, so it needs that instance to exist.
			return Mathf.Clamp((asp + assistAsp), 1, aspLimit);
		}

		// リカバリースピード
		public int ApplyRsp(int rsp)
		{
			return Mathf.Clamp(rsp + assistRsp, 0, 9999);
		}

		// レンジ
		public int ApplyRange(int range)
		{
			return Mathf.Clamp(range + assistRange, 1, 9);
		}

		// クリティカル（％）
		public int ApplyCritical(int critical)
		{
			// Percent chance, clamped so the roll in isCritical compares against 0..100.
			return Mathf.Clamp(critical + assistCritical, 0, 100);
		}

		public int ApplyResurrectRateDying(int rate)
		{
			// Both resurrect helpers add assistResurrectRate and clamp to 0..100.
			return Mathf.Clamp(rate + assistResurrectRate, 0, 100);
		}

		public int ApplyResurrectRateAlive(int rate)
		{
			return Mathf.Clamp(rate + assistResurrectRate, 0, 100);
		}

		public int ApplyStunHp(int stunHp)
		{
			return stunHp + assistStunHP;
		}

		public int ApplyDef(int def)
		{
			return def + abilityDef;
		}

		public int ApplyMoveSpeed(int moveSpeed)
		{
			// Clamps to 0..9, unlike Chara's Speed path, which clamps to 1..9.
			return Mathf.Clamp(moveSpeed + assistSpeed, 0, 9);
		}

		public int ApplyStunAtk(int stunAtk)
		{
			return stunAtk + assistStunAtk;
		}
	}
}
