/*
 * Adds GameObject helpers that instantiate a prefab under a parent and return a component from the
 * copy, set a layer on a whole hierarchy, and build a slash-separated path of object names.
 */
using UnityEngine;

public static class GameObjectExtension
{
	public static T Instantiate<T>(this GameObject prefab, Transform parent,
		Vector3 localPosition, Vector3 localScale) where T : UnityEngine.Component
	{
		var item = (GameObject)UnityEngine.Object.Instantiate(prefab);
		item.transform.parent = parent;
		item.transform.localPosition = localPosition;
		item.transform.localScale = localScale;

		// Searches the new object and its children, returning null if none of them has a T.
		return item.GetComponentInChildren<T>();
	}

	public static T Instantiate<T>(this GameObject prefab, Transform parent,
		Vector3 localPosition) where T : UnityEngine.Component
	{
		return prefab.Instantiate<T>(parent, localPosition, new Vector3(1.0f, 1.0f, 1.0f));
	}

	public static T Instantiate<T>(this GameObject prefab, Transform parent) where T : UnityEngine.Component
	{
		return prefab.Instantiate<T>(parent, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f));
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		// NOTE: transface object hierarchy.
		foreach (Transform child in gameObject.transform)
		{
			child.gameObject.SetLayerRecursively(layer);
		}
	}

	public static string GetFullName(this GameObject gameObject)
	{
		if (gameObject.transform.parent == null)
		{
			return gameObject.name;
		}
		// Recurses up to the root, so a Button under Panel under Root gives "Root/Panel/Button".
		return gameObject.transform.parent.gameObject.GetFullName() + "/" + gameObject.name;
	}
}
