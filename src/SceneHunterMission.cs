/*
 * Opens the hunter-mission screen. The first start loads the HunterMission scene and, once it has
 * loaded, wakes and starts its top page; later starts reuse the loaded scene and only restart that
 * page. The Start coroutine polls IsLoadedInStart every frame, which releases the loader's wait.
 */
using UnityEngine;
using System.Collections;

public class SceneHunterMission : HunterMissionSceneLoader
{
	public enum HunterMissionType
	{
		None,
		Top,
	}

	private static HomeManager _hm = null;
	private static HunterMissionType _hxmType = HunterMissionType.None;
	public HomeManager hm { get { return _hm; } }

	public static void SetHxMType(HunterMissionType type)
	{
		_hxmType = type;
	}

	public static void StartHunterMission(HomeManager hm)
	{
		StartHunterMission(hm, _hxmType);
	}

	public static void StartHunterMission(HomeManager hm, HunterMissionType type)
	{
		if (IsStarted()) {
			SceneHunterMission shm = FindObjectOfType(typeof(SceneHunterMission)) as SceneHunterMission;
			// If the status is Started but no instance is present, the scene is gone, so the
			// status resets and the scene loads again.
			if (shm == null) {
				ResetLoadSceneStatus();
			}
		}
		_hm = hm;
		_hxmType = type;
		if (IsStarted()) {
			OnStart();
		} else {
			// If a load is already pending, nothing new starts, but the pending callback will use
			// the hm and type stored above.
			StartScene(hm, "HunterMission", OnLoaded);
		}
	}

	private static void OnLoaded()
	{
		_hm.hmhm = CYSAREX.Singleton<HomeManagerHunterMission>.Instance;
		switch (_hxmType) {
		case HunterMissionType.Top:
			{
				_hm.hmhm.AwakeHxMTop();
				_hm.hmhm.StartHxMTop();
				break;
			}
		}
	}

	private static void OnStart()
	{
		switch (_hxmType) {
		case HunterMissionType.Top:
			{
				_hm.hmhm.StartHxMTop();
				break;
			}
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnDestroyFunc()
	{
		base.OnDestroyFunc();
		_hm = null;
		_hxmType = HunterMissionType.None;
	}

	private IEnumerator Start()
	{
		while (!IsLoadedInStart()) {
			yield return null;
		}
	}
}
