// Stand-in for NGUI's UITable: places its children in columns and rows sized by each child's widget bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			Transform myTrans = transform;
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				if (t != null && t.gameObject != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
			}
			if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}
	}

	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}

		// Children are only placed; NGUI's table can also keep itself inside its panel, update a
		// draggable panel's scroll bars and call its reposition delegate.
		List<Transform> list = children;
		int cols = (columns > 0) ? columns : Mathf.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(rows, 1)];

		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 scale = t.localScale;
			b = new Bounds(Vector3.Scale(b.center, scale), Vector3.Scale(b.size, scale));
			bounds[i] = b;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
		}

		float y = 0f;
		for (int row = 0; row < rows; ++row)
		{
			float x = 0f;
			for (int col = 0; col < cols; ++col)
			{
				int i = row * cols + col;
				if (i >= list.Count) break;
				Transform t = list[i];
				Bounds b = bounds[i];
				Vector3 pos = t.localPosition;
				pos.x = x + b.extents.x - b.center.x + padding.x;
				if (direction == Direction.Down) pos.y = -y - b.extents.y - b.center.y - padding.y;
				else pos.y = y + b.extents.y - b.center.y + padding.y;
				t.localPosition = pos;
				x += colWidth[col] + padding.x * 2f;
			}
			y += rowHeight[row] + padding.y * 2f;
		}
	}
}
