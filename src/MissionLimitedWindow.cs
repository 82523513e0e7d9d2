/*
 * Shows a scrolling window that lists a mission's limits. OnShow builds the text, slides the
 * window in, and after the tween calls back, enables the close button and runs the caller's
 * callback. The Set methods append lines to a shared StringBuilder, and SetInfo places the text
 * and decides whether scrolling is needed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class MissionLimitedWindow : MonoBehaviour
{
    private const int INVALID_SKILL = 0;

    [SerializeField]
    Tween m_Tween;
    [SerializeField]
    UILabel m_WndInfoLabel;
    [SerializeField]
    BoxCollider m_WndScrollCollider;
    [SerializeField]
    UIPanel m_WndPanel;
    [SerializeField]
    UIDraggablePanel m_WndDraggablePanel;
    [SerializeField]
    BoxCollider m_ButtonCollider;

    Vector3 m_CachePos;
    Vector4 m_CacheClip;

    bool IsInit { get; set; }
    /// <summary>
    /// Caches the panel's first position and clip only once, so SetInfo can undo any earlier
    /// scrolling.
    /// </summary>
    private void Init()
    {
        if (IsInit)
        {
            return;
        }
        IsInit = true;

        m_CachePos = m_WndPanel.transform.localPosition;
        m_CacheClip = m_WndPanel.clipRange;
    }

    // ウィンドウ表示
    public void OnShow(DungeonLimitedList limitedData, Action onEnd)
    {
        Init();
        SetInfo(limitedData);
        m_Tween.SetStartIn(m_Tween.type);
        m_ButtonCollider.enabled = false;
        m_Tween.callWhenTweenIn = () =>
        {
            m_ButtonCollider.enabled = true;
            onEnd();
        };
    }

    // レアリティ
    public void SetRare(StringBuilder sb, List<DungeonLimitedData> limitedData)
    {
        // Sorts by sign in descending order before appending, and data is shown minus one. The
        // caller's list is reordered in place.
        limitedData.Sort((x, y) => y.sign - x.sign);
        foreach (var limited in limitedData)
        {
            sb.Append((limited.data - 1) + Go.homeStringList.GetString((HomeMissionEnum)(450 + limited.sign)) + " ");
        }
        sb.AppendLine("\n");
    }

    // ユニットコスト値
    public void SetCost(StringBuilder sb, List<DungeonLimitedData> limitedData)
    {
        limitedData.Sort((x, y) => y.sign - x.sign);
        foreach (var limited in limitedData)
        {
            sb.Append(limited.data + Go.homeStringList.GetString((HomeMissionEnum)(450 + limited.sign)) + " ");
        }
        sb.AppendLine("\n");
    }

    public void SetUsableDoubleCharacter(StringBuilder sb, bool isDoubleCharackterOk)
    {
        var x = isDoubleCharackterOk ? 1 : 0;
        // Uses one string for each value of the flag: offset 500 when false, 501 when true.
        sb.Append(Go.homeStringList.GetString((HomeMissionEnum)(500 + x)) + "\n");
    }

    // 情報
    public void SetInfo(string info)
    {
        m_WndInfoLabel.text = info;

        // リセット
        m_WndPanel.clipRange = m_CacheClip;
        m_WndPanel.transform.localPosition = m_CachePos;

        // 縦の大きさ
        var size = m_WndInfoLabel.relativeSize;
        // The label's height in panel units is its relative size times its scale. Soft clipping
        // adds its softness on both top and bottom.
        var h = (size.y * m_WndInfoLabel.transform.localScale.y);
        if (m_WndPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            h += m_WndPanel.clipSoftness.y * 2f;
        }

        // If the text fits inside the clip height w, dragging is switched off and the scroll bar
        // is made invisible.
        if (h <= m_WndPanel.clipRange.w)
        {
            m_WndScrollCollider.enabled = false;
            m_WndDraggablePanel.verticalScrollBar.alpha = 0f;
        }
        else
        {
            m_WndScrollCollider.enabled = true;
            m_WndDraggablePanel.verticalScrollBar.alpha = 1f;
        }
    }

    // ウィンドウを消す
    public void OnHide(Action onEnd)
    {
        m_ButtonCollider.enabled = false;
        m_Tween.isOn = false;
        // Replaces any earlier tween-out callback, so only the last onEnd runs.
        m_Tween.callWhenTweenOut = () =>
        {
            onEnd();
        };
    }

    GlobalObject Go
    {
        get { return GlobalObject.instance; }
    }
}
