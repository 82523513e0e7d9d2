/*
 * Styles the evolution recipe window by swapping sprite names and tints to match the kind of
 * evolution. It also offers null-guarded accessors for the check and ring labels. SetType stores a
 * JobType and restyles the background, frame, title and recipe background, including their colors.
 * SetUltimate takes a bool and restyles only the background, title and recipe background sprites
 * plus the background color. Start resets the stored type to Normal but does not restyle, so the
 * window keeps its scene look until one of these setters is called.
 */
using UnityEngine;

using static AppNet;

/// <summary>
/// 覚醒・進化画面のレシピ表示ののウィンドウを管理するクラスです.
/// </summary>
public class EvoRecipeWindowManager : MonoBehaviour
{
	/// <summary>
	/// その他表示物の親のTransformを格納しておく変数.
	/// </summary>
	[SerializeField]
	private Transform m_unitsRoot;

	/// <summary>
	/// 大きな背景のスプライトを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UISprite m_backGround;

	/// <summary>
	/// ウィンドウの枠用のスプライトを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UISprite m_frameSprite;

	/// <summary>
	/// ウィンドウのタイトルのスプライトを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UISprite m_titleFont;
	
	/// <summary>
	/// ウィンドウの指紋用の背景のスプライトを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UISprite m_recipeBackGround;

	/// <summary>
	/// 成功条件の達成状態を表示するラベルを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UILabel m_checkLabel;

	/// <summary>
	/// リングが変化する情報の名前のラベルを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UILabel m_ringNameLabel;
	/// <summary>
	/// リングが変化する情報の値のラベルを格納しておくための変数.
	/// </summary>
	[SerializeField]
	private UILabel m_ringValueLabel;

	/// <summary>
	/// 背景のスプライト名.
	/// </summary>
	private static readonly string BG_SPR_NAME = "StatusPanel_1";

	/// <summary>
	/// 究極進化の背景のスプライト名.
	/// </summary>
	private static readonly string ULT_BG_SPR_NAME = "StatusPanel_1";
	/// <summary>
	/// 堕落進化の背景のスプライト名.
	/// </summary>
	private static readonly string DEG_BG_SPR_NAME = "StatusPanel_1";	

	/// <summary>
	/// 枠のスプライト名.
	/// </summary>
	private static readonly string FRAME_SPR_NAME = "StatusPanel_frame";

	/// <summary>
	/// 進化のスプライト名.
	/// </summary>
	private static readonly string FONT_SPR_NAME = "KakuseiFont_3";

	/// <summary>
	/// 究極進化のスプライト名.
	/// </summary>
	private static readonly string ULT_FONT_SPR_NAME = "kyokugenFont_2";

	/// <summary>
	/// 堕落進化のスプライト名.
	/// </summary>
	private static readonly string DEG_FONT_SPR_NAME = "zetsu_font2";

	/// <summary>
	/// 指紋背景のスプライト名.
	/// </summary>
	private static readonly string RECIPE_BG_SPR_NAME = "KakuseiPanel_2";

	/// <summary>
	/// 究極進化の指紋背景のスプライト名.
	/// </summary>
	private static readonly string ULT_RECIPE_BG_SPR_NAME = "KakuseiPanel_3";

	/// <summary>
	/// 堕落進化の指紋背景のスプライト名.
	/// </summary>
	private static readonly string DEG_RECIPE_BG_SPR_NAME = "KakuseiPanel_2";

	#region 変数等を変更したい時に利用してください
	/// <summary>
	/// 通常進化用の色.
	/// </summary>
	public static readonly Color EVO_BTN_COLOR = new Color(51f / 255f, 137f / 255f, 148f / 255f, 255f / 255f);

	/// <summary>
	/// 究極覚醒用に変更する際の色.
	/// </summary>
	public static readonly Color ULT_EVO_BTN_COLOR = new Color(255f / 255f, 45f / 255f, 89f / 255f, 255f / 255f);
	/// <summary>
	/// 堕落進化用に変更する際の色.
	/// </summary>
	public static readonly Color DEG_EVO_BTN_COLOR = new Color(83f / 255f, 255f / 255f, 0f / 255f, 255f / 255f);
	/// <summary>
	/// 堕落進化用の指紋背景の色.
	/// </summary>
	private static readonly Color DEG_RECIPE_BG_COLOR = new Color(150f / 255f, 255f / 255f, 124f / 255f, 255f / 255f);
	#endregion

	/// <summary>
	/// 究極進化であるかどうか.
	/// </summary>
	private bool m_isUltimate;

	/// <summary>
	/// 進化の種類.
	/// </summary>
	private AppNet.JobType m_jobType;
	
	#region プロパティ
	/// <summary>
	/// 大枠用のTransformを返す関数.
	/// </summary>
	public Transform Root
	{
		get
		{
			return m_unitsRoot;
		}
	}
	
	/// <summary>
	/// チェックラベルのテキストを管理する関数.
	/// </summary>
	public string CheckText
	{
		// Returns an empty string when no check label is assigned, and the setter then drops the
		// value silently.
		get
		{
			if(m_checkLabel == null)
			{
				return string.Empty;
			}

			return m_checkLabel.text;
		}
		
		set
		{
			if(m_checkLabel == null)
			{
				return;
			}
			
			m_checkLabel.text = value;
		}
	}
	
