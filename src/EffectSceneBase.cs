/*
 * Base for effect scenes kept as a singleton. It shows and hides a list of effect root objects,
 * runs one fade at a time through an EffectFade, forwards asset loading to an EffectAssetLoader on
 * the same object, and releases textures and atlases on unload. Subclasses supply the awake,
 * start, reset and unload hooks, which are called from OnAwake, Start, EffectDisable and Unload.
 * m_isFade acts as a lock: FadeIn and FadeOut set it, and FadeEnd clears it and runs the stored
 * fade callback. A fade requested while the lock is set, or with no EffectFade assigned, runs its
 * callback at once instead of fading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクト基底クラス
/// </summary>
public abstract class EffectSceneBase<T> : CYSAREX.Singleton<T>
    where T : MonoBehaviour
{
    /// <summary>     デフォルトフェード時間  </summary>
    const float DEFAULT_FADE_TIME = 0.5f;
    /// <summary> デフォルトフェードカラー </summary>
    readonly Color DEFAULT_FADE_COLOR = Color.black;

    const int NORMAL_OVER_LINE = 1;
    const int SINGLE_RARE_OVER_LINE = 2;
    const int DOUBLE_RARE_OVER_LINE = 3;
    const int TRIPLE_RARE_OVER_LINE = 4;
    const int GREAT_RARE_OVER_LINE = 5;
    const int ULTRA_RARE_OVER_LINE = 6;

    /// <summary>
    /// Every object here is turned off one frame after awake when a fade is assigned, and all are
    /// toggled together by EffectActiveTrue and EffectActiveFalse.
    /// </summary>
    [SerializeField]
    protected List<GameObject> m_effectRootList;
    /// <summary>
    /// Active during the first frame after awake and while a fade-out is being started;
    /// SettingSuccess deactivates it.
    /// </summary>
    [SerializeField]
    protected GameObject m_fadeRoot;

    /// <summary>
    /// Run once and then cleared by End.
    /// </summary>
    protected Action m_callback;
    protected LorriRix.Gacha.EffectAssetLoader m_loader;
    [SerializeField]
    private EffectFade m_fade;
    /// <summary>
    /// True from the start of a fade until FadeEnd; while set, further FadeIn and FadeOut calls
    /// only run their callbacks.
    /// </summary>
    private bool m_isFade;
    /// <summary>
    /// Stored when a fade starts and run by FadeEnd.
    /// </summary>
    private Action m_fadeCallBack;

    /// <summary>
    /// Maps a rarity to a rank one lower, clamped to 0..6: rare 4 returns 3, rare 1 or anything
    /// below returns 0, and 7 or higher returns 6.
    /// </summary>
    protected int GetRank(int rare)
    {
        if (rare <= 1)
        {
            return 0;
        }
        else if (rare <= 2)
        {
            return 1;
        }
        else if (rare <= 3)
        {
            return 2;
        }
        else if (rare <= 4)
        {
            return 3;
        }
        else if (rare <= 5)
        {
            return 4;
        }
        else if (rare <= 6)
        {
            return 5;
        }
        else
        {
            return 6;
        }

    }

    protected abstract void OnSuccessorAwake();

    /// <summary>
    /// The subclass hook runs before the fade check, so it is called even when no EffectFade is
    /// assigned.
    /// </summary>
    protected override void OnAwake()
    {
        m_isFade = false;

        OnSuccessorAwake();

        // Without an EffectFade, the fade root and effect roots keep the active state they were
        // saved with.
        if (m_fade == null)
        {
            return;
        }

        // m_fadeRoot must be assigned whenever m_fade is.
        m_fadeRoot.SetActive(true);

        StartCoroutine(SettingSuccess());
    }

    protected override void OnDestroyFunc()
    { }

    /// <summary>
    /// 設定の成功
    /// </summary>
    /// <returns></returns>
    IEnumerator SettingSuccess()
    {
        // Waits one frame, so the fade root and the effect roots stay active for the first frame
        // before being hidden.
        yield return null;

        if (m_fadeRoot != null)
        {
            m_fadeRoot.SetActive(false);
        }

        foreach (var obj in m_effectRootList)
        {
            obj.SetActive(false);
        }
    }

    void Start()
    {
        // The loader is looked up in Start, so AssetBundleLoad and SettingAssetData called before
        // Start log an error and return without running their callbacks.
        m_loader = GetComponent<LorriRix.Gacha.EffectAssetLoader>();

        OnStart();
    }

    protected abstract void OnStart();

    public void AssetBundleLoad(Action callback, LorriRix.Gacha.AssetLoadType type)
    {
        // Without a loader the callback is never run.
        if (m_loader == null)
        {
            LorriRix.Gacha.EffectLog.LogError("Not Effect Asset Loader");
            return;
        }
        this.m_loader.AssetLoad(callback, type);
    }

    public void SettingAssetData(Action callback, LorriRix.Gacha.AssetLoadType type)
    {
        if (m_loader == null)
        {
            LorriRix.Gacha.EffectLog.LogError("Not Effect Asset Loader");
            return;
        }
        this.m_loader.DataSettings(callback, type);
    }

    //============================================================
    //<T>エフェクトのアクティブ</T>
    //<P>任意でエフェクトのゲームオブジェクトをアクティブにする</P>
    //============================================================
    public void EffectActiveTrue(Action callback = null)
    {
        // The callback runs one frame after the roots are activated, not within this call.
        StartCoroutine(EffectEnable(callback));
    }

    //============================================================
    //<T>エフェクトの非アクティブ</T>
    //<P>任意でエフェクトのゲームオブジェクトを非アクティブにする</P>
    //============================================================
    public void EffectActiveFalse()
    {
        StartCoroutine(EffectDisable());
    }


    //============================================================
    //<T>エフェクトの表示</T>
    //<P>任意で設定されたエフェクトを表示する</P>
    //============================================================
    IEnumerator EffectEnable(Action callback)
    {
        foreach (var obj in m_effectRootList)
        {
            obj.SetActive(true);
        }

        // Waiting a frame lets the newly active objects run their first frame before the callback.
        yield return null;

        if (callback != null)
        {
            callback();
        }
    }

    //============================================================
    //<T>エフェクトの削除</T>
    //<P>任意で設定されたエフェクトを削除する</P>
    //============================================================
    IEnumerator EffectDisable()
    {
        // The subclass reset runs while the roots are still active and before they are hidden; all
        // of this happens in the frame the coroutine starts.
        EffectReset();

        foreach (var obj in m_effectRootList)
        {
            obj.SetActive(false);
        }
        yield break;
    }

    protected abstract void EffectReset();

    //============================================================
    //<T>フェードイン</T>
    //<P>フェードイン時の色、時間を指定できないため引数なし</P>
    //[Params] callback : フェードインが終了してから呼び出したい関数注
    //============================================================
    public void FadeIn(Action callback)
    {
        FadeIn(DEFAULT_FADE_COLOR, DEFAULT_FADE_TIME, callback);
    }

    //============================================================
    //<T>フェードイン</T>
    //<P>フェードイン時の時間を指定できないためColor引数、callbackは可変</P>
    //[Params] setColor : 指定するフェードイン終了時の色
    //         callback : フェードインが終了してから呼び出したい関数
    //============================================================
    public void FadeIn(Color setColor, Action callback)
    {
        FadeIn(setColor, DEFAULT_FADE_TIME, callback);
    }

    //============================================================
    //<T>フェードイン</T>
    //<P>フェードイン時の時間を指定できるがColor引数は不可</P>
    //[Params] time     : 指定するフェードインが終了するまでの時間
    //         callback : フェードインが終了してから呼び出したい関数
    //============================================================
    public void FadeIn(float time, Action callback)
    {
        FadeIn(DEFAULT_FADE_COLOR, time, callback);
    }

    //============================================================
    //<T>フェードイン</T>
    //<P>フェードイン時の時間と色を指定できる</P>
    //[Params] setColor : 指定するフェードイン終了時の色
    //         time     : 指定するフェードインが終了するまでの時間
    //         callback : フェードインが終了してから呼び出したい関数
    //============================================================
    public void FadeIn(Color setColor, float time, Action callback)
    {
        // A second fade-in during a running fade is not queued: its callback runs at once and the
        // running fade keeps its own callback.
        if (m_isFade ||
            m_fade == null)
        {
            if(callback != null)
            {
                callback();
            }

            return;
        }

        // Fade-in starts within this call and leaves the fade root's active state unchanged.
        m_fade.Play(setColor, time, true);
        m_fadeCallBack = callback;
        m_isFade = true;
    }

    //============================================================
    //<T>フェードアウト</T>
    //<P>フェードアウト時の色、時間を指定できないため引数なし</P>
    //[Params] callback : フェードアウトが終了してから呼び出したい関数
    //============================================================
    public void FadeOut(Action callback)
    {
        FadeOut(DEFAULT_FADE_COLOR, DEFAULT_FADE_TIME, callback);
    }

    //============================================================
    //<T>フェードアウト</T>
    //<P>フェードアウト時の時間を指定できないためColor引数、callbackは可変</P>
    //[Params] setColor : 指定するフェードアウト終了時の色
    //         callback : フェードアウトが終了してから呼び出したい関数
    //============================================================
    public void FadeOut(Color setColor, Action callback)
    {
        FadeOut(setColor, DEFAULT_FADE_TIME, callback);
    }

    //============================================================
    //<T>フェードアウト</T>
    //<P>フェードアウト時の時間を指定できるがColor引数は不可</P>
    //[Params] time     : 指定するフェードアウトが終了するまでの時間
    //         callback : フェードアウトが終了してから呼び出したい関数
    //============================================================
    public void FadeOut(float time, Action callback)
    {
        FadeOut(DEFAULT_FADE_COLOR, time, callback);
    }

    //============================================================
    //<T>フェードアウト</T>
    //<P>フェードアウト時の時間と色を指定できる</P>
    //[Params] setColor : 指定するフェードアウト終了時の色
    //         time     : 指定するフェードアウトが終了するまでの時間
    //         callback : フェードアウトが終了してから呼び出したい関数
    //============================================================
    public void FadeOut(Color setColor, float time, Action callback)
    {
        // Fade-out goes through a coroutine so the fade root can be shown before the tween starts.
        StartCoroutine(FadeOutStart(setColor, time, callback));
    }

    //============================================================
    //<T>フェードアウト開始関数</T>
    //<P>フェードアウト開始をワンフレーム後に実行する関数</P>
    //[Params] setColor : 指定するフェードアウト終了時の色
    //         time     : 指定するフェードアウトが終了するまでの時間
    //         callback : フェードアウトが終了してから呼び出したい関数
    //============================================================
    IEnumerator FadeOutStart(Color setColor, float time, Action callback)
    {
        if ( m_isFade ||
            m_fade == null)
        {
            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        // The lock is set before the wait, so a FadeIn or FadeOut made during the wait runs its
        // callback at once instead of starting a second fade.
        m_isFade = true;
        m_fadeRoot.SetActive(true);

        // Resumes after the current frame has rendered, so the fade root activated above is in
        // place before the tween starts.
        yield return new WaitForEndOfFrame();

        // Unity's object comparison is false once the EffectFade has been destroyed during the
        // wait; the coroutine then stops without playing or calling back.
        if (m_fade == false)
        {
            yield break;
        }
        m_fade.Play(setColor, time, false);
        m_fadeCallBack = callback;
    }

    /// <summary>
    /// 動作中かどうか
    /// </summary>
    public bool isFadeOn { get { return m_isFade; } }

    //============================================================
    //<T>フェード終了関数</T>
    //<P>フェード終了時に呼ばれる関数</P>
    //============================================================
    void FadeEnd()
    {
        // Cleared before the callback runs, so the callback itself can start a new fade.
        m_isFade = false;
        if (m_fadeCallBack != null)
        {
            m_fadeCallBack();
        }
    }

    //============================================================
    //<T>シーン終了</T>
    //<P>シーン終了時に指定された処理が終わった時に実行したい処理を登録する</P>
    //============================================================
    void End()
    {
        // Because m_callback is cleared after it runs, repeated End calls run it only once per
        // assignment.
        if (m_callback != null)
        {
            m_callback();
            m_callback = null;
        }
    }

    //============================================================
    //<T>アンロード</T>
    //<P>エフェクトシーンが持つロードをアンロードするための関数</P>
    //[Params] callback       : アンロード完了時に実行する処理
    //         isUnloadAssets : エフェクトシーンで使用しているロードが
    //                          ロードされている場合はアンロードをするか
    //============================================================
    public void Unload(Action callback, bool isUnloadAssets = true)
    {
        //画像のリソースを開放させる
        UITexture[] texList = GetComponentsInChildren<UITexture>();
        // GetComponentsInChildren without arguments skips inactive objects, so textures and
        // atlases on hidden children keep their references.
        foreach (UITexture tex in texList)
        {
            //リソースを開放している
            tex.mainTexture = null;
        }

        UISprite[] spriteList = GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in spriteList)
        {
            //リソースを開放している
            spr.atlas = null;
        }

        //アセットバンドルから取得しているリソースを破棄
        if (m_loader != null)
        {
            // The loader is cleared with no completion callback, and CallUnload runs right after
            // it.
            m_loader.Clear(null);
        }
        // Called after the loader, if any, is cleared.
        CallUnload();

        //リソースを開放している
        if (isUnloadAssets)
        {
            // Resources.UnloadUnusedAssets is asynchronous, so the callback below can run before
            // the unused assets are released.
            Resources.UnloadUnusedAssets();
        }

        // A null callback is allowed.
        if (callback == null)
        {
            return;
        }

        callback();
    }

    protected abstract void CallUnload();
}
