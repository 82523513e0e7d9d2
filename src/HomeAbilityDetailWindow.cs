/*
 * A popup that explains an ability. OnShow fills the title and description, sizes the background
 * sprite from the label's measured size, and starts the tween. ResizeWindow sets
 * m_LineWidthUpdateCount to 1, which starts a staged layout in Update over three frames. Frame 1
 * applies the wrap width and resizes again, frame 2 re-centres the label, and frame 3 places the
 * window near the tap by writing the tween's origin. OnHide tweens out and, when that finishes,
 * clears the label and deactivates the object.
 */
using UnityEngine;

public class HomeAbilityDetailWindow : MonoBehaviour {

	[SerializeField] private Tween m_Tween;

	// 説明ウィンドウの画像
	[SerializeField] private UISprite m_BgSprite;
	// 説明ウィンドウのラベル
	[SerializeField] private UILabel m_ExplainLabel;

	// スキル名のラベル
	[SerializeField] private UILabel m_TitleLabel;

	// 説明ウィンドウのBGの最小横幅
	private const float WIDTH_MIN_BG = 250.0f;
	// 説明ウィンドウのBGの最小縦幅
	private const float HEIGHT_MIN_BG = 80.0f;
	// 説明ウィンドウのBGの縦幅(3番目を表示する場合)
	private const float HEIGHT_MIN_BG_3_LINE = 100.0f;

	// BGと文字列の左右のスペース
	private const float SPACE_BOARDER = 50.0f;

	/// なにかをタップした場所からの余裕分
	private const float SPACE_HEIGHT = 30.0f;

	// 改行を行うラベルの最大の横幅
	private const float WIDTH_MAX_LABEL = 540.0f;
	// 説明ウィンドウのBGの最大横幅
	private const float WIDTH_MAX_BG = 590.0f;

	// ラベル幅更新の段階
	private int m_LineWidthUpdateCount;

	// 改行を行う文字列の横幅
	private float m_ExplainWidth;

	// タップした位置を保存
	private Vector3 m_MousePosition;

	void Awake()
	{
		m_Tween.SetOnImmediate( false );
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Stage 1 applies the wrap width chosen by ResizeWindow; the measured text then reflects
		// the wrapped line count. A wrap width of 0 means no wrapping.
		if( m_LineWidthUpdateCount == 1)
		{
			// 改行を行う文字列の横幅を取得
			m_ExplainLabel.lineWidth = (int)m_ExplainWidth;

			// 説明文文字数は3行以下
			float height = HEIGHT_MIN_BG;
			// For multi-line text, one line's height is swapped for the full text height. For
			// example, with line scale 20 and text height 60: 80 − 20 + 60 = 120.
			if( IsExplanationHeightOver2Line )
			{
				// 改行文字数が2行を超える場合
				// 行数分の高さを足す
				height -= m_ExplainLabel.transform.localScale.y;
				height += HeightString;
			}
		
			// 横幅は説明文の横幅＋(左スペース＋右スペース)の横幅を保証
			// 説明文が500を超えたらサイズ固定
			float width = Mathf.Clamp( SPACE_BOARDER + WidthString, WIDTH_MIN_BG,  WIDTH_MAX_BG );
			
			// 高さは説明文の高さ＋([上スペース or 下スペース]＋余裕分)の高さを保証
			float heigthBg = Mathf.Max( HeightString , height );
			
			// 縦横変更
			m_BgSprite.transform.localScale = new Vector3( width, heigthBg, m_BgSprite.transform.localScale.z );
		}
		else if( m_LineWidthUpdateCount == 2 )
		{
			// ラベルの所定の位置に描画されるように調整
			Vector3 posExplainLabel = m_ExplainLabel.transform.localPosition;
			// Stage 2 re-centres the label on its wrapped width; for example, a width of 540 puts
			// the label's left edge at x −270.
			posExplainLabel.x = - WidthString * 0.5f;
			m_ExplainLabel.transform.localPosition = posExplainLabel;
		}
		else if( m_LineWidthUpdateCount == 3 )
		{
			// ラベルの所定の位置に描画されるように調整
			// マウスポジションをもとに窓の位置を調整
			Reposition( m_MousePosition );
		}

		// 0 means idle. After stage 3 the counter keeps rising, so no stage runs again until
		// ResizeWindow sets it back to 1.
		if( m_LineWidthUpdateCount > 0)
		{
			// 更新回数
			m_LineWidthUpdateCount ++;
		}
	}

	/// <summary>
	/// スキルウィンドウをタップ
	/// </summary>
	/// <param name="title">スキル名</param>
	/// <param name="explanation">スキル説明文</param>
	/// <param name="mousePosition">タッチした位置</param>
	public void OnShow( string title, string explanation, Vector3 mousePosition )
	{
		// 非表示になっている場合は表示する
		gameObject.SetActive( true );

		// The check is against the label's current text. OnHide's callback clears that text, so
		// after a full hide the same explanation goes through the full layout again, while a quick
		// re-tap only re-shows it.
		if( IsSameString( explanation ) )
		{
			// 説明が変わっていない場合、すでに表示されているものを再表示
			m_Tween.isOn = true;
		}
		else
		{
			// 説明文をセット
			SetString( title, explanation );
			
			// ウィンドウサイズ調整
			ResizeWindow();

			// 表示アニメーション
			m_Tween.SetStartIn( m_Tween.type );
		}
		
		// タップした位置
		m_MousePosition = mousePosition;
	}

