/*
 * Cycles a group of tweened objects through draw phases, turning on only the tweens tagged with
 * the current phase. Start wraps each configured object's Tween in a MyTween, adding a Tween
 * component where none exists. It also attaches a trigger collider and a UIButtonMessage that
 * sends "SwitchParameter" to this object on click, then applies the default phase. Each later
 * OnEnable resets the phase to Init and advances it to General without a sound. Switching is
 * ignored while any tween is still active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// パラメータグラフ表示用クラス
public class ParameterGraphSwitcher : MonoBehaviour
{
    //切替・初期化用情報変数
    public bool m_isDrawGroup;
    /// <summary>
    /// The phase applied in Start; later enables restart from General instead.
    /// </summary>
    public DrawPhase m_defaultPhase;
    DrawPhase m_phase;
    /// <summary>
    /// Unity calls OnEnable before the first Start, so this flag stops OnEnable from acting before
    /// the tween list exists.
    /// </summary>
    bool m_isStart;


    public List<AddTweenSettingData> m_parameter = new List<AddTweenSettingData>();
    List<MyTween> m_tweenList = new List<MyTween>();


    void Start()
    {
        m_tweenList.Clear();
        m_phase = m_defaultPhase;
        AddTween(m_parameter, m_tweenList);     // Tween情報追加
        AddButton(m_parameter); // ボタンへの切り替え関数追加
        TweenSetOn(m_tweenList, m_phase);   // TweenへのOn情報追加

        m_isStart = true;
    }

    void OnEnable()
    {
        if(!m_isStart)
        {
            return;
        }

        m_phase = DrawPhase.Init;
        SwitchParameter(false);

    }

    void AddTween(List<AddTweenSettingData> list, List<MyTween> AddList)
    {
        foreach (var l in list)
        {
            // An existing Tween is reused, and one is added only when the object has none.
            var m_twLine = l.Obj.GetComponent<Tween>();
            if (m_twLine == null)
            {
                m_twLine = l.Obj.AddComponent<Tween>();
            }

            m_twLine.isAutoPanelEnable = false;
            m_twLine.isAutoColors = false;
            m_twLine.type = l.Type;

            // Each wrapper keeps the tween together with the phase in which it is on.
            AddList.Add(new MyTween(m_twLine, l.DrawPhase));
        }
    }

    void AddButton(List<AddTweenSettingData> list)
    {
        foreach (var l in list)
        {
            if (!l.AttachButton)
            {
                continue;
            }

            //ボタンコライダー追加
            var m_collider = l.Obj.AddComponent<BoxCollider>();
            // The collider is a trigger, so it takes clicks without taking part in physics
            // collisions.
            m_collider.isTrigger = true;
            // The size is the touch size scaled per axis by the parent scale rate, with z left at
            // 0; for example, 100×40 at 0.5×0.5 gives 50×20.
            m_collider.size = new Vector3(l.ColliderSize.x, l.ColliderSize.y);

            //クリックメッセージ追加
            var m_buttonMes = l.Obj.AddComponent<UIButtonMessage>();
            m_buttonMes.target = gameObject;
            // The message is sent by name to the parameterless overload, so clicks play the button
            // sound.
            m_buttonMes.functionName = "SwitchParameter";
            m_buttonMes.trigger = UIButtonMessage.Trigger.OnClick;
        }
    }

    // Tween制御用
    void TweenSetOn(List<MyTween> list, DrawPhase phase)
    {
        foreach (var l in list)
        {
            l.SetOn(phase);
        }
    }

    void SwitchParameter()
    {
        SwitchParameter(true);
    }

    void SwitchParameter(bool isSeOn)
    {
        // A click during a running transition is dropped, so the phase advances only once the
        // tweens have settled.
        if (isActiveTween())
        {
            return;
        }

        // 値の暴走リセット
        TweenAssistUtil.ResetParam(this.gameObject.name);

        // 切り替え判定 ++ && Repeat
        int count = !m_isDrawGroup ? (int)DrawPhase.LengthExceptGroup : (int)DrawPhase.Length;
        // count is 2 without the group phase and 3 with it. From Hidden (1), 2 mod 2 gives General
        // when groups are off, and 2 mod 3 gives Group when they are on. From Init (-1), the
        // result is General (0).
        m_phase = (DrawPhase)Mathf.Repeat((int)m_phase + 1, count);

        // 個々のTween制御
        foreach (var l in m_tweenList)
        {
            l.IsOn(m_phase);
        }

        if (isSeOn)
        {
            GlobalObject.instance.PlaySe(SeName.button_select);
        }
    }

    bool isActiveTween()
    {
        // Returns true at the first active tween and false for an empty list.
        bool isActive = false;

        foreach (var l in m_tweenList)
        {
            if (!l.IsActive)
            {
                continue;
            }

            isActive = true;
            break;
        }

        return isActive;
    }

    [Serializable]
    public class AddTweenSettingData
    {
        [SerializeField]
        GameObject m_addTarget;
        [SerializeField]
        Tween.Type m_type;
        [SerializeField]
        DrawPhase m_drawPhase;

        [SerializeField]
        bool m_isAttachButton;
        [SerializeField]
        Vector2 m_touchSize;
        [SerializeField]
        Vector2 m_parentScaleRate;

        public GameObject Obj { get { return m_addTarget; } }
        public Tween.Type Type { get { return m_type; } }
        /// <summary>
        /// Computed on each read from the two serialized vectors.
        /// </summary>
        public Vector2 ColliderSize { get { return new Vector2(m_touchSize.x * m_parentScaleRate.x, m_touchSize.y * m_parentScaleRate.y); } }
        public bool AttachButton { get { return m_isAttachButton; } }
        public DrawPhase DrawPhase { get { return m_drawPhase; } }

        public bool isDraw(DrawPhase nowPhase)
        {
            return nowPhase == m_drawPhase;
        }
    }

    [Serializable]
    public class MyTween //Tweenを自由に切り替えるためのラッパ
    {
        Tween m_tween;
        DrawPhase m_phase;

        public MyTween(Tween tw, DrawPhase dp)
        {
            m_tween = tw;
            m_phase = dp;
        }
        public void IsOn(DrawPhase dp)
        {
            // Sets isOn true only for the tween whose phase matches, and false for all others.
            m_tween.isOn = (m_phase == dp);
        }

        public void SetOn(DrawPhase dp)
        {
            m_tween.SetOn(isDraw(dp));
        }

        public bool isDraw(DrawPhase dp)
        {
            return m_phase == dp;
        }

        public bool IsActive { get { return m_tween.IsActive; } }

    }

    public enum DrawPhase
    {
        General,    //  パラメータ
        Hidden,     //  かくしパラメータ
        Group,      //  系統

        Length,
        /// <summary>
        /// Equals 2, so the cycle stops before Group when group display is off.
        /// </summary>
        LengthExceptGroup = Length - 1,  // 系統抜き

        /// <summary>
        /// -1 makes the next advance land on General (0).
        /// </summary>
        Init = -1,

    }
}
