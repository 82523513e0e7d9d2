/*
 * Plays a sprite-sheet effect chosen by imageId. Init fetches the effect info, the animation data
 * and the named action from GlobalObject.instance, then sets lifeFrame and the texture size.
 * MyUpdate advances frame and reports whether the effect should keep running. LateUpdate turns the
 * current leaf into a UV rect, a colour and an optional transform pose. Init must run first: if
 * the info, animation or action lookup fails, MyUpdate returns false and LateUpdate does nothing.
 */
using UnityEngine;

/// <summary>
/// キャラ動作系エフェクト
/// </summary>
public class CharaAnimEffect : EffectBase
{
	/// <summary>
	/// エフェクトID
	/// </summary>
	public enum ID
	{
		// マップエフェクト
		Enter=5038,
		/// <summary>
		/// Several names share a value: Enter, EnterLong, DevilWing and ENTER_SKY_B are all 5038.
		/// Casting 5038 back to ID can therefore show any of these names.
		/// </summary>
		Appear=5012, Disappear=5013, EnterLong=5038,
		Smoke0=5014, Smoke1=5015, Ripple=5016, GionDon=5017, GionBan=5018, GionBo=5019, GionDoka=5020, GionBaki=5021, GionZudo=5032,
		GionGan=5033, MapFootPrint=5048, MapPoison=5049, MapSlow=5050, CutIn6Link=5051, WhiteCircle=5052, GemDrop=5053,
		GonBo=5057, Treasure=5068,
		// 登場エフェクトの別名（"idle2" が空からの登場）
		DevilWing=5038, ENTER_SKY_B=5038,

		// キャラエフェクト
		Hit=5045, GetPoison=5040, GetParalyzed=5042, GetCursed=5041,
		/// <summary>
		/// Poison, Paralyzed, Cursed and Stun reuse the values of GetPoison, GetParalyzed,
		/// GetCursed and GetStunned, so each pair selects the same effect.
		/// </summary>
		GetStunned=5056, Poison=5040, Paralyzed=5042, Cursed=5041, Stun=5056,

		// 地鳴り関連
		Aura=5031, Seal=5058,

		// 毒攻撃
		DeadlyPoison=5059,

		// その他
		SkillParamUp=5035, SkillParamDown=5043, SkillRecover=5036,
		Trap=5037, Beetle=5044, Resist=5054, Reflect=5062,
		Wall=5039, 
		SkillCharge=5061,
		Critical=5055,

		// スペシャルLV上限解放
		LimitedAura = 5063,
		LimitedAuraWord = 5065,

		// 被ダメージ
		SpDamage = 5064,
	}

	/// <summary>
	/// 使用者
	/// </summary>
	public enum Usage
	{
		/// <summary>
		/// Unknown is 0, so usage reads Unknown until Init assigns it.
		/// </summary>
		Unknown = 0,
		MapEffect,
		CharaEffect,
		DeckAnimEffect,
		CutIn,
		Home,
		StoryEvent,
	}

    public static string effectCharaAnimPath = "Assets/SourceResources/EffectCharaAnim/";

    public UISprite sprite;
    public UITexture texture;

    [SerializeField]
    private Transform charaAnimTransform;

    [SerializeField]
    public int imageId;

    public bool isForceSort;
    private CharaAnim2 charaAnim2;
    private Vector2 unitSize;
    private Dir16 dir;
    public float baseLine;

    private EffectInfo info;
    private CharaAnim2.Action action2;

    public string actionName = "idle";
    public Color baseColor = Color.white;
    private float textureWidth;
    private float textureHeight;
    /// <summary>
    /// Reciprocals of the texture size, cached so that LateUpdate multiplies instead of dividing
    /// when it builds the UV rect.
    /// </summary>
    private float textureInvWidth;
    private float textureInvHeight;

    public override bool isSort
    {
        // Reads false while info is unloaded unless forced. Init resets isForceSort, so set it
        // after Init.
        get { return isForceSort || (info != null && info.layerType == EffectInfo.LayerType.Sort); }
    }

    public override float sortDeltaY
    {
        get { return baseLine; }
    }

    /// <summary>
    /// エフェクトの使用者
    /// </summary>
    public Usage usage { get; private set; }

    /// <summary>
    /// Each lookup runs only if the one before it succeeded. An early return leaves lifeFrame and
    /// the texture size fields as they were. The UISprite takes priority, and the UITexture is used
    /// only when sprite is null, so one of the two must be assigned.
    /// </summary>
    public void Init(int imageId, string actionName, Color baseColor, float baseLine, Usage usage)
    {
        this.imageId = imageId;
        this.actionName = actionName;
        this.baseColor = baseColor;
        this.baseLine = baseLine;
        this.isForceSort = false;
        this.usage = usage;

        var instance = GlobalObject.instance;

        this.info = instance.GetEffectCharaInfo(imageId);
        if (info == null)
        {
            return;
        }

        this.unitSize = info.chipSize;
        this.charaAnim2 = instance.GetEffectCharaAnim2(imageId);
        if (charaAnim2 == null)
        {
            return;
        }

        this.action2 = charaAnim2.GetAction(actionName, dir);
        if (action2 == null)
        {
            return;
        }
        // The total frame count of the chosen action becomes the effect's lifetime, which MyUpdate
        // checks for non-repeating actions.
        this.lifeFrame = action2.GetTotalFrame();

        if (sprite != null)
        {
            sprite.transform.localScale = new Vector3(unitSize.x, unitSize.y, 1);
            sprite.spriteName = instance.effectTextureNames[imageId];

            var spriteInfo = sprite.GetAtlasSprite();
            if (spriteInfo == null)
            {
                return;
            }

            // Uses the outer size of the atlas sprite, so UVs are relative to that sprite's region
            // rather than to the whole atlas.
            this.textureWidth = spriteInfo.outer.width;
            this.textureHeight = spriteInfo.outer.height;
            this.textureInvWidth = 1.0f / textureWidth;
            this.textureInvHeight = 1.0f / textureHeight;
        }
        else
        {
            texture.transform.localScale = new Vector3(unitSize.x, unitSize.y, 1);


			Texture2D temp = instance.LoadMapEffTexture(imageId);

			texture.mainTexture = temp;
			
			if (temp != null)
            {
                // Divides by mapEffImageScale so the size is in the same units as unitSize, which
                // the UV maths needs.
                this.textureWidth = temp.width / ImageScale.mapEffImageScale;
                this.textureHeight = temp.height / ImageScale.mapEffImageScale;
                this.textureInvWidth = 1.0f / textureWidth;
                this.textureInvHeight = 1.0f / textureHeight;
            }
        }
    }

