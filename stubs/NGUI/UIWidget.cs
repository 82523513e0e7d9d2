// Stand-in for NGUI's UIWidget: the base of every widget, holding colour, depth, pivot and its panel.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected bool mChanged = true;

	public bool changed { get { return mChanged; } set { mChanged = value; } }

	public Color color
	{
		get { return mColor; }
		set { mColor = value; mChanged = true; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public float finalAlpha { get { return (panel != null) ? mColor.a * panel.alpha : mColor.a; } }

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; mChanged = true; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; mChanged = true; }
	}

	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; mChanged = true; }
	}

	public virtual Texture mainTexture
	{
		get { return (mTex != null) ? mTex : (mMat != null ? mMat.mainTexture : null); }
		set { mTex = value; mChanged = true; }
	}

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
		set { mPanel = value; }
	}

	// Size of the widget in units of its transform's scale.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Moves the transform so the widget's box stays where it was while the pivot changes.
	public void SetPivot(Pivot pivot)
	{
		if (mPivot == pivot) return;
		Vector2 before = pivotOffset;
		mPivot = pivot;
		Vector2 after = pivotOffset;
		Vector2 size = relativeSize;
		Vector3 scale = cachedTransform.localScale;
		Vector3 pos = cachedTransform.localPosition;
		pos.x += (before.x - after.x) * size.x * scale.x;
		pos.y += (before.y - after.y) * size.y * scale.y;
		cachedTransform.localPosition = pos;
		mChanged = true;
	}

	public virtual void MarkAsChanged() { mChanged = true; }

	public void Changed() { MarkAsChanged(); }

	public void ParentHasChanged() { mPanel = null; mChanged = true; }

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.RoundToInt(pos.z);
		cachedTransform.localPosition = pos;
		Vector3 scale = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3(Mathf.RoundToInt(scale.x), Mathf.RoundToInt(scale.y), 1f);
	}

	protected virtual void OnEnable() { mPanel = null; mChanged = true; }

	/// <summary>
	/// Only marks the change; NGUI's widget is also taken out of its panel here.
	/// </summary>
	protected virtual void OnDisable() { mChanged = true; }

	// Nothing is drawn: an update only refreshes the cached panel.
	public virtual void Update()
	{
		// The panel is only cached; NGUI's widget also adds itself to that panel, while this
		// stub's UIPanel finds its widgets by scanning its children.
		if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mChanged = false;
	}
}
