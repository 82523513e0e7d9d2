/*
 * Loads the additive TreasureHunter scene once, then starts its top page. The home manager and the
 * page type are kept in static fields. On the first load the loader's coroutine calls OnLoaded,
 * which wires hmth and runs Awake then Start; later calls run only Start.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using TreasureHunter;

public class SceneManagerTreasureHunter : SceneTreasureHunterLoader {

	public enum TreasureHunterType : int {
		None = 0,
		Top,
	}

	private static HomeManager _hm = null;
	public HomeManager hm {
		get {
			return _hm;
		}
	}
	private static TreasureHunterType _treasureHunterType;
	
	public static void SetTreasureHunterType(TreasureHunterType type) {
		_treasureHunterType = type;
	}

	public static void StartTreasureHunter(HomeManager hm) {
		StartTreasureHunter(hm, _treasureHunterType);
	}
	
	public static void StartTreasureHunter(HomeManager hm, TreasureHunterType type) {
		// A Started status with no manager in the scene means the scene is gone, so the status is
		// reset and the scene is loaded again.
		if (IsStarted()) {
			SceneManagerTreasureHunter tempManager = FindObjectOfType<SceneManagerTreasureHunter>();
			if (tempManager == null) {
				ResetLoadSceneStatus();
			}
		}
		
		_hm = hm;
		_treasureHunterType = type;
		
		if (IsStarted()) {
			OnStart();
		} else {
			StartScene(hm, "TreasureHunter", OnLoaded);
		}
	}

	private static void OnLoaded() {
		_hm.hmth = HomeManagerTreasureHunter.Instance;
		switch(_treasureHunterType) {
			case TreasureHunterType.Top :
				_hm.hmth.AwakeTreasureHunterTop();
				_hm.hmth.StartTreasureHunterTop();
				break;
			default:
				break;
		}

	}

	private static void OnStart() {
		switch(_treasureHunterType) {
			case TreasureHunterType.Top :
				_hm.hmth.StartTreasureHunterTop();
				break;
			default:
				break;
		}
	}

	protected override void OnAwake () {
		base.OnAwake ();
	}
	protected override void OnDestroyFunc () {
		base.OnDestroyFunc ();
	}

	/// <summary>
	/// Polls until IsLoadedInStart marks the load Started, which releases the loader's waiting
	/// coroutine.
	/// </summary>
	private IEnumerator Start () {
		while (!IsLoadedInStart ()) {
			yield return null;
		}
	}
}
