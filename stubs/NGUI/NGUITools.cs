// Stand-in for NGUI's NGUITools: helpers to add children, sprites and colliders and to find components up the tree.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(this GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// One more than the highest widget depth under the object's root.
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.transform.root.GetComponentsInChildren<UIWidget>();
		for (int i = 0, imax = widgets.Length; i < imax; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	/// <summary>
	/// The sprite's type is left unset here, while NGUI's AddSprite makes it sliced when the atlas
	/// sprite's inner and outer rectangles differ and simple otherwise.
	/// </summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = CalculateNextDepth(go);
		UISprite sprite = AddChild<UISprite>(go);
		sprite.name = "Sprite";
		sprite.depth = depth;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	// Fits a box collider (added if missing) around the widgets of the object.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		Collider col = go.GetComponent<Collider>();
		BoxCollider box = col as BoxCollider;
		if (box == null)
		{
			if (col != null) Object.DestroyImmediate(col);
			box = go.AddComponent<BoxCollider>();
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
		box.isTrigger = true;
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}
}
