/*
 * Loads one scene additively at a time through a static status that moves from None to Loading,
 * Done and Started. StartScene begins the load and runs a coroutine on the given HomeManager that
 * waits. An object in the loaded scene must call IsLoadedInStart to reach Started, which releases
 * the coroutine to run the callback. ResetLoadSceneStatus returns to None so another load can
 * begin.
 */
using System.Collections;
using UnityEngine;

public class SceneLoader : CYSAREX.Singleton<SceneLoader>
{
    public delegate void OnLoadedDelegate();
    enum LoadSceneStatus : int
    {
        None,
        Loading,
        Done,
        Started,
    }
    /// <summary>
    /// Static, so every subclass shares it, and a second load is refused until it is reset.
    /// </summary>
    static LoadSceneStatus _loadSceneStatus = LoadSceneStatus.None;
    static AsyncOperation _ao = null;
    static OnLoadedDelegate _onLoad;

    public static bool IsStarted()
    {
        return (_loadSceneStatus == LoadSceneStatus.Started);
    }

    static bool LoadScene(string levelName, OnLoadedDelegate callback)
    {
        // Returns false without loading while any earlier load is still in progress or has
        // finished without a reset.
        if (_loadSceneStatus == LoadSceneStatus.None)
        {
            _loadSceneStatus = LoadSceneStatus.Loading;
            _ao = Application.LoadLevelAdditiveAsync(levelName);
            _onLoad = callback;
            return true;
        }

        return false;
    }

    static bool IsLoadedScene()
    {
        switch (_loadSceneStatus)
        {
            case LoadSceneStatus.None:
                return false;

            case LoadSceneStatus.Loading:
                // Done is entered only when this is polled; a finished operation stays Loading
                // until IsLoadedScene runs.
                if ((_ao != null) && _ao.isDone)
                {
                    _loadSceneStatus = LoadSceneStatus.Done;
                    return true;
                }
                else
                {
                    return false;
                }

            case LoadSceneStatus.Done:
                return true;

            case LoadSceneStatus.Started: // IsLoadedInStartをコールしてから
                return true;
        }

        return false;
    }

    public static void StartScene(HomeManager mb, string levelName, OnLoadedDelegate onLoaded)
    {
        if (LoadScene(levelName, onLoaded))
        {
            mb.StartCoroutine(TaskWaitLoadScene());
        }
    }

    static IEnumerator TaskWaitLoadScene()
    {
        // Waits for Started rather than Done, so the callback runs only after IsLoadedInStart is
        // called from the scene.
        while (_loadSceneStatus != LoadSceneStatus.Started)
        {
            yield return null;
        }

        if (_onLoad != null)
        {
            _onLoad();
        }
    }

    public static void ResetLoadSceneStatus()
    {
        _loadSceneStatus = LoadSceneStatus.None;
    }

    public bool IsLoadedInStart()
    {
        if (!IsLoadedScene())
        {
            return false;
        }

        // Once Started, later calls also return true, since Started counts as loaded.
        _loadSceneStatus = LoadSceneStatus.Started;

        return true;
    }

    protected override void OnAwake()
    {
    }

    protected override void OnDestroyFunc()
    {
    }
}
