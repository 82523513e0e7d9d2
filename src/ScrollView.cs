/*
 * Tracks vertical scrolling for a clipped list: a position y kept between 0 and height, moved by
 * finger drags, by a fling velocity that decays each frame, or by a scroll bar held at the right
 * edge. Update applies the velocity, clamps y and writes it to every followed transform, wrapping
 * by whole rows in loop mode so a small pool of items can stand in for a long list, and it plays a
 * tick sound as distance adds up. StartTouch decides per touch whether the content scrolls or,
 * after a short hold, the bar drags; Move and Scroll then act on that choice.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Scroll view calculate
/// </summary>
public class ScrollView
{
	private const float DISTANCE_SOUND = 25f;
	private const float BAR_ENABLE_RANGE = 40f;
	private const float BAR_BASE_POS_Y = 260f;
	private const int DELAY_FRAME = 10;

	public List<Transform>	targetList	= new List<Transform>();
	public float			viewTop;
	public float			viewHeight;
	public float			height;
	public float			prevY;
	public float			y;
	public float			vy;
	public float			barOffset;
	public float			barHeightOffset;
	public bool				isLoop;
	public int				loopTop;
	public int				loopHeight;
	public bool				dragEnable;
	public float			ticky;
	public float			delay;
	private bool			isBarDelay;
	private int				waitFrame;
	private VirtualResolution	cacheVr;
	private Vector3			cacheStartMousePos = Vector3.zero;

	/// <summary>
	/// Constructor
	/// </summary>
	public ScrollView(Transform target, float viewTop, float viewHeight, float height = 0f, float y = 0f, float barOffset = 0f)
	{
		targetList.Add(target);
		this.viewTop = viewTop;
		this.viewHeight = viewHeight;
		this.height = Mathf.Max(height, 0);
		this.y = this.prevY = y;
		this.barOffset = barOffset;
		this.ticky = y;
		this.vy = 0;
		this.isLoop = false;
		this.BarActive = false;
		this.isBarDelay = false;
		this.waitFrame = 0;
	}

	public Transform target
	{
		get { return targetList[0]; }
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		// UPDATE Y
		this.y += vy;
		// Velocity decays to 80% each frame; height and y are clamped again because both are
		// public and may be changed directly.
		this.vy *= 0.8f;
		this.height = Mathf.Max(0, height);
		this.y = Mathf.Clamp(y, 0, this.height);

		// Calcurate Y Position
		if (isLoop)
		{
			// Loop mode moves the targets only within one row: with loopTop 20, loopHeight 120 and
			// y 275, the offset is (275 - 20) % 120 = 15, placed at 35, while repeatCount reports
			// 2 rows. Below loopTop the remainder keeps its sign, so the position equals y.
			foreach (Transform t in targetList)
				t.localPosition = new Vector3(0, loopTop + ((Mathf.FloorToInt(y) - loopTop) % loopHeight), 0);
		}
		else
		{
			foreach (Transform t in targetList)
				t.localPosition = new Vector3(0, y, 0);
		}

		UpdateSe();
		this.prevY = y;

		// Move delay Bar
		if (isBarDelay)
		{
			// After DELAY_FRAME frames of holding in the bar strip, the bar activates and jumps to
			// the touch point.
			waitFrame--;

			if (waitFrame <= 0)
			{
				isBarDelay = false;
				BarActive = true;
				BarMove(cacheStartMousePos, 0f);
			}
		}
	}

	public bool isEnable
	{
		get { return height > 0f; }
	}

	public bool BarActive
	{ 
		get; 
		set; 
	}

	/// <summary>
	/// Disable bar mode
	/// </summary>
	public void BarDisable()
	{
		BarActive = false;
		isBarDelay = false;
		waitFrame = 0;
	}

	public void AddFollow(params Transform[] targets)
	{
		foreach (Transform t in targets)
		{
			if (t != null)
			{
				targetList.Add(t);
			}
		}
	}

	/// <summary>
	/// Touch start
	/// </summary>
	public void StartTouch(IVirtualResolution vr, Vector2 mousePosition)
	{
		// bar Disable
		BarDisable();

		// Drag enable set
		Vector3 point = ((Vector3)vr.TransformToVirtual(this.target.transform.parent.position)).FlipY();
		// The touch must lie vertically within the view, measured from the target's parent in
		// virtual coordinates with y flipped; an x beyond 600 marks the bar strip. Inside the
		// view, the bar strip starts the delay and anywhere else enables dragging.
		bool y = (point.y + viewHeight) >= mousePosition.y && point.y < mousePosition.y;
		bool x = mousePosition.x > 600f;
		this.dragEnable = (y && !x);

		// Check Activate Delay
		isBarDelay = (y) ? x : false;
		if (isBarDelay)
		{
			waitFrame = DELAY_FRAME;

			if (vr is VirtualResolution && cacheVr != vr)
			{
				cacheVr = vr as VirtualResolution;
			}

			cacheStartMousePos = (Vector3)mousePosition;
		}

		// Delay Reset
		ResetDelay();
	}

	/// <summary>
	/// Move scroll view
	/// </summary>
	public void Move(Vector3 mousePosition, float dy)
	{
		if (!this.isEnable) return;

		// Touches that started outside the view do nothing.
		if (!this.dragEnable && !this.BarActive && !isBarDelay)
		{
			return;
		}

		if (!this.BarActive && !isBarDelay)
		{
			Move(dy);
		}
		else
		{
			BarMove(mousePosition, dy);
		}
	}

	/// <summary>
	/// Scroll View Move
	/// </summary>
	private void Move(float dy)
	{
		this.y -= dy;
	}

	/// <summary>
	/// Bar Move
	/// </summary>
	private void BarMove(Vector3 mousePosition, float dy)
	{
		if (isBarDelay)
		{
			// While the hold delay runs, a real move ends the wait at once and the bar takes over
			// on the next Update; a zero move is ignored.
			if (dy == 0) return;

			if (waitFrame > 0)
			{
				waitFrame = 0;
			}
		}

		if (!this.isEnable) return;
		// Maps the pointer to a bar position: len is the thumb length, the view's share of content
		// times the track size, and the thumb centre is clamped to the track. With size 480,
		// viewHeight 600, height 600 and barBasePos 300, len is 240 and (300 - 120) / 240 = 0.75,
		// so y = 450.
		float barBasePos = mousePosition.y - (BAR_BASE_POS_Y - top);
		float len = (this.size * (end - start));
		float pos = Mathf.Clamp(barBasePos - (len / 2f), 0f, size - len) / (size - len);
		this.y = this.height * pos;
	}

	/// <summary>
	/// Scroll View Scroll
	/// </summary>
	public void Scroll(float dy)
	{
		if (!this.isEnable) return;

		if (!this.dragEnable && !this.BarActive && !isBarDelay)
		{
			return;
		}

		// Releasing while the bar is active or pending turns it off and gives no fling.
		if (this.BarActive || isBarDelay)
		{
			BarDisable();
			return;
		}

		this.vy = dy;
	}

	/// <summary>
	/// Update Se
	/// </summary>
	private void UpdateSe()
	{
		float dv = Mathf.Abs(y - prevY);
		// Moves under 0.2 per frame neither add distance nor count down the delay.
		if (dv < 0.2f) return;

		this.ticky += dv;
		this.delay -= Time.deltaTime;

		// A tick sounds only when the last tick's delay has run out and at least DISTANCE_SOUND
		// has scrolled since; playing it resets the distance and sets the delay to 80% of the
		// sound's length.
		if (delay > 0) return;
		if (ticky < DISTANCE_SOUND) return;

		PlaySe();
	}

	/// <summary>
	/// Reset Se
	/// </summary>
	private void ResetSe()
	{
		ResetTicky();
		SetSeDelay();
	}

	/// <summary>
	/// Reset ticky
	/// </summary>
	private void ResetTicky()
	{
		this.ticky = 0;
	}

	/// <summary>
	/// Reset delay
	/// </summary>
	private void ResetDelay()
	{
		this.delay = 0;
	}

	/// <summary>
	/// Set se delay
	/// </summary>
	private void SetSeDelay()
	{
		this.delay = GlobalObject.instance.SeLength(SeName.page_scroll) * 0.8f;
	}

	/// <summary>
	/// Play Se
	/// </summary>
	private void PlaySe()
	{
		GlobalObject.instance.PlaySe(SeName.page_scroll);
		ResetSe();
	}

	public int repeatCount
	{
		// Whole rows scrolled past loopTop; truncating integer division makes any y less than one
		// row below loopTop count as 0.
		get { return (Mathf.FloorToInt(y) - loopTop) / loopHeight; }
	}

	/// <summary>
	/// Get Bar Start
	/// </summary>
	public float start
	{
		// start and end are the visible window's edges as fractions of content plus view height,
		// and they set the bar thumb length.
		get { return y / (height + viewHeight); }
	}

	/// <summary>
	/// Get Bar End
	/// </summary>
	public float end
	{
		get { return (y + viewHeight) / (height + viewHeight); }
	}

	/// <summary>
	/// Get Bar Top
	/// </summary>
	public float top
	{
		get { return viewTop + barOffset; }
	}

	/// <summary>
	/// Get Bar Pix
	/// </summary>
	public float size
	{
		get { return viewHeight + this.barHeightOffset; }
	}
}
