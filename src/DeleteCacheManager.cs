/*
 * Runs a show/hide confirmation panel whose state is a set of bit flags: Hide or Show for the
 * visible side, Init once set up and Active while a tween runs. OnChange flips Hide and Show and
 * starts the tween with colliders off and Active set; the tween callbacks clear Active, turn
 * colliders back on after showing, then call the caller's tween actions.
 */
using UnityEngine;

public class DeleteCacheManager : MonoBehaviour {
    /// <summary>
    /// Values are distinct bits so several can be held at once; for example Hide with Init is 17,
    /// and after OnChange shows the panel, Show, Init and Active give 50.
    /// </summary>
    public enum State
    {
        Hide    = 1 << 0,
        Show    = 1 << 1,
        Init    = 1 << 4,
        Active  = 1 << 5,
    }

    //-- ボタンのイベント
    private System.Action m_ButtonOk        = null;
    private System.Action m_ButtonCancel    = null;

    //-- Tweenのイベント
    private System.Action m_TweenIn     = null;
    private System.Action m_TweenOut    = null;

    //-- Inspector
    [SerializeField] private Tween      m_Tween = null;
    [SerializeField] private UILabel    m_Body  = null;

    private State   m_State = State.Hide;

    public void Init()
    {
        if (IsState(State.Init))   return;

        SetState(State.Init);

        m_Tween.SetOnImmediate(false);
        m_Tween.callWhenTweenIn     = TweenIn;
        m_Tween.callWhenTweenOut    = TweenOut;
    }

    public void SetTweenEvent(System.Action tweenIn, System.Action tweenOut)
    {
        m_TweenIn   = tweenIn;
        m_TweenOut  = tweenOut;
    }

    public void SetButtonEvent(System.Action ok, System.Action cancel = null)
    {
        m_ButtonOk      = ok;
        m_ButtonCancel  = cancel;
    }

    public void SetBody(string body)
    {
        m_Body.text = body;
    }
    
    public bool OnChange()
    {
        Init();

        // Toggles are refused while a tween is running, so repeated taps cannot start a second
        // transition.
        if (IsState(State.Active))  return false;

        if (IsState(State.Hide))
        {
            ResetState(State.Hide);
            SetState(State.Show);
            SetTween(true);
            return true;
        }
        else if (IsState(State.Show))
        {
            ResetState(State.Show);
            SetState(State.Hide);
            SetTween(false);
            return true;
        }

        return false;
    }

    private void SetCollider(bool isOn)
    {
        var cols = GetComponentsInChildren<BoxCollider>();
        if (cols == null)   return;

        foreach (var col in cols)
        {
            col.enabled = isOn;
        }
    }

    private void SetTween(bool isOn)
    {
        if (m_Tween.isOn == isOn)   return;

        SetCollider(false);
        SetState(State.Active);

        m_Tween.isOn = isOn;
    }

    private void TweenIn()
    {
        SetCollider(true);
        ResetState(State.Active);

        if (m_TweenIn != null)  m_TweenIn();
    }
    private void TweenOut()
    {
        ResetState(State.Active);

        if (m_TweenOut != null) m_TweenOut();
    }

    private void SetState(State stat)
    {
        this.m_State |= stat;
    }

    private void ResetState(State stat)
    {
        this.m_State &= ~stat;
    }

    public bool IsState(State stat)
    {
        // True when any bit of stat is set, not only when all of them are.
        return (this.m_State & stat) > 0;
    }

    public void OnPressYes()
    {
        if (m_ButtonOk == null)    return;

        m_ButtonOk();
    }

    public void OnPressNo()
    {
        // Without a cancel handler, No simply hides the panel through OnChange.
        if (m_ButtonCancel == null)    OnChange();
        else                      m_ButtonCancel();
    }

}
