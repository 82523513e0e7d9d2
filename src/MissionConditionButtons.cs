/*
 * Shows the Tokkou and Limited buttons for the current mission condition. OnUpdate stores the
 * condition and then shows or hides them. The buttons stay unclickable until the slide-in tween
 * ends.
 */
using UnityEngine;

public class MissionConditionButtons : MonoBehaviour
{
    public enum Condition
    {
        None = 0,       // では無い
        Tokkou = 1,     // とくしゅ
        Limited = 2,    // げんてい
    }

    [SerializeField]
    Tween m_Tween;
    [SerializeField]
    UIGrid m_Grid;
    [SerializeField]
    GameObject m_TokkouButton;
    [SerializeField]
    GameObject m_LimitedButton;

    Condition m_Condition;

    // 更新
    void SetCondition(Condition condition)
    {
        m_Condition = condition;
    }

    bool IsAnyCondition()
    {
        return m_Condition != Condition.None;
    }

    /// <summary>
    /// Tests bits, so a value with both bits set would show both buttons.
    /// </summary>
    bool IsCondition(Condition condition)
    {
        return (m_Condition & condition) > 0;
    }

    void UpdateEnable(GameObject gobj, Condition condition)
    {
        var enable = IsCondition(condition);
        gobj.SetActive(enable);
    }

    void UpdateCollider(GameObject gobj, bool enable)
    {
        gobj.GetComponent<Collider>().enabled = enable;
    }

    // 表示更新
    public void OnUpdate(Condition condition)
    {
        SetCondition(condition);
        if (IsAnyCondition())
        {
            OnShow();
        }
        else
        {
            OnHide();
        }
    }

    // 表示
    public void OnShow()
    {
        // The grid is laid out again after the buttons are toggled, so that only the active
        // buttons take slots.
        m_Tween.SetStartIn(m_Tween.type);
        UpdateEnable(m_TokkouButton, Condition.Tokkou);
        UpdateEnable(m_LimitedButton, Condition.Limited);
        m_Grid.Reposition();
        UpdateCollider(m_TokkouButton, false);
        UpdateCollider(m_LimitedButton, false);
        // Colliders turn on only when the tween-in callback fires, which keeps a half-shown button
        // from taking taps.
        m_Tween.callWhenTweenIn = () =>
        {
            UpdateCollider(m_TokkouButton, true);
            UpdateCollider(m_LimitedButton, true);
        };
    }

    public void OnHide()
    {
        // The stored condition is reused here, so OnHide reached through OnUpdate with None
        // deactivates both buttons.
        UpdateEnable(m_TokkouButton, Condition.Tokkou);
        UpdateEnable(m_LimitedButton, Condition.Limited);
        UpdateCollider(m_TokkouButton, false);
        UpdateCollider(m_LimitedButton, false);
        m_Tween.isOn = false;
    }
}
