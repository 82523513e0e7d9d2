using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通信中の WWW を終わるのを待ってから破棄する.
/// A WWW that timed out may still be loading; disposing it then can stall, so it waits here.
/// </summary>
public class WWWDisposer : MonoBehaviour
{
	static WWWDisposer disposer;

	List<WWW> wwwList = new List<WWW>();

	public static WWWDisposer GetDisposer()
	{
		if (disposer == null)
		{
			GameObject go = new GameObject("WWWDisposer");
			DontDestroyOnLoad(go);
			disposer = go.AddComponent<WWWDisposer>();
		}
		return disposer;
	}

	public void AddWWWToDispose(WWW www)
	{
		if (www != null)
		{
			wwwList.Add(www);
		}
	}

	void Update()
	{
		for (int i = wwwList.Count - 1; i >= 0; i--)
		{
			if (wwwList[i].isDone)
			{
				wwwList[i].Dispose();
				wwwList.RemoveAt(i);
			}
		}
	}

	void OnDestroy()
	{
		foreach (WWW www in wwwList)
		{
			www.Dispose();
		}
		wwwList.Clear();
		if (disposer == this)
		{
			disposer = null;
		}
	}
}
