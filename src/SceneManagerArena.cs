/*
 * Opens the arena by loading the Arena scene or, if it is already started, by calling the start
 * step directly. The HomeManager and arena type are kept in statics. OnLoaded sets hm.hma and runs
 * the Awake and Start steps for the type, while OnStart runs only the Start step. The scene's
 * Start coroutine polls IsLoadedInStart, which releases the loader's wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYSAREX;

public class SceneManagerArena : SceneLoader
{
    private static HomeManager _hm;
    private static ArenaType _arenaType = ArenaType.None;

    /// <summary>
    /// ホームマネージャ
    /// </summary>
    public HomeManager hm
    {
        get { return _hm; }
    }

    public enum ArenaType
    {
        None,
        Top,
        Result,
    }

    public static void SetArenaType(ArenaType type)
    {
        _arenaType = type;
    }

    /// <summary>
    /// バトルアリーナ
    /// </summary>
    public static void StartArena(HomeManager hm)
    {
        // Uses the type stored by SetArenaType or by the previous start.
        StartArena(hm, _arenaType);
    }

    /// <summary>
    /// バトルアリーナ
    /// </summary>
    public static void StartArena(HomeManager hm, ArenaType type)
    {
        // A Result start resets the status to None, so IsStarted is false below and the Arena
        // scene is loaded again through StartScene.
        if (type == ArenaType.Result)
        {
            SceneLoader.ResetLoadSceneStatus();
        }

        // ロード中にタイムアウトになったらリードセットを行ってなかったので代案。リザルト時に前にRUNっていた時にフラグが残っていた。
        if (SceneManagerArena.IsStarted() == true)
        {
            // A Started status with no SceneManagerArena in the scene is stale, so it is reset and
            // the scene gets loaded.
            SceneManagerArena manager = Object.FindObjectOfType<SceneManagerArena>();
            if (manager == null)
            {
                SceneLoader.ResetLoadSceneStatus();
            }
        }

        _hm = hm;
        _arenaType = type;

        if (SceneManagerArena.IsStarted())
        {
            OnStart();
        }
        else
        {
            SceneManagerArena.StartScene(hm, "Arena", OnLoaded);
        }
    }

    private static void OnLoaded()
    {
        _hm.hma = Singleton<HomeManagerArena>.Instance;

        // For None, only hma is set and no arena step runs.
        switch (_arenaType)
        {
            case ArenaType.Top:
                _hm.hma.AwakeArenaTop();
                _hm.hma.StartArenaTop();
                break;
            case ArenaType.Result:
                _hm.hma.AwakeArenaResult();
                _hm.hma.StartArenaResult();
                break;
        }
    }

    private static void OnStart()
    {
        switch (_arenaType)
        {
            case ArenaType.Top:
                _hm.hma.StartArenaTop();
                break;
            case ArenaType.Result:
                _hm.hma.StartArenaResult();
                break;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnDestroyFunc()
    {
        base.OnDestroyFunc();
        // Clears the statics so a later start does not reuse the destroyed scene's HomeManager or
        // type.
        _hm = null;
        _arenaType = ArenaType.None;
    }

    private IEnumerator Start()
    {
        // Polls every frame until the load is seen as done. That sets Started, which lets
        // TaskWaitLoadScene call OnLoaded.
        while (!IsLoadedInStart())
        {
            yield return null;
        }
    }
}
