/*
 * Two icon classes derived from MUnit for the mix screen. MixIcon overrides OnSetInfo to choose
 * background, frame, rarity and type sprites. When no character is set, it draws a placeholder
 * whose background depends on the job type stored by SetJobType or the IsUltimate setter.
 * IsHaveUnit dims or restores the icon's parts while keeping each widget's own alpha.
 * MixMaterialIcon adds an ability icon, a limited-aura sprite and a stat label. Each of these is
 * optional and is touched only when assigned.
 */
using UnityEngine;
using static AppNet;

// Mix画面で利用するMUnit派生のアイコンクラスまとめ

#region MixIcon

/// <summary>
/// Mixのｶｰﾄﾞ一覧で利用するアイコン
/// ｶｰﾄﾞ情報のセットで、背景やﾚｱ度を色変えをしているため
/// それに対応したものです
/// </summary>
public class MixIcon : MUnit
{
    /// <summary>
    /// 究極アイコンの背景ｽﾌﾟﾗｲﾄ名
    /// </summary>
    private const string ULTIMATE_BG_SPR_NAME = "IconBg0Empty2";

    /// <summary>
    /// 究極技かどうか
    /// </summary>
    private bool isUltimate;

    /// <summary>
    /// 生成素材として持っているときに表示する色
    /// </summary>
    private readonly Color HAVE_COLOR = Color.white;

    /// <summary>
    /// 生成素材として持っていないときに表示する色
    /// </summary>
    private readonly Color NOT_HAVE_COLOR = new Color(0.6f, 0.6f, 0.6f, 1.0f);

    /// <summary>
    /// Read only in the placeholder branch of OnSetInfo, so a new value changes the look only at
    /// the next OnSetInfo with no character.
    /// </summary>
    private JobType jobType;

    public MixIcon()
    {
    }

    /// <summary>
    /// ユニット情報セット時のイベントハンドリング
    /// </summary>
    /// <param name="unit">ユニット情報</param>
    protected override void OnSetInfo(Unit unit)
    {
        // 背景表示を有効にする
        ShowBg();

        // A character type of zero or less means no character, so a neutral placeholder is drawn
        // instead of the unit's type, rarity and attribute.
        if (_charaType <= 0)
        {
            // 空ﾃｸｽﾁｬ、空背景のときはﾚｱ、属性、種別は表示しない
            Color materialBgColor = Color.white;

            // Ultimate uses its own background and stays white. Degeneracy uses the tier-0
            // background with the tint below. Every other job type uses the tier-0 background
            // untinted.
            switch (this.jobType)
            {
                case JobType.Ultimate:
                    iconBgSprite.spriteName = ULTIMATE_BG_SPR_NAME;
                    break;
                case JobType.Degeneracy:
                    iconBgSprite.spriteName = GetIconBGSpriteName(0);
                    materialBgColor = new Color(0.69019608f, 1.0f, 0.7176471f);
                    break;
                default:
                    iconBgSprite.spriteName = GetIconBGSpriteName(0);
                    break;
            }

            // Assigned after the switch so every branch overwrites a tint left from an earlier
            // Degeneracy placeholder.
            iconBgSprite.color = materialBgColor;
            iconFrameSprite.spriteName = GetIconFrameSpriteName(0);

            // The placeholder always shows the lowest rarity frame, whatever value unit.rare
            // holds.
            iconRareSprite.spriteName = "IconRare1";

            // The type badges are hidden with alpha rather than disabled. The else branch sets
            // alpha back to 1, and IsHaveUnit keeps alpha, so hidden badges stay hidden when
            // dimmed.
            iconTypeSprite1.alpha = 0f;
            iconTypeSprite2.alpha = 0f;
        }
        else
        {
            iconBgSprite.spriteName = GetIconBGSpriteName(unit.type);
            iconFrameSprite.spriteName = GetIconFrameSpriteName(unit.type);

            // The sprite name is built from the rarity number, for example rare 3 gives
            // "IconRare3".
            iconRareSprite.spriteName = "IconRare" + unit.rare;

            iconTypeSprite1.spriteName = HomeCRL.GetTypeSpriteName(unit.type);
            iconTypeSprite1.alpha = 1f;
            iconTypeSprite2.spriteName = HomeCRL.GetNenSpriteName(unit.attr);
            iconTypeSprite2.alpha = 1f;
        }
    }

    /// <summary>
    /// 自分の持ってるキャラクターかどうか
    /// </summary>
    /// <param name="isHave">有効かどうか</param>
    public void IsHaveUnit(bool isHave)
    {
        Color col;

        if (!isHave)
            col = NOT_HAVE_COLOR;
        else
            col = HAVE_COLOR;

        // The background sprite is left out, so its placeholder tint survives dimming.
        SetTexColor(iconTexture, col);
        SetSpriteColor(iconRareSprite, col);
        SetSpriteColor(iconFrameSprite, col);
        SetSpriteColor(iconTypeSprite1, col);

        SetSpriteColor(iconTypeSprite2, col);
    }