    /// <summary>
    /// Keeps the current dir and does not reset frame. A missing action sets lifeFrame to 0, so the
    /// next MyUpdate returns false. Needs a successful Init, because charaAnim2 is used without a
    /// null check.
    /// </summary>
    public void ChangeAction(string actionName)
    {
        action2 = charaAnim2.GetAction(actionName, dir);

        if (action2 == null)
        {
            lifeFrame = 0;
        }
        else
        {
            lifeFrame = action2.GetTotalFrame();
        }
    }

    public void SetRandomFrame()
    {
        // lifeFrame bounds the range, so call this after Init or ChangeAction.
        frame = Rnd.Range(0, lifeFrame);
    }

    void Start()
    {
    }

    /// <summary>
    /// Repeat actions never end on their own. Otherwise, with lifeFrame 10, frame runs from 1 to 10
    /// and the tenth call returns false.
    /// </summary>
    public override bool MyUpdate()
    {
        if (info == null || charaAnim2 == null || action2 == null)
        {
            return false;
        }

        frame++;

        if (action2.wrap == CharaAnim2.Action.Wrap.Repeat)
        {
            return true;
        }
        else
        {
            return frame < lifeFrame;
        }
    }

    void LateUpdate()
    {
        LateUpdateCharaAnim2();
    }

    void LateUpdateCharaAnim2()
    {
        if (info == null || charaAnim2 == null || action2 == null)
        {
            return;
        }

        // Only the first layer's leaf is sampled. The action's wrap mode decides how frame maps
        // onto the animation.
        var leaf = action2.GetLayerByOrder(0).GetLeaf(action2.wrap, frame);

        var p = leaf.c;
        var px = p.x * unitSize.x;
        var py = p.y * unitSize.y;
        // leaf.c is the cell's column and row. V is flipped because UV origin is bottom-left. For
        // 64x64 cells on a 256x256 texture, cell (1,0) gives u = 0.25, v = (256 - 64 - 0) / 256 =
        // 0.75, and a size of 0.25 by 0.25.
        var uvRect = new Rect(px * textureInvWidth, (textureHeight - unitSize.y - py) * textureInvHeight, unitSize.x * textureInvWidth, unitSize.y * textureInvHeight);
        if (sprite != null)
        {
            sprite.uvRect = uvRect;
        }
        else
        {
            texture.uvRect = uvRect;
        }

        // 動作中のキャラアニメエフェクトに足があれば制御
        if (charaAnimTransform)
        {
            // Leaf Y is negated for the local space and z is fixed at -5. Rotation and scale are
            // copied from the leaf.
            charaAnimTransform.localPosition = new Vector3(leaf.t.x, -leaf.t.y, -5);
            charaAnimTransform.localEulerAngles = new Vector3(0, 0, leaf.r);
            charaAnimTransform.localScale = new Vector3(leaf.s.x, leaf.s.y, 1);
        }

        // 色設定
        if (sprite != null)
        {
            // The leaf colour tints baseColor channel by channel, so white leaves show baseColor
            // unchanged.
            sprite.color = baseColor * leaf.color;
        }
        else
        {
            texture.color = baseColor * leaf.color;
        }
	}

    /// <summary>
    /// 使用者不明
    /// </summary>
    public bool IsUsageUnknown
    {
        // Each IsUsage property compares the usage set by Init. Before Init, only IsUsageUnknown
        // is true.
        get { return usage == Usage.Unknown; }
    }

    /// <summary>
    /// マップエフェクト
    /// </summary>
    public bool IsUsageMapEffect
    {
        get { return usage == Usage.MapEffect; }
    }

    /// <summary>
    /// キャラエフェクト
    /// </summary>
    public bool IsUsageCharaEffect
    {
        get { return usage == Usage.CharaEffect; }
    }

    /// <summary>
    /// デッキアニメーション専用エフェクト
    /// </summary>
    public bool IsUsageDeckAnimEffect
    {
        get { return usage == Usage.DeckAnimEffect; }
    }

    /// <summary>
    /// カットイン演出
    /// </summary>
    public bool IsUsageCutIn
    {
        get { return usage == Usage.CutIn; }
    }

    /// <summary>
    /// ホーム画面
    /// </summary>
    public bool IsUsageHome
    {
        get { return usage == Usage.Home; }
    }

    public bool IsUsageStoryEvent
    {
        get { return usage == Usage.StoryEvent; }
    }
}
