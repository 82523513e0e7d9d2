// Stand-in for NGUI's NGUIMath: the bounds of the widgets under a transform, measured in another transform's space.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);

		for (int i = 0, imax = widgets.Length; i < imax; ++i)
		{
			UIWidget w = widgets[i];
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			Transform t = w.cachedTransform;
			float x0 = offset.x * size.x;
			float y0 = (offset.y - 1f) * size.y;
			float x1 = x0 + size.x;
			float y1 = y0 + size.y;

			Vector3[] corners =
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
			for (int c = 0; c < 4; ++c)
			{
				Vector3 v = root.InverseTransformPoint(t.TransformPoint(corners[c]));
				if (first)
				{
					b = new Bounds(v, Vector3.zero);
					first = false;
				}
				else b.Encapsulate(v);
			}
		}
		return b;
	}
}
