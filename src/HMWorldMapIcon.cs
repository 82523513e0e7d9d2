/*
 * Drives a world map icon's show and hide animations and reports clicks and the end of hiding to
 * whoever sets OnClickEvent and OnHideEvent. OnShow and OnHide each reset a counter, disable the
 * collider, and add one to the counter for each tweener they start, with every tweener's
 * onFinished pointing at a handler that counts down. Only when the count reaches zero does the
 * show handler re-enable the collider, or the hide handler raise OnHideEvent, so each fires once
 * per call, after the last tween ends. One number sprite shows either a stage number or a dungeon
 * icon type, whichever setter ran last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HMWorldMapIcon : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    private UISprite m_MapSprite;

    [SerializeField]
    private UISprite m_NumSprite;

    [SerializeField]
    private UISprite m_newSprite;

    #endregion

    #region Field

    private List<UITweener> m_TweenList = new List<UITweener>();

    #endregion

    #region Proterty

    /// <summary>
    /// Count of tweens from the latest OnShow or OnHide that have not finished yet; both set it to
    /// zero before counting, so leftovers from an earlier run are dropped.
    /// </summary>
    private int NumEventReference { get; set; }

    public Action OnClickEvent { get; set; }

    public Action OnHideEvent { get; set; }

    #endregion

    #region Function

    private void Awake()
    {
        m_TweenList.AddRange(GetComponents<UITweener>());
    }

    public void OnEnable()
    {
        foreach (UITweener tw in m_TweenList)
        {
            tw.enabled = false;

            CYSAREX.NguiCompatible.ResetTweener(tw);
        }
    }

    private void SetEnableCollider(bool isEnable)
    {
        GetComponent<Collider>().enabled = isEnable;
    }

    public void OnShow()
    {
        ResetNumEventReference();

        // The collider stays off until all show tweens finish, so the icon takes no clicks during
        // the animation. With no tweeners the count never drops and the collider stays off.
        SetEnableCollider(false);

        foreach (UITweener tw in m_TweenList)
        {
            NumEventReference += 1;

            tw.ResetStart();
            tw.Reset();

            tw.onFinished = OnAfterShow;
            tw.Play(true);
        }
    }

    private void OnAfterShow(UITweener tweener)
    {
        NumEventReference -= 1;

        if (NumEventReference > 0)
            return;

        SetEnableCollider(true);
    }

    public void OnHide()
    {
        ResetNumEventReference();

        SetEnableCollider(false);

        foreach (UITweener tw in m_TweenList)
        {
            NumEventReference += 1;

            tw.onFinished = OnAfterHideTween;

            // Playing backward runs each show tween in reverse from where it currently is.
            tw.Play(false);
        }
    }

    private void OnAfterHideTween(UITweener tweener)
    {
        NumEventReference -= 1;

        if (NumEventReference > 0)
            return;

        if (OnHideEvent != null)
            OnHideEvent.Invoke();
    }

    public void Initialize()
    {
    }

    public void SetPosition(Vector3 localPosition)
    {
        transform.localPosition = localPosition;
    }

    public void SetColor(Color color)
    {
        var tc = m_MapSprite.GetComponent<TweenColor>();
        if (tc != null)
            tc.to = color;
    }

    public void SetNumber(int index)
    {
        // Only indices 0 to 4 show a number; any other value, negatives included, hides the
        // sprite.
        if (0 <= index && index < 5)
        {
            m_NumSprite.gameObject.SetActive(true);

            m_NumSprite.spriteName = HMStageManager.GetNumSpriteName(index);

            // The sprite is sized to 1.5 times its atlas size, so an outer rectangle of 20 by 24
            // gives a scale of 30 by 36. The number sits 4 units up, while SetIconType centres its
            // icon at 0.
            float scale = 1.5f;

            float spriteWidth = m_NumSprite.atlas.GetSprite(m_NumSprite.spriteName).outer.width * scale;
            float spriteHeight = m_NumSprite.atlas.GetSprite(m_NumSprite.spriteName).outer.height * scale;

            m_NumSprite.transform.localScale = new Vector3(spriteWidth, spriteHeight, 1f);

            m_NumSprite.transform.localPosition = new Vector3(0, 4f, m_NumSprite.transform.localPosition.z);
        }
        else
        {
            m_NumSprite.gameObject.SetActive(false);
        }
    }

    public void SetIconType(DungeonIcon iconType)
    {
        if (iconType == DungeonIcon.None)
        {
            m_NumSprite.gameObject.SetActive(false);
        }
        else
        {
            m_NumSprite.gameObject.SetActive(true);

            m_NumSprite.spriteName = HMStageManager.GetIconSpriteName((int)iconType);

            float scale = 1.5f;

            float spriteWidth = m_NumSprite.atlas.GetSprite(m_NumSprite.spriteName).outer.width * scale;
            float spriteHeight = m_NumSprite.atlas.GetSprite(m_NumSprite.spriteName).outer.height * scale;

            m_NumSprite.transform.localScale = new Vector3(spriteWidth, spriteHeight, 1f);

            m_NumSprite.transform.localPosition = new Vector3(0, 0f, m_NumSprite.transform.localPosition.z);
        }
    }

    public void SetNew(bool enable)
    {
        m_newSprite.gameObject.SetActive(enable);
    }

    private void OnClick()
    {
        if (OnClickEvent != null)
            OnClickEvent.Invoke();
    }

    private void ResetNumEventReference()
    {
        NumEventReference = 0;
    }

    public Vector3 IconCenter
    {
        get
        {
            return this.transform.localPosition;
        }
    }

    public float IconWidth
    {
        get
        {
            return m_MapSprite.transform.localScale.x * m_MapSprite.relativeSize.x;
        }
    }

    public float IconHeight
    {
        get
        {
            return m_MapSprite.transform.localScale.y * m_MapSprite.relativeSize.y;
        }
    }
    #endregion
}
