/*
 * Shows a mission name on a background plate that resizes to fit the text, and animates the panel
 * in and out with every tweener on the object. SetMissionName must run before InfoWidth or
 * InfoHeight is read, since those measure the resized plate. IsOpen is set by OnShow and cleared
 * by OnEnable, so OnHide reverses the tweens only once per show.
 */
using System.Collections.Generic;
using UnityEngine;

public class HMWorldMapInfo : MonoBehaviour
{
    private const float LABEL_WIDTH_OFFSET = 16.0f;
    private const float LABEL_HEIGHT_OFFSET = 8.0f;

    [SerializeField]
    private UISprite m_Bg;

    [SerializeField]
    private UILabel m_MissionName;

    private List<UITweener> m_TweenList = new List<UITweener>();

    private bool IsOpen { get; set; }

    private void Awake()
    {
        m_TweenList.AddRange(GetComponents<UITweener>());
    }

    public void OnEnable()
    {
        IsOpen = false;

        foreach (UITweener tw in m_TweenList)
        {
            tw.enabled = false;

            CYSAREX.NguiCompatible.ResetTweener(tw);
        }
    }

    public void SetMissionName(string missionName)
    {
        m_MissionName.text = missionName;
        float bgW;
        {
            var s = m_MissionName.transform.localScale;
            // Plate width is the label's rendered width plus 16 of padding; a label with scale 18
            // and relativeSize.x of 5 gives 106. The height adds 8.
            bgW = s.x * m_MissionName.relativeSize.x + LABEL_WIDTH_OFFSET;
        }
        float bgH = m_MissionName.transform.localScale.y * m_MissionName.relativeSize.y + LABEL_HEIGHT_OFFSET;

        m_Bg.transform.localScale = new Vector3(bgW, bgH, 1f);
    }

    public string GetMissionName()
    {
        return m_MissionName.text;
    }

    public void OnShow()
    {
        foreach (UITweener tw in m_TweenList)
        {
            tw.ResetStart();
            tw.Reset();

            tw.Play(true);
        }

        IsOpen = true;
    }

    public void OnHide()
    {
        if (!IsOpen)
            return;
        IsOpen = false;

        foreach (UITweener tw in m_TweenList)
        {
            tw.Play(false);
        }
    }

    public void Initialize(Vector3 localPosition, HMWorldMapSelectUI.InfoAnchor anchor)
    {
        foreach (UITweener tw in m_TweenList)
        {
            CYSAREX.NguiCompatible.ResetTweener(tw);
        }

        // The Vector3 narrows to a Vector2 here, so its z is dropped and the panel keeps its own
        // z.
        SetPosition(localPosition, anchor);
    }

    private void SetPosition(Vector2 localPosition, HMWorldMapSelectUI.InfoAnchor anchor)
    {
        Vector3 offset = new Vector3(localPosition.x, localPosition.y, this.transform.localPosition.z);
        this.transform.localPosition = offset;
    }

    public float InfoWidth
    {
        get
        {
            // Measured from the plate, not the label, so the result includes the padding added in
            // SetMissionName.
            return m_Bg.transform.localScale.x * m_Bg.relativeSize.x;
        }
    }
    public float InfoHeight
    {
        get
        {
            return m_Bg.transform.localScale.y * m_Bg.relativeSize.y;
        }
    }
}
