/*
 * Loads a scene additively once and runs a callback after the loaded scene confirms it has
 * started. Progress is tracked in static state that moves through None, Loading, Done and Started.
 * StartScene begins loading only from None and starts a coroutine on the given HomeManager. That
 * coroutine waits for Started, which is set when IsLoadedInStart sees that the load has finished.
 * ResetLoadSceneStatus returns the state to None so that a new load can begin.
 */
using UnityEngine;
using System.Collections;

public class HunterMissionSceneLoader : CYSAREX.Singleton<HunterMissionSceneLoader>
{
	private enum LoadSceneStatus
	{
		None,
		Loading,
		Done,
		Started,
	}

	private static LoadSceneStatus _loadSceneStatus = LoadSceneStatus.None;
	private static AsyncOperation _ao = null;
	private static OnLoadedDelegate _onLoad = null;
	public delegate void OnLoadedDelegate();

	public static bool IsStarted()
	{
		return (_loadSceneStatus == LoadSceneStatus.Started);
	}

	private static bool LoadScene(string levelName, OnLoadedDelegate callback)
	{
		// Any other state returns false, so a second request during or after a load starts
		// nothing.
		if (_loadSceneStatus == LoadSceneStatus.None) {
			_loadSceneStatus = LoadSceneStatus.Loading;
			_ao = Application.LoadLevelAdditiveAsync(levelName);
			_onLoad = callback;
			return true;
		}
		return false;
	}

	private static bool IsLoadedScene()
	{
		switch (_loadSceneStatus) {
		case LoadSceneStatus.None:
			{
				return false;
			}
		case LoadSceneStatus.Loading:
			{
				// Done is latched here, so later calls skip the isDone check.
				if (_ao != null && _ao.isDone) {
					_loadSceneStatus = LoadSceneStatus.Done;
					return true;
				}
				return false;
			}
		case LoadSceneStatus.Done:
			{
				return true;
			}
		case LoadSceneStatus.Started:
			{
				return true;
			}
		}
		return false;
	}

	public static void StartScene(HomeManager mb, string levelName, OnLoadedDelegate onLoaded)
	{
		if (LoadScene(levelName, onLoaded)) {
			mb.StartCoroutine(TaskWaitLoadScene());
		}
	}

	private static IEnumerator TaskWaitLoadScene()
	{
		while (_loadSceneStatus != LoadSceneStatus.Started) {
			yield return null;
		}
		if (_onLoad != null) {
			_onLoad();
		}
	}

	public static void ResetLoadSceneStatus()
	{
		_loadSceneStatus = LoadSceneStatus.None;
	}

	public bool IsLoadedInStart()
	{
		if (!IsLoadedScene()) {
			return false;
		}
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
