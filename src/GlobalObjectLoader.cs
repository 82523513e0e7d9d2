/*
 * Bootstraps a scene by making sure a MainCameraManager and a GlobalObject exist, instantiating
 * each prefab only when FindObjectOfType finds none, then destroys its own GameObject so the check
 * runs once per loader.
 */
using System;
using UnityEngine;

public class GlobalObjectLoader : MonoBehaviour
{
	public GlobalObject globalObjectPrefab;

	public MainCameraManager mainCameraPrefab;

	private void Awake()
	{
		UnityEngine.Object @object = UnityEngine.Object.FindObjectOfType(typeof(MainCameraManager));
		if (@object == null)
		{
			UnityEngine.Object.Instantiate(this.mainCameraPrefab);
		}
		UnityEngine.Object object2 = UnityEngine.Object.FindObjectOfType(typeof(GlobalObject));
		if (object2 == null)
		{
			UnityEngine.Object.Instantiate(this.globalObjectPrefab);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
