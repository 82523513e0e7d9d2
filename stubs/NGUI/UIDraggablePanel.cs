// Stand-in for NGUI's UIDraggablePanel: scrolls a clipped panel by moving it against its clip range (no drag input is read).
using UnityEngine;

public class UIDraggablePanel : IgnoreTimeScale
{
	public bool repositionClipping = false;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;

	UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	// Bounds of the panel's contents in the panel's space.
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	// Moves the contents by the given amount while the clip area stays where it is on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			panel.clipRange = cr;
		}
		UpdateScrollbars();
	}

	// 0..1 on each axis: how far the clip area has scrolled over the contents (0 = left/top edge).
	public void SetDragAmount(float x, float y)
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float top = b.max.y - hy, bottom = b.min.y + hy;
		float cx = (right > left) ? Mathf.Lerp(left, right, x) : left;
		float cy = (top > bottom) ? Mathf.Lerp(top, bottom, y) : top;
		MoveRelative(new Vector3(cr.x - cx, cr.y - cy, 0f));
	}

	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y);
	}

	public void UpdateScrollbars()
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		if (horizontalScrollBar != null) UpdateBar(horizontalScrollBar, b.size.x, cr.z, cr.x - cr.z * 0.5f - b.min.x);
		if (verticalScrollBar != null) UpdateBar(verticalScrollBar, b.size.y, cr.w, b.max.y - (cr.y + cr.w * 0.5f));
	}

	static void UpdateBar(UIScrollBar bar, float contentSize, float viewSize, float scrolled)
	{
		if (contentSize <= viewSize || contentSize <= 0f)
		{
			bar.barSize = 1f;
			bar.scrollValue = 0f;
			return;
		}
		bar.barSize = viewSize / contentSize;
		bar.scrollValue = scrolled / (contentSize - viewSize);
	}
}
