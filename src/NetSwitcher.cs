/*
 * Waits until the GlobalObject singleton exists and destroys its GameObject immediately. It then
 * waits until the instance reads null and loads the Boot scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using CYSAREX;
using System.Collections.Generic;

public class NetSwitcher : MonoBehaviour
{
	private IEnumerator Start()
	{
		while (GlobalObject.instance == null)
		{
			yield return null;
		}

		DestroyImmediate(GlobalObject.instance.gameObject);

		while (GlobalObject.instance != null)
		{
			yield return null;
		}

		var async = Application.LoadLevelAsync("Boot");
		yield return async;

		yield break;
	}
}
