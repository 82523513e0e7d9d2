// Stand-in for NGUI's UIPanel: the owner of the widgets under it, with its alpha and clipping settings (nothing is drawn).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] bool mWidgetsAreStatic = false;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);
	[SerializeField] float mAlpha = 1f;
	Vector4 mClipQuadSoftness = Vector4.zero;
	bool mIsSort = false;
	BetterList<UIWidget> mWidgets = new BetterList<UIWidget>();

	public bool widgetsAreStatic
	{
		get { return mWidgetsAreStatic; }
		set { mWidgetsAreStatic = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	// Centre x, y and size z, w of the clipped area, in the panel's local space.
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	// Local addition: separate softness for the left, top, right and bottom edges.
	public Vector4 clipQuadSoftness
	{
		get { return mClipQuadSoftness; }
		set { mClipQuadSoftness = value; }
	}

	// Local addition: when set, the panel keeps its widgets sorted by depth while it changes.
	public bool isSort
	{
		get { return mIsSort; }
		set { mIsSort = value; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// The active widgets that belong to this panel (not to a panel nested under it).
	public BetterList<UIWidget> widgets
	{
		get
		{
			Refresh();
			return mWidgets;
		}
	}

	public void Refresh()
	{
		mWidgets.Clear();
		UIWidget[] list = GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < list.Length; ++i)
		{
			UIWidget w = list[i];
			w.ParentHasChanged();
			if (w.panel == this) mWidgets.Add(w);
		}
		if (mIsSort)
		{
			UIWidget[] arr = mWidgets.ToArray();
			System.Array.Sort(arr, (a, b) => a.depth.CompareTo(b.depth));
			mWidgets.Clear();
			for (int i = 0; i < arr.Length; ++i) mWidgets.Add(arr[i]);
		}
	}
}