	/// <summary>
	/// チェックラベルの色を管理する関数.
	/// </summary>
	public Color CheckColor
	{
		// Without a check label, the getter reports white and the setter does nothing.
		get
		{
			if(m_checkLabel == null)
			{
				return Color.white;
			}

			return m_checkLabel.color;
		}
		
		set
		{
			if(m_checkLabel == null)
			{
				return;
			}
			
			m_checkLabel.color = value;
		}
	}
	#region リング用の名前・値を管理
	/// <summary>
	/// The ring name and value accessors follow the same rule: an unassigned label reads as empty
	/// text or white and ignores writes.
	/// </summary>
	public string ringName
	{
		get
		{
			if(m_ringNameLabel == null)
			{
				return string.Empty;
			}

			return m_ringNameLabel.text;
		}

		set
		{
			if(m_ringNameLabel == null)
			{
				return;
			}

			m_ringNameLabel.text = value;
		}
	}

	public string ringValue
	{
		get
		{
			if(m_ringValueLabel == null)
			{
				return string.Empty;
			}

			return m_ringValueLabel.text;
		}

		set
		{
			if(m_ringValueLabel == null)
			{
				return;
			}

			m_ringValueLabel.text = value;
		}
	}

	public Color ringValueColor
	{
		get
		{
			if(m_ringValueLabel == null)
			{
				return Color.white;
			}

			return m_ringValueLabel.color;
		}

		set
		{
			if(m_ringValueLabel == null)
			{
				return;
			}

			m_ringValueLabel.color = value;
		}
	}
	#endregion

	#endregion

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start ()
	{
		//---- 進化 か 究極進化か ----//
		m_isUltimate = false;
		m_jobType = AppNet.JobType.Normal;
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update ()
	{
	}

	public void SetType(AppNet.JobType type)
	{
		m_jobType = type;

		SettingWindow(m_jobType);
	}

	/// <summary>
	/// This is public, so callers can restyle without changing m_jobType; SetType is the path that
	/// also stores the type.
	/// </summary>
	public void SettingWindow(AppNet.JobType type)
	{
		string bgSprName = string.Empty;
		string title = string.Empty;
		string recipeBgSpr = string.Empty;
		Color btnColor = Color.white;
		Color bgColor = Color.white;

		// Any JobType outside these three leaves every sprite name as string.Empty and both colors
		// white.
		switch(type)
		{
			case AppNet.JobType.Normal:
				// The three background names are the same string, so the kinds differ in
				// background only by tint.
				bgSprName = BG_SPR_NAME;
				title = FONT_SPR_NAME;
				recipeBgSpr = RECIPE_BG_SPR_NAME;
				btnColor = EVO_BTN_COLOR;
				bgColor = Color.white;

				break;
			case AppNet.JobType.Ultimate:
				bgSprName = ULT_BG_SPR_NAME;
				title = ULT_FONT_SPR_NAME;
				recipeBgSpr = ULT_RECIPE_BG_SPR_NAME;
				btnColor = ULT_EVO_BTN_COLOR;
				bgColor = Color.white;

				break;
			case AppNet.JobType.Degeneracy:
				bgSprName = DEG_BG_SPR_NAME;
				title = DEG_FONT_SPR_NAME;
				recipeBgSpr = DEG_RECIPE_BG_SPR_NAME;
				btnColor = DEG_EVO_BTN_COLOR;
				// Only Degeneracy tints the recipe background; the other kinds keep it white.
				bgColor = DEG_RECIPE_BG_COLOR;

				break;
		}

		m_backGround.spriteName = bgSprName;
		// The frame sprite name is the same for every kind; only its tint follows btnColor.
		m_frameSprite.spriteName = FRAME_SPR_NAME;
		m_titleFont.spriteName = title;
		m_recipeBackGround.spriteName = recipeBgSpr;

		// The background and frame share the button color; for example, Ultimate tints both with
		// ULT_EVO_BTN_COLOR.
		m_backGround.color = btnColor;
		m_frameSprite.color = btnColor;

		m_recipeBackGround.color = bgColor;
	}

	/// <summary>
	/// Sets the ultimate.
	/// </summary>
	/// <param name="isUltimate">究極進化もしくは究極覚醒であるかを判定する値 true,究極, false,通常</param>
	public void SetUltimate(bool isUltimate)
	{
		m_isUltimate = isUltimate;
		// Passing a bool selects the private overload below, not the JobType one.
		SettingWindow(m_isUltimate);
	}
	/// <summary>
	/// ウィンドウのデザインを変更する.
	/// </summary>
	/// <param name="isUltimate">究極進化もしくは究極覚醒であるかを判定する値 true,究極, false,通常</param>
	private void SettingWindow(bool isUltimate)
	{
		// Unlike the JobType overload, this leaves the frame sprite, the frame color and the
		// recipe background color unchanged, so they keep whatever an earlier SetType applied.
		string bgSprName = !isUltimate ? BG_SPR_NAME : ULT_BG_SPR_NAME;
		string title = !isUltimate ? FONT_SPR_NAME : ULT_FONT_SPR_NAME;
		string recipeBgSpr = !isUltimate ? RECIPE_BG_SPR_NAME : ULT_RECIPE_BG_SPR_NAME;
		Color btnColor = !isUltimate ? EVO_BTN_COLOR : ULT_EVO_BTN_COLOR;

		m_backGround.spriteName = bgSprName;
		m_titleFont.spriteName = title;
		m_recipeBackGround.spriteName = recipeBgSpr;

		m_backGround.color = btnColor;


	}
}