	/// <summary>
	/// タッチが離されたら説明を非表示にする
	/// </summary>
	public void OnHide()
	{
		// 縮小アニメーション
		m_Tween.isOn = false;

		// 縮小アニメが終わったら、初期化
		m_Tween.callWhenTweenOut = () => 
			{
				// 前回表示した文字列と改行幅を初期化
				m_ExplainLabel.text = string.Empty;
				// Clearing the text here is what makes the next OnShow see a different string.
				m_ExplainLabel.lineWidth = 0;

				// アクティブを非表示
				gameObject.SetActive( false );
			};
	}

	/// <summary>
	/// アクティブを切り替える
	/// </summary>
	/// <param name="isActive"></param>
	private void SetActive( bool isActive )
	{
		// スキル詳細を表示
		gameObject.SetActive( isActive );
	}

	/// <summary>
	/// 文字列をセット
	/// </summary>
	/// <param name="title">スキル名</param>
	/// <param name="explanation">スキル説明文</param>
	private void SetString( string title, string explanation )
	{
		// Text and lineWidth are cleared first, so the new text is measured unwrapped before
		// ResizeWindow decides whether to wrap it.
		m_ExplainLabel.text = string.Empty;
		m_ExplainLabel.lineWidth = 0;
		
		// 説明文に文字列をセット
		m_ExplainLabel.text = explanation;
		
		// スキル名に文字列をセット
		m_TitleLabel.text = title;

		// ウィンドウサイズ調整
		ResizeWindow();
	}
	
	/// <summary>
	/// ウィンドウサイズを文字列に合わせて調整する
	/// </summary>
	private void ResizeWindow()
	{
		// ラベルの所定の位置に描画されるように調整
		Vector3 posExplainLabel = m_ExplainLabel.transform.localPosition;
		// This first centring uses the unwrapped width; stage 2 of Update redoes it after
		// wrapping.
		posExplainLabel.x = - WidthString * 0.5f;
		m_ExplainLabel.transform.localPosition = posExplainLabel;

		// 説明文文字数はWIDTH_MAX_LABelを超えるかどうか
		if( WidthString > WIDTH_MAX_LABEL )
		{
			//横幅を固定にしておく
			m_ExplainWidth = WIDTH_MAX_LABEL;
		}
		else
		{
			//横幅指定なし
			m_ExplainWidth = 0;
		}

		// ラベルの幅を設定
		m_LineWidthUpdateCount = 1;

		// 説明文の行数に合わせた高さ
		float height = HEIGHT_MIN_BG;
		// This check measures the text before the stage-1 wrap width is applied; Update repeats
		// the same sizing afterwards.
		if( IsExplanationHeightOver2Line )
		{
			height -= m_ExplainLabel.transform.localScale.y;
			height += HeightString;
		}

		// Width = text width + 50, clamped to 250..590. Text 300 wide gives 350, text 150 gives
		// 250, and text 600 gives 590.
		float width = Mathf.Clamp( SPACE_BOARDER + WidthString, WIDTH_MIN_BG, WIDTH_MAX_BG );
		float heigthBg = Mathf.Max( HeightString, height );

		// 縦横変更
		m_BgSprite.transform.localScale = new Vector3( width, heigthBg, m_BgSprite.transform.localScale.z );
	}

	/// <summary>
	/// 同じ文字列が設定されているかどうか
	/// </summary>
	/// <param name="explanation"></param>
	private bool IsSameString( string explanation )
	{
		// A result of 0 means the label already shows this explanation.
		return string.Compare( m_ExplainLabel.text, explanation ) == 0 ;
	}

	/// <summary>
	/// タップした位置をもとにウィンドウの位置を調整する
	/// </summary>
	/// <param name="mousePosition"></param>
	private void Reposition( Vector3 mousePosition )
	{
		// Adjust width
		var halfWidthWindow 	= WidthWindow * 0.5f;
		float height 		= HeightWindow;

		// Keeps the window within 0..590 horizontally. For example, a window 300 wide tapped at x
		// 20 is centred at 150. Vertically it sits the window's height plus 30 above the tap, kept
		// between −1136 and −height.
		float xPosition = Mathf.Clamp( mousePosition.x, halfWidthWindow, WIDTH_MAX_BG - halfWidthWindow );
		float yPosition = Mathf.Clamp( mousePosition.y + height + SPACE_HEIGHT, -1136.0f, - height );

		// Set position
		m_Tween.WriteOrgPositionX( xPosition );
		// Writing the tween's origin makes the show animation settle at the new position.
		m_Tween.WriteOrgPositionY( yPosition );
	}
	
	// 窓の横幅
	public float WidthWindow { get { return m_BgSprite.transform.localScale.x; } }
	
	// 文字列の横幅
	public float WidthString { get { return m_ExplainLabel.relativeSize.x * m_ExplainLabel.transform.localScale.x; } }
	
	// 窓の縦幅
	public float HeightWindow { get { return m_BgSprite.transform.localScale.y; } }
	
	// 文字列の縦幅
	public float HeightString { get { return m_ExplainLabel.relativeSize.y * m_ExplainLabel.transform.localScale.y; } }

	public bool IsHeightOver3Line { get { return HeightString >= m_ExplainLabel.transform.localScale.y * 3; } }

	/// <summary>
	/// True when the text height reaches one line's scale plus 2 units, i.e. the text runs past a
	/// single line.
	/// </summary>
	public bool IsExplanationHeightOver2Line { get { return HeightString >= m_ExplainLabel.transform.localScale.y + 2; } }
}
