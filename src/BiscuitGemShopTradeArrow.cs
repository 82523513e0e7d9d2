/*
 * Arrow button with hold-to-repeat: a press fires the callback at once, after DELAY_TIME held it
 * fires again and then every TICK_TIME until release. The timer advances in FixedUpdate by the
 * fixed step, and the callback sends m_FuncName to the event target with this arrow's GameObject,
 * so the receiver can call ResetState to stop the repeat.
 */
using UnityEngine;
using System;

public class BiscuitGemShopTradeArrow : MonoBehaviour {
    private const float DELAY_TIME = 1f;
    private const float TICK_TIME = 0.05f;
    [SerializeField]
    private UISprite m_Bg;
    [SerializeField]
    private GameObject m_EventTarget;
    [SerializeField]
    private string m_FuncName;
	
    private State m_State;
    private Action m_TimerFunc;
    private float m_Timer = 0;
    enum State {
        None,
        Pressed
    }

    void FixedUpdate () {
        if (!IsState (State.Pressed))
            return;
        // Disabling the collider while held ends the repeat.
        if (!GetComponent<Collider>().enabled) {
            ResetState ();
            return;
        }
        UpdateTimer ();
        if (m_TimerFunc != null) {
            m_TimerFunc ();
        }
    }
    void OnPress (bool pressed) {
        if (pressed) {
            Callback ();
            ResetTimer ();
            SetState (State.Pressed);
            SetTimerFunc (UpdateTimerDelay);
        } else {
            ResetState ();
        }
    }

    /// <summary>
    /// Public so a listener can stop the repeat at a limit.
    /// </summary>
    public void ResetState () {
        m_State = State.None;
    }
    void SetState (State state) {
        m_State = state;
    }
    bool IsState (State state) {
        return m_State == state;
    }

    void ResetTimer () {
        m_Timer = 0;
    }
    void UpdateTimer () {
        m_Timer += Time.fixedDeltaTime;
    }

    void SetTimerFunc (Action func) {
        m_TimerFunc = func;
    }
    /// <summary>
    /// After the first delay it switches to the shorter tick, so later repeats come faster.
    /// </summary>
    void UpdateTimerDelay () {
        if (m_Timer >= DELAY_TIME) {
            ResetTimer ();
            Callback ();
            SetTimerFunc (UpdateTimerTick);
        }
    }
    void UpdateTimerTick () {
        if (m_Timer >= TICK_TIME) {
            ResetTimer ();
            Callback ();
        }
    }
    public void SetEnable (bool enable) {
        GetComponent<Collider>().enabled = enable;
        m_Bg.color = enable ? Color.white : Color.gray;
    }
    public void Callback () {
        GlobalObject Go = GlobalObject.instance;
        if (Go != null) {
            Go.PlaySe (SeName.button_select);
        }
        // Sent even when no GlobalObject exists; only the sound is skipped.
        m_EventTarget.SendMessage (m_FuncName, gameObject);
    }
}
