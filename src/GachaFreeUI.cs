/*
 * Shows an explanation label over a background sprite, with an optional bonus sprite. Each public
 * setter activates the object, writes the text and, when it is too wide, shrinks the label's scale
 * to fit the background width. It then restarts the open tween, whose finish message can start the
 * accent tween.
 */
using UnityEngine;

public class GachaFreeUI : MonoBehaviour
{
	#region 直接参照しないもの

	// 直接参照するものからそれを参照するもの・Eventされるもの

	/// <summary>
	/// 文字が左右の両端から、合わせて80pixcel離れて配置される
	/// </summary>
	private const int SPACE_WIDTH = 80;

	private const int DEFAULT_SIZE_FONT = 25;

	private const int MINIMUM_SIZE_FONT = 18;

	#endregion 直接参照しないもの

	#region 直接参照するもの

	[SerializeField]
	private UISprite m_BgSprite;

	[SerializeField]
	private UISprite m_OmakeSprite;

	[SerializeField]
	private GameObject m_Root;

	[SerializeField]
	private UILabel m_ExpLabel;

	[SerializeField]
	private UITweener m_OpenTween;

	[SerializeField]
	private UITweener m_AccentTween;

	#endregion 直接参照するもの

	#region パブリック関数

	public void SetEnableOmake( string explanation )
	{
		SetEnableOmake( true );
		SetEnableCampaign( explanation, false );
	}

	public void SetEnableFree( string explanation, bool isAccent )
	{
		SetEnableOmake( false );
		SetEnableCampaign( explanation, isAccent );
	}

	public void SetDisable()
	{
		SetEnable( false );
	}

	#endregion パブリック関数


	#region プライベート関数
	private void SetEnableCampaign( string explanation, bool isAccent = false )
	{
		SetEnable( true );
		// キャンペーン用の場合
		m_ExpLabel.text = explanation;
		// Both this check and the shrink branch read relativeSize of the text just assigned.
		// Example: background width 400 gives MaxWidth 320, and relativeSize.x 12 gives
		// WidthString 300, so it fits and the scale stays 25.
		if( WidthString < MaxWidth )
		{
			// サイズ変更はしない
			m_ExpLabel.gameObject.transform.localScale = new Vector3( DEFAULT_SIZE_FONT, DEFAULT_SIZE_FONT, 1.0f );
		}
		else
		{
			// サイズ変更が必要なのなら計算して差し込む
			int linePix = Mathf.Max( 1, Mathf.CeilToInt( m_ExpLabel.relativeSize.x ) );
			// Integer division spreads the free width over the text's relative width, with 18 as
			// the floor. MaxWidth 320 and linePix 16 give 20, while linePix 20 gives 16, which is
			// raised to 18.
			int size = Mathf.Max( MaxWidth / linePix, MINIMUM_SIZE_FONT );
			m_ExpLabel.gameObject.transform.localScale = new Vector3( size, size, 1.0f );
		}
		BeginTween( isAccent );
	}

	private void SetEnableOmake( bool enable )
	{
		m_OmakeSprite.enabled = enable;
	}

	private void SetEnable( bool enabled )
	{
		if( gameObject.activeSelf == enabled ) return;
		gameObject.SetActive( enabled );
	}

	private void BeginTween( bool isAccent )
	{
		m_OpenTween.eventReceiver = gameObject;
		// When the open tween finishes, OnPlayAccent is reached by this name; an empty name leaves
		// the accent tween stopped.
		m_OpenTween.callWhenFinished = isAccent ? "OnPlayAccent" : string.Empty;
		OnPlayTween( m_OpenTween, true );

		// The accent tween stays disabled during the open tween until OnPlayAccent enables and
		// restarts it.
		m_AccentTween.enabled = false;
	}

	private void OnPlayTween( UITweener tweener, bool isFoward )
	{
		tweener.ResetStart();
		tweener.Reset();
		tweener.Play( isFoward );
	}

	private void OnPlayAccent()
	{
		m_AccentTween.enabled = true;
		CYSAREX.NguiCompatible.ResetTweener( m_AccentTween );
		OnPlayTween( m_AccentTween, true );
	}
	#endregion プライベート関数

	#region 計算値

	private int WidthString
	{
		get
		{
			return ( int )(m_ExpLabel.relativeSize.x * DEFAULT_SIZE_FONT);
		}
	}

	private int MaxWidth
	{
		get
		{
			// label最大幅 - 余白
			return ( int )(m_BgSprite.gameObject.transform.localScale.x - SPACE_WIDTH);
		}
	}

	#endregion 計算値
}
