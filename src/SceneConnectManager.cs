/*
 * Waits until GlobalObject exists, then asynchronously loads the scene named by its nextSceneName.
 */
using UnityEngine;
using System.Collections;
using CYSAREX;

public class SceneConnectManager : MonoBehaviour
{
	private IEnumerator Start()
	{
		while (GlobalObject.instance == null)
		{
			yield return null;
		}

		var async = Application.LoadLevelAsync(GlobalObject.instance.nextSceneName);
		yield return async;

		yield break;
	}
}
