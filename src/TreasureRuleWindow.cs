/*
 * Rule window that tweens in and out. OnShow fills the title and rule text and restores the panel
 * position and clip range saved on the first call. It enables the button collider only once the
 * tween-in finishes, then calls onEnd. OnHide disables the collider right away, turns the tween
 * off and calls onEnd when the tween-out ends.
 */
using System;
using UnityEngine;

public class TreasureRuleWindow : MonoBehaviour
{
    [SerializeField] private Tween          m_Tween;
    [SerializeField] private UILabel        m_WndTitleLabel;
    [SerializeField] private UILabel        m_WndInfoLabel;
    [SerializeField] private BoxCollider    m_WndScrollCollider;
    [SerializeField] private UIPanel        m_WndPanel;
    [SerializeField] private UIDraggablePanel m_WndDraggablePanel;
    [SerializeField] private BoxCollider    m_ButtonCollider;
    [SerializeField] private UIScrollBar    m_ScrollBar;
    private Vector3 m_CachePos;
    private Vector4 m_CacheClip;
    private static GlobalObject Go { get { return GlobalObject.instance; } }

    private bool IsInit { get; set;}

    private void Init()
    {
        if (IsInit)
            return;
        IsInit = true;
        // Saved once, so each OnShow starts the scroll panel from its initial position instead of
        // where the last drag left it.
        m_CachePos  =  m_WndPanel.transform.localPosition;
        m_CacheClip = m_WndPanel.clipRange;
    }

    public void OnShow(Action onEnd)
    {
        Init();
        SetInfo();

        m_Tween.SetStartIn(m_Tween.type);
        m_ButtonCollider.enabled = false;
        m_Tween.callWhenTweenIn = () =>
        {
            m_ButtonCollider.enabled = true;
            onEnd();
        };
    }

    private void SetInfo()
    {
        m_WndTitleLabel.text = Go.homeStringList.GetString(HomeTreasureHunterEnum.Title_RuleWindow);
        m_WndInfoLabel.text  = Go.GetTreasureHunterRule();
        m_WndPanel.clipRange = m_CacheClip;
        m_WndPanel.transform.localPosition = m_CachePos;
        // Text height plus both soft-clip edges decides scrolling. For example, a label 300 tall
        // with softness 10 needs 320, so a clip height of 300 turns on the scroll collider and
        // shows the scroll bar.
        float dispHeight = m_WndInfoLabel.relativeSize.y * m_WndInfoLabel.transform.localScale.y;
        if (m_WndPanel.clipping == UIDrawCall.Clipping.SoftClip)
            dispHeight += m_WndPanel.clipSoftness.y * 2f;
        if (dispHeight > m_WndPanel.clipRange.w)
        {
            m_WndScrollCollider.enabled = true;
            m_WndDraggablePanel.verticalScrollBar.alpha = 1f;
        }
        else
        {
            m_WndScrollCollider.enabled = false;
            m_WndDraggablePanel.verticalScrollBar.alpha = 0f;
        }
    }

    public void OnHide(Action onEnd)
    {
        m_ButtonCollider.enabled = false;
        m_Tween.isOn = false;
        m_Tween.callWhenTweenOut = () =>
        {
            onEnd();
        };
    }

    public bool IsOn { get { return m_Tween.isOn; } }
    public bool IsActive { get { return m_Tween.IsActive; } }
    public bool IsAlive { get { return m_Tween.isAlive; } }
}