    /// <summary>
    /// テクスチャのカラーを変更します
    /// </summary>
    /// <param name="tex">テクスチャ.</param>
    /// <param name="col">カラー.</param>
    public void SetTexColor(UITexture tex, Color col)
    {
        // GetHaveColor replaces only the RGB and keeps the texture's current alpha.
        tex.color = GetHaveColor(col, tex.alpha);
    }

    /// <summary>
    /// スプライトのカラーを変更します
    /// </summary>
    /// <param name="spr">スプライト.</param>
    /// <param name="col">カラー.</param>
    public void SetSpriteColor(UISprite spr, Color col)
    {
        spr.color = GetHaveColor(col, spr.alpha);
    }

    /// <summary>
    /// 所持している状態でのカラーを取得する
    /// </summary>
    /// <returns>所持している状態の色.</returns>
    /// <param name="col">変更予定の色.</param>
    /// <param name="a">アルファ値.</param>
    public Color GetHaveColor(Color col,float a)
    {
         // The alpha of col is discarded. For example, NOT_HAVE_COLOR on a badge with alpha 0
         // gives (0.6, 0.6, 0.6, 0), and the badge stays invisible.
         return new Color(col.r,col.g,col.b,a);
    }

    /// <summary>
    /// ジョブタイプをセット
    /// </summary>
    /// <param name="type">ジョブタイプ.</param>
    public void SetJobType(JobType type)
    {
        this.jobType = type;
    }

    /// <summary>
    /// 究極スキル所持フラグ
    /// (このクラスでは究極スキルも表示するので、
    /// 基本クラスの同名メソッドをオーバーライド)
    /// </summary>
    /// <value>The is ultimate.</value>
    public new bool IsUltimate
    {
        get
        {
            return isUltimate;
        }
        // Declared with new, so this setter runs only through a MixIcon-typed reference. Setting
        // it to true stores Ultimate and false stores Normal, which overwrites a Degeneracy set by
        // SetJobType. An unchanged value returns early and leaves jobType as it is.
        set
        {
            // すでに存在する場合は初期化しない
            if (isUltimate == value)
            {
                return;
            }

            // 究極スキルになっているかどうか
            this.jobType = value ? JobType.Ultimate : JobType.Normal;

            isUltimate = value;
        }
    }
}
#endregion

#region MixMaterialIcon
/// <summary>
/// ミックスで利用するMUnitです
/// スキルアイコン、CP、限定オーラを有効にできるように
/// 拡張しています
/// </summary>
public class MixMaterialIcon : MUnit
{
    /// <summary>
    /// 属性効果のアイコン
    /// </summary>
    [SerializeField]
    private GameObject abilityIcon;

    /// <summary>
    /// 限定オーラフラグのスプライト
    /// </summary>
    [SerializeField]
    private UISprite limitedAuraIcon;

    /// <summary>
    /// ステータス上昇値表記
    /// </summary>
    [SerializeField]
    private UILabel statLabel;

    /// <summary>
    /// アイコンが有効状態かどうか
    /// </summary>
    private bool iconEnable = true;

    public MixMaterialIcon()
    {
    }
    /// <summary>
    /// アイコンが有効状態かどうか
    /// </summary>
    public bool IconEnable
    {
        get { return this.iconEnable; }
        set { this.iconEnable = value; }
    }

    /// <summary>
    /// 属性効果アイコンの表示を有効にする。
    /// </summary>
    /// <param name="isEnable">Is enable.</param>
    public void EnableAbility(bool isEnable)
    {
        // Unity's object truth test skips the call when the field is unassigned in the prefab.
        if (this.abilityIcon)
        {
            this.abilityIcon.SetActive(isEnable);
        }
    }

    /// <summary>
    /// 限定オーラの表示を有効にする
    /// </summary>
    /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
    public void EnableLimitedAura(bool isEnabled)
    {
        if (this.limitedAuraIcon)
        {
            this.limitedAuraIcon.gameObject.SetActive(isEnabled);
        }
    }

    /// <summary>
    /// ステータス上昇値表記
    /// </summary>
    /// <param name="isEnable">表示有無.</param>
    /// <param name="textLabel">テキスト文字列.</param>
    public void SetStatLabel(bool isEnable, string textLabel)
    {
        if(this.statLabel)
        {
            this.statLabel.gameObject.SetActive(isEnable);
            // Hiding the label also blanks its text, so a later show with new text never flashes
            // the old value.
            this.statLabel.text = isEnable ? textLabel : string.Empty;
        }
    }

    /// <summary>
    /// ステータス上昇値表記
    /// </summary>
    public void ClearStatLabel()
    {
        // Same as SetStatLabel(false, string.Empty): hides the label and empties it.
        this.SetStatLabel(false, string.Empty);
    }
}

#endregion
