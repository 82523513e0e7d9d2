/*
 * Tracks one additive scene load in static state, moving from None to Loading, Done and then
 * Started. StartScene begins the async load and runs a coroutine on the home manager that waits
 * for Started and then invokes the stored callback. The loaded scene's Start must call
 * IsLoadedInStart to set Started.
 */
using UnityEngine;

using System.Collections;

public class SceneTreasureHunterLoader : CYSAREX.Singleton<SceneTreasureHunterLoader> {

	public delegate void OnLoadedDelegate();

	private enum LoadSceneStatus {
		None,
		Loading,
		Done,
		Started,
	}
	private static LoadSceneStatus _loadSceneStatus = LoadSceneStatus.None;
	private static AsyncOperation _ao = null;
	private static OnLoadedDelegate _onLoad = null;

	/* ロード中もこちらは動作している */

	static SceneTreasureHunterLoader() {
	}

	public static bool IsStarted() {
		return _loadSceneStatus == LoadSceneStatus.Started;
	}

	/// <summary>
	/// Loads only from None; a call made while loading or loaded returns false and its callback is
	/// dropped.
	/// </summary>
	private static bool LoadScene(string levelName, OnLoadedDelegate callback) {
		if (_loadSceneStatus == LoadSceneStatus.None) {
			_loadSceneStatus = LoadSceneStatus.Loading;
			_ao = Application.LoadLevelAdditiveAsync(levelName);
			_onLoad = callback;
			return true;
		}
		return false;
	}

	private static bool IsLoadedScene() {
		switch (_loadSceneStatus) {
		case LoadSceneStatus.None:
			return false;

		case LoadSceneStatus.Loading:
			// Loading becomes Done only once the async operation reports isDone.
			if (_ao != null && _ao.isDone) {
				_loadSceneStatus = LoadSceneStatus.Done;
				return true;
			}
			return false;

		case LoadSceneStatus.Done:
			return true;

		case LoadSceneStatus.Started:
			return true;
		}
		return false;
	}

	public static void StartScene(HomeManager hm, string levelName, OnLoadedDelegate onLoaded) {
		if (LoadScene(levelName, onLoaded)) {
			hm.StartCoroutine(TaskWaitLoadScene());
		}
	}

	private static IEnumerator TaskWaitLoadScene() {
		while (_loadSceneStatus != LoadSceneStatus.Started) {
			yield return null;
		}

		if (_onLoad != null) {
			_onLoad();
		}
	}

	/// <summary>
	/// Setting None lets the next LoadScene load again.
	/// </summary>
	public static void ResetLoadSceneStatus() {
		_loadSceneStatus = LoadSceneStatus.None;
	}

	public bool IsLoadedInStart() {
		if (!IsLoadedScene()) {
			return false;
		}
		_loadSceneStatus = LoadSceneStatus.Started;

		return true;
	}

	/* Monobehaviour 関係 */
	protected override void OnAwake() {
	}

	protected override void OnDestroyFunc() {
	}
}
