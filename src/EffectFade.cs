/*
 * Plays a colour fade on one UI sprite by driving the iTweenEvent components found under a
 * serialized target. Awake caches the events and the sprite, and resets the target through its
 * EffectReseter. The shorter Play overloads fill in a default of black or 0.5 seconds and end in
 * the four-argument Play. That Play sets the sprite's starting alpha and starts every tween named
 * for the chosen direction. Awake must have found a target before Play is called, since the cached
 * sprite and event list are set only there.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクトフェード
/// </summary>
public class EffectFade : MonoBehaviour
{
    /// <summary> フェードイン用トゥイーン名 </summary>
    const string FADE_IN_TWEEN_NAME = "FadeIn";
    /// <summary> フェードアウト用トゥイーン名 </summary>
    const string FADE_OUT_TWEEN_NAME = "FadeOut";
    /// <summary> デフォルトフェードカラー </summary>
    readonly Color DEFAULT_FADE_COLOR = Color.black;
    /// <summary> デフォルトフェードタイム </summary>
    const float DEFAULT_FADE_TIME = 0.5f;

    /// <summary> フェードターゲット </summary>
    [SerializeField]
    private GameObject m_fadeTarget;

    /// <summary> トゥイーンイベントリスト </summary>
    private iTweenEvent[] m_eventList;
    /// <summary> フェードターゲット </summary>
    private UISprite m_target;

    void Awake()
    {
        // With no target assigned, the caches stay null and nothing is reset.
        if (m_fadeTarget == null)
        {
            return;
        }

        // Includes events on the target itself and on all its children; Play filters them by tween
        // name.
        m_eventList = m_fadeTarget.GetComponentsInChildren<iTweenEvent>();
        // The target must carry an EffectReseter; Initialize restores its transform and colour and
        // removes any iTween components left from an earlier run.
        m_fadeTarget.GetComponent<EffectReseter>().Initialize();
        m_target = m_fadeTarget.GetComponent<UISprite>();
    }

    void OnDestroy()
    {
        this.m_fadeTarget = null;
        this.m_eventList = null;
        this.m_target = null;
    }

    //============================================================
    //<T>Play初期化関数</T>
    //<P>トゥイーンをデフォルトカラー、デフォルトタイムで再生して初期化する関数</P>
    //[Params] isFadeIn : フェードイン、true=フェードイン false=フェードアウト
    //============================================================
    public void Play(bool isFadeIn)
    {
        Play(DEFAULT_FADE_COLOR, DEFAULT_FADE_TIME, isFadeIn);
    }

    //============================================================
    //<T>Play初期化関数</T>
    //<P>トゥイーンを任意カラーで指定したタイムで再生して初期化する関数</P>
    //[Params] setColor :任意のフェードカラー
    //         isFadeIn :フェードイン、true=フェードイン false=フェードアウト
    //============================================================
    public void Play(Color setColor, bool isFadeIn)
    {
        Play(setColor, DEFAULT_FADE_TIME, isFadeIn);
    }

    //============================================================
    //<T>Play初期化関数</T>
    //<P>トゥイーンをデフォルトカラーで指定したタイムで再生して初期化する関数</P>
    //[Params] time     :指定したタイム
    //         isFadeIn :フェードイン、true=フェードイン false=フェードアウト
    //============================================================
    public void Play(float time, bool isFadeIn)
    {
        Play(DEFAULT_FADE_COLOR, time, isFadeIn);
    }

    //============================================================
    //<T>Play初期化関数</T>
    //<P>トゥイーンを指定したカラー、タイムで再生して初期化する関数</P>
    //[Params] setColor :任意のフェードカラー
    //         time     :指定したタイム
    //         isFadeIn :フェードイン、true=フェードイン false=フェードアウト
    //============================================================
    public void Play(Color setColor, float time, bool isFadeIn)
    {
        string twName = isFadeIn ? FADE_IN_TWEEN_NAME : FADE_OUT_TWEEN_NAME;
        // Only the RGB of setColor is used: fade-in starts fully opaque and fade-out fully
        // transparent, e.g. Color.red with isFadeIn true becomes (1, 0, 0, 1).
        m_target.color = isFadeIn ?
            new Color(setColor.r, setColor.g, setColor.b, 1) :
            new Color(setColor.r, setColor.g, setColor.b, 0);

        // All matching events are played, not just the first; if none carries the name, the sprite
        // colour still changes but no tween runs.
        foreach (var tween in m_eventList)
        {
            if (tween.tweenName == twName)
            {
                Dictionary<string, object> dic = tween.Values;
                // The time is written into the event's parameters before Play, so it applies to
                // this run, e.g. 0.5 seconds when the one-argument overload was used.
                dic["time"] = time;
                tween.Values = dic;
                tween.Play();
            }
        }
    }
}
