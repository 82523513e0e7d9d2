/*
 * Runs a speech balloon whose background tweens play in numbered stages and then fades in the text
 * label. BegineTween sets the stage number to 0 and plays every background tweener whose
 * tweenGroup equals it. Each finish lowers a count of running tweens, and when the count reaches
 * zero the next stage number is played. When a stage has no tweeners, the chain stops and the
 * label tweens play. AutoFit resizes the background to the wrapped text height and moves the label
 * to match its pivot.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeNavigatorBalloon : MonoBehaviour
{
    private const int INIT_GROUP_TWEEN_ID = 0;
    private const float MARGINE = 28f;
    private const float LOW_ROW = 1f;

	[SerializeField] private UISprite m_BalloonSprite;
	[SerializeField] private UILabel m_BalloonLabel;

    private int NumEventReference { get; set; }
    private int EventId { get; set; }

    // 吹き出しBG
    private List<UITweener> m_TweenSpriteList = new List<UITweener>();
    private List<UITweener> m_TweenLabelList = new List<UITweener>();

    public float BalloonSpriteLocalScaleY { get { return m_BalloonSprite.transform.localScale.y; }	}
	public float LocalPosisionY { get { return transform.localPosition.y; } set{ transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z); } }

	void Start()
	{
        // Unity runs Start after the first OnEnable, so that first OnEnable finds the lists empty.
        m_TweenSpriteList.AddRange(GetComponents<UITweener>());
        m_TweenLabelList.AddRange(m_BalloonLabel.GetComponents<UITweener>());
	}

    /// <summary>
    /// アクティブになったら通る処理
    /// </summary>
    public void OnEnable()
    {
        foreach (UITweener t_Tween in m_TweenSpriteList)
        {
            // 初期化ツイーンのみリセット
            if (t_Tween.tweenGroup == INIT_GROUP_TWEEN_ID)
            {
                CYSAREX.NguiCompatible.ResetTweener(t_Tween);
            }
        }
    }

    /// <summary>
    /// 非アクティブになったら通る処理
    /// </summary>
    public void OnDisable()
    {
        foreach (UITweener t_Tween in m_TweenSpriteList)
        {
            t_Tween.enabled = false;
        }
        foreach (UITweener t_Tween in m_TweenLabelList)
        {
            t_Tween.enabled = false;
        }
    }

    /// <summary>
    /// すごろくで吹き出し開始処理
    /// </summary>
    public void BegineTween()
    {
        // Counters are zeroed first, or a count left from an interrupted run would keep the chain
        // from advancing.
        ResetNumEventReference();
        ResetEventId();
        DispBalloon( true );
        // Label alpha goes to 0 so the text stays hidden until the label tweens run at the end of
        // the chain.
        ResetText();
        OnPlayTween();
    }

    /// <summary>
    /// すごろくで吹き出し終了処理
    /// </summary>
    public void FinishTween()
    {
        ResetNumEventReference();
        ResetEventId();
        DispBalloon( true );
        ResetText();
        OnPlayTweenReverse();
    }

    /// <summary>
    /// 表示・非表示。ツイーン判定を通らないので注意。
    /// </summary>
	public void DispBalloon(bool isDisp)
	{
		m_BalloonSprite.enabled = isDisp;
		m_BalloonLabel.enabled = isDisp;
	}

    /// <summary>
    /// 次のTween再生
    /// </summary>
    /// <returns></returns>
    private bool OnNextTween()
    {
        EventId++;
        return OnPlayTween();
    }

    /// <summary>
    /// Tween再生処理
    /// </summary>
    private bool OnPlayTween()
    {
        foreach (UITweener t_Tween in m_TweenSpriteList)
        {
            // EventId一致するTweenを再生
            if( t_Tween.tweenGroup == EventId )
            {
                // イベント数カウント
                NumEventReference ++;

                // 再生
                OnPlayTween( t_Tween, true );
            }
        }
        // False when no tweener has this stage number, which OnFinishedTweener treats as the end
        // of the chain.
        return NumEventReference != 0;// tweenを一つでも再生している
    }

    /// <summary>
    /// Tween再生処理(Reverse)
    /// </summary>
    private bool OnPlayTweenReverse()
    {
        foreach (UITweener t_Tween in m_TweenSpriteList)
        {
            // EventId一致するTweenを再生
            if (t_Tween.tweenGroup == EventId)
            {
                // イベント数カウント
                NumEventReference++;

                // 終了時の処理
                t_Tween.onFinished = new UITweener.OnFinished( OnFinishedTweener );

                // 逆再生
                t_Tween.Play(false);
            }
        }
        return NumEventReference != 0;// tweenを一つでも再生している
    }

    /// <summary>
    /// 再生
    /// </summary>
    /// <param name="isFoward"></param>
    private void OnPlayTween(UITweener tweener, bool isFoward)
    {
        tweener.ResetStart();// 開始オフセットの反映
        tweener.Reset();// 再生していても、元の場所から再生
        // Assignment replaces any earlier finish handler instead of adding one.
        tweener.onFinished = new UITweener.OnFinished(OnFinishedTweener);// 終了時の処理
        tweener.Play(isFoward);
    }

    /// <summary>
    /// Tween再生終了時の処理
    /// </summary>
    private void OnFinishedTweener(UITweener tweener)
    {
        // イベント数減算
        NumEventReference--;

        // EventId一致するTweenがまだ再生中はスキップ
        if( IsEventReference() ) { return ; }

        // 次のTween再生し、
        bool bNextPlay = OnNextTween();

        // 次のEventがない場合
        if (bNextPlay == false)
        {
            // Labelを再生
            foreach (UITweener t_Tween in m_TweenLabelList)
            {
                // Reset first so the label tweens start from their beginning on every run.
                t_Tween.Reset();
                t_Tween.Play(true);
            }
        }
    }

    /// <summary>
    /// Tween再生数リセット
    /// </summary>
    private void ResetNumEventReference()
    {
        NumEventReference = 0;
    }

    /// <summary>
    /// Tween再生数チェック
    /// </summary>
    private bool IsEventReference()
    {
        return NumEventReference > 0;// tweenを一つでも再生している
    }

    /// <summary>
    /// Tween再生数リセット
    /// </summary>
    private void ResetEventId()
    {
        EventId = 0;
    }

    /// <summary>
    /// 再生し直した時や非表示→表示した時にテキストが表示しっぱなしにならないようにする
    /// </summary>
    private void ResetText()
    {
        m_BalloonLabel.alpha = 0.0f;
    }

    /// <summary>
    /// 吹き出しテキスト設定
    /// </summary>
    public virtual void SetText(string naviBalloon)
    {
        m_BalloonLabel.text = naviBalloon;
    }

    protected void AutoFit()
    {
        // 指定幅でラップして改行数を拾います
        string text = m_BalloonLabel.font.WrapText( m_BalloonLabel.text, m_BalloonLabel.lineWidth / m_BalloonLabel.charSize, m_BalloonLabel.maxLineCount,
                                                    m_BalloonLabel.supportEncoding, m_BalloonLabel.symbolStyle, true );

        // 縦サイズを改行数から算出
        float low = m_BalloonLabel.font.CalculatePrintedSize( text, false, UIFont.SymbolStyle.None ).y;
        // Printed height is kept at least 1, so empty text still gives a non-zero background.
        low = Mathf.Max( LOW_ROW, low );

        // 縦サイズを吹き出し背景に反映
        Vector3 localScale = m_BalloonSprite.transform.localScale;
        // Height is text height times charSize plus a 28-unit margin above and below; height 2
        // with charSize 20 gives 40 + 56 = 96.
        localScale.y = low * m_BalloonLabel.charSize + MARGINE * 2;
        m_BalloonSprite.transform.localScale = localScale;

        // 配置調整
        Vector3 localPosition = m_BalloonLabel.transform.localPosition;
        localPosition.y = this.GetLabelPositionY( m_BalloonLabel.pivot, localScale.y );
        m_BalloonLabel.transform.localPosition = localPosition;

        // tweenのY位置調整
        Vector3 from = m_BalloonLabel.GetComponent<TweenPosition>().from;
        from.y = localPosition.y;
        m_BalloonLabel.GetComponent<TweenPosition>().from = from;

        Vector3 to = m_BalloonLabel.GetComponent<TweenPosition>().to;
        to.y = localPosition.y;
        m_BalloonLabel.GetComponent<TweenPosition>().to = to;
    }

    private float GetLabelPositionY(UIWidget.Pivot pivot, float bgSize)
    {
        // Bottom pivots sit one margin above the background's bottom, centre rows at half its
        // height, and top pivots one margin below its top; height 96 gives 28, 48 and 68.
        switch (pivot)
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                return MARGINE;
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Right:
                return bgSize / 2;
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                return bgSize - MARGINE;
        }
        // Any other pivot value gives -1.
        return -1;
    }
}
