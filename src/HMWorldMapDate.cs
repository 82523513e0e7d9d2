/*
 * Positions and animates a date display for a world map entry. Awake gathers only the TweenScale
 * components, and each one's tweenGroup sets its role: group 1 plays on OnShow, group -1 plays on
 * OnHide, and OnEnable disables all of them but resets only the group 1 ones. OnShow first places
 * the object through ResetPosition, so the show tween starts from the height that depends on
 * campaigns. The width and height properties report the label's size plus padding for layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class HMWorldMapDate : MonoBehaviour
{
    #region Constant
    private const int ID_TWEEN_IN = 1;
    private const int ID_TWEEN_OUT = -1;

    private const float DATE_LABEL_WIDTH_OFFSET = 12.0f;
    private const float DATE_LABEL_HEIGHT_OFFSET = 4.0f;

    private const float DEFAULT_Y = -30f;
    private const float DEFAULT_Y_EXIST_CAMPAIGN = -50f;
    private const float DEFAULT_Z = -14f;
    #endregion

    #region SerializeField
    [SerializeField]
    private UILabel m_DateLabel;
    #endregion

    #region Field
    private List<UITweener> m_TweenList = new List<UITweener>();
    #endregion

    #region Function
    private void Awake()
    {
        m_TweenList.AddRange(GetComponents<TweenScale>());
    }

    public void OnEnable()
    {
        foreach (UITweener tw in m_TweenList)
        {
            tw.enabled = false;

            if (tw.tweenGroup == ID_TWEEN_IN)
                CYSAREX.NguiCompatible.ResetTweener(tw);
        }
    }

    public void OnShow(bool existCampaign)
    {
        ResetPosition(existCampaign);

        foreach (UITweener tw in m_TweenList)
        {
            if (tw.tweenGroup == ID_TWEEN_IN)
            {
                tw.ResetStart();
                tw.Reset();

                tw.Play(true);
            }
        }
    }

    public void OnHide()
    {
        foreach (UITweener tw in m_TweenList)
        {
            if (tw.tweenGroup == ID_TWEEN_OUT)
            {
                tw.ResetStart();
                tw.Reset();
                tw.Play(true);
            }
        }
    }

    public void Initialize(Vector2 localPosition, HMWorldMapSelectUI.InfoAnchor anchor)
    {
        // Only x and y come from the argument; the label keeps its current z.
        m_DateLabel.transform.localPosition = new Vector3(localPosition.x, localPosition.y, m_DateLabel.transform.localPosition.z);
    }

    public void ResetPosition(bool existCampaign)
    {
        // With a campaign the display sits lower, at y -50 instead of -30; x is always 0 and z is
        // always -14.
        transform.localPosition = new Vector3(0, existCampaign ? DEFAULT_Y_EXIST_CAMPAIGN : DEFAULT_Y, DEFAULT_Z);
    }

    public void SetDateLabel(string text)
    {
        (m_DateLabel as UILabel).text = text;
    }

    public Vector3 DateCenter
    {
        get
        {
            return this.transform.localPosition;
        }
    }

    public float DateWidth
    {
        get
        {
            // Label scale times relative size gives the rendered width, plus 12 of padding; a
            // scale of 20 with relativeSize.x of 3 gives 72.
            return m_DateLabel.transform.localScale.x * m_DateLabel.relativeSize.x + DATE_LABEL_WIDTH_OFFSET;
        }
    }

    public float DateHeight
    {
        get
        {
            return m_DateLabel.transform.localScale.y * m_DateLabel.relativeSize.y + DATE_LABEL_HEIGHT_OFFSET;
        }
    }
    #endregion
}
