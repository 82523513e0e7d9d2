// Stand-in for NGUI's UIScrollBar: the background and foreground sprites of a scroll bar with its value and size.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	[SerializeField] UISprite mBG;
	[SerializeField] UISprite mFG;
	[SerializeField] Direction mDir = Direction.Horizontal;
	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	public UISprite background { get { return mBG; } set { mBG = value; } }

	public UISprite foreground { get { return mFG; } set { mFG = value; } }

	public Direction direction { get { return mDir; } set { mDir = value; } }

	public float scrollValue
	{
		get { return mScroll; }
		// Only clamps; NGUI's setter also moves the foreground sprite and calls onChange when the
		// value changes.
		set { mScroll = Mathf.Clamp01(value); }
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 0f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
		}
	}
}
