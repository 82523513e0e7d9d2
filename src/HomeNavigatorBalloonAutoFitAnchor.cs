/*
 * Balloon variant that fits its background to the text, then moves itself vertically so the
 * background's top, centre or bottom lands at a serialized height.
 */
using UnityEngine;


public class HomeNavigatorBalloonAutoFitAnchor : HomeNavigatorBalloon
{
    public enum CenterAnchorType
    {
        Top,
        Center,
        Bottom,
    }

    [SerializeField]
    private float m_centerHeight;

    [SerializeField]
    private CenterAnchorType m_anchorType;

    /// <summary>
    /// 吹き出しテキスト設定
    /// </summary>
    public override void SetText(string naviBalloon)
    {
        base.SetText(naviBalloon);
        AutoFit();
        AutoAdjust();
    }

    void AutoAdjust()
    {
        Vector3 pos = transform.localPosition;
        // Reads the first UISprite found on this object or its children.
        pos.y = ComputeHeight(GetComponentInChildren<UISprite>().transform.localScale.y);
        transform.localPosition = pos;
    }

    float ComputeHeight(float size)
    {
        // With centre height 100 and a sprite 60 tall, Top gives 40, Center 70 and Bottom 100.
        switch( m_anchorType )
        {
            case CenterAnchorType.Top:
                return m_centerHeight - size;

            case CenterAnchorType.Center:
                return m_centerHeight - size/2;

            case CenterAnchorType.Bottom:
            default:
                return m_centerHeight;
        }
    }
}
