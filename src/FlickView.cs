/*
 * Turns touch drags and flicks into a paged index that wraps around count pages, horizontally in
 * FlickView and vertically in YFlickView. StartTouch arms dragging when the touch falls inside the
 * valid range. Move accumulates drag and steps index once the drag passes half a page. Flick
 * converts the release distance into a velocity, which Update spends through Move with decay each
 * frame before easing the fractional dispIndex back to index. Subclasses supply only the axis:
 * which mouse coordinate gates the touch and which vector component counts as distance.
 */
using UnityEngine;

/// <summary>
/// Flick Base
/// </summary>
public abstract class FlickBase
{
	/// <summary>
	/// Phase
	/// </summary>
	public enum Phase
	{
		Wait,
		Drag,
		Keep,
		Reduction
	}

	/// <summary>
	/// index is the committed page and dispIndex the shown fractional position, wrapped into [0,
	/// count) by Mathf.Repeat; drag is the pixel offset from index that dispIndex is built from.
	/// </summary>
	public int			index;
	public int			count;
	public float		dispIndex;
	public int			dragIndex;
	public float		indexWidth;
	public float		drag;
	public bool			isDrag;
	/// <summary>
	/// Pixels per frame fed back into Move by Update; Flick sets it to d * 200 / indexWidth, and
	/// each frame multiplies it by resist until it falls to minV or below.
	/// </summary>
	public float		velocity;
	public float		resist = 0.9f;
	public float		flickMinD = 10f;
	public float		minV = 10f;
	public float		validRangeMin;
	public float		validRangeMax;
	public bool			dragEnable;
	public float		duration = 0.9f;
	public float		pduration = 1f;
	public Phase		phase;

	/// <summary>
	/// Constructor
	/// </summary>
	protected FlickBase()
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public FlickBase(float indexWidth, float min, float max)
	{
		this.indexWidth = indexWidth;
		this.validRangeMin = min;
		this.validRangeMax = max;
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public FlickBase(int count, float indexWidth, float min, float max)
	{
		this.count = count;
		this.indexWidth = indexWidth;
		this.validRangeMin = min;
		this.validRangeMax = max;
	}

	/// <summary>
	/// Frame advancement
	/// </summary>
	public void Update()
	{
		// Nothing runs while a finger is down; StartTouch sets isDrag and Flick clears it.
		if (!this.isDrag)
		{
			// Inertia replays the velocity as a drag distance, so crossing half a page still steps
			// index through Move. Move does nothing unless dragEnable was set at touch start.
			if (Mathf.Abs(this.velocity) > this.minV)
			{
				this.Move(this.ComputeDistance(this.velocity));
				this.velocity *= resist;

				// On the frame inertia dies, SmoothMove may commit a short flick to the
				// neighbouring page before the ease-back starts.
				if (Mathf.Abs(this.velocity) <= this.minV)
				{
					this.SmoothMove();
					this.ChangePhase(Phase.Reduction);
				}
			}
			else
			{
				// Settling shrinks the offset from index by the duration factor each frame. With
				// index 2, dispIndex 2.5 and duration 0.9 it goes 0.45, then 0.405 and so on;
				// phase returns to Wait once the two compare as approximately equal.
				if (!Mathf.Approximately(this.dispIndex, this.index))
				{
					this.dispIndex = Mathf.Repeat(this.index + this.CalcDuration(), this.count);
					if (Mathf.Approximately(this.dispIndex, this.index))
					{
						this.ChangePhase(Phase.Wait);
					}
				}
			}
		}
	}

	/// <summary>
	/// Smooth Move
	/// </summary>
	private void SmoothMove()
	{
		// Acts only when index has not changed since StartTouch; a drag that already crossed half
		// a page was committed by Move.
		if (this.dragIndex != this.index) return;

		float duration = CalcDuration();
		// Returns unless the offset lies in the direction of travel: positive velocity lowers drag
		// and pushes dispIndex below index, which gives a negative offset.
		if (duration * velocity >= 0f)
		{
			return;
		}

		// With positive velocity, subtracting count turns a wrapped position such as dispIndex 4.8
		// with index 0 and count 5 into -0.2, so the sign test below picks the near neighbour.
		float di = this.dispIndex;
		if (this.velocity > 0 && duration < 0)
		{
			di -= count;
		}
		float f = (di - this.index) % 1f;

		// Squares are compared so the sign drops out: a fractional offset of magnitude between
		// 0.15 and 0.5 moves one page. For index 2 and dispIndex 1.7 the offset is -0.3, so index
		// becomes 1.
		float initial = f * f;
		float thre = 0.5f * 0.5f;
		if (initial > 0.15f * 0.15f && initial < thre)
		{
			if (di - this.index > 0)
			{
				this.ChangeIndex((this.index + 1) % this.count);
			}
			else
			{
				this.ChangeIndex((this.index - 1 + this.count) % this.count);
			}
		}
	}

	/// <summary>
	/// Calcurate Duration
	/// </summary>
	private float CalcDuration()
	{
		// Signed offset of dispIndex from index, scaled by duration. An offset of magnitude 1 or
		// more is taken the short way round the ring: with count 5, index 0 and dispIndex 4.8, the
		// raw 4.8 becomes (4.8 - 5) * 0.9 = -0.18.
		float duration = this.dispIndex - this.index;
		if (Mathf.Abs(duration) < 1)
		{
			duration *= this.duration;
		}
		else
		{
			if (duration < 0)
			{
				duration = (duration + count) * this.duration;
			}
			else
			{
				duration = (duration - count) * this.duration;
			}
		}

		return duration;
	}

	/// <summary>
	/// Renewal
	/// </summary>
	public void Renew(int count)
	{
		// Resets the position to page 0 and turns dragging off until the next StartTouch;
		// velocity, phase and isDrag are left as they are.
		this.count = count;
		this.dispIndex = 0;
		this.index = 0;
		this.drag = 0;
		this.dragEnable = false;
	}

	/// <summary>
	/// Renewal
	/// </summary>
	public void Renew(int count, float indexWidth, float min, float max)
	{
		this.count = count;
		this.indexWidth = indexWidth;
		this.validRangeMin = min;
		this.validRangeMax = max;
		this.dispIndex = 0;
		this.index = 0;
		this.drag = 0;
		this.dragEnable = false;
	}

	/// <summary>
	/// Reset Touch
	/// </summary>
	public void ResetTouch()
	{
		this.dragEnable = false;
	}

	/// <summary>
	/// Touch
	/// </summary>
	public void StartTouch(Vector2 mousePosition)
	{
		// The gate is decided once per touch; Move and Flick check it, but StartTouch still enters
		// Drag and stops inertia either way.
		this.dragEnable = this.IsDragEnable(mousePosition);

		this.drag = 0;
		this.dragIndex = this.index;
		this.isDrag = true;
		this.ChangePhase(Phase.Drag);
		this.velocity = 0;
	}

	/// <summary>
	/// Move
	/// </summary>
	public void Move(Vector3 distance)
	{
		if (!this.dragEnable) return;
		float d;

		d = this.ComputeD(distance);
		// Subtracted, so a positive finger movement lowers drag and leads toward the previous
		// page.
		this.drag -= d;

		// Past half a page the index steps and drag is rebased by one page width, keeping
		// dispIndex continuous: with indexWidth 100, a drag of 60 moves to index + 1 with drag
		// -40. count must be positive here, since the index is taken modulo count.
		if (this.drag > this.indexWidth * 0.5f)
		{
			ChangeIndex((this.index + 1) % this.count);
			this.drag -= this.indexWidth;
			this.velocity *= this.pduration;
		}
		if (this.drag < -this.indexWidth * 0.5f)
		{
			ChangeIndex((this.index - 1 + this.count) % this.count);
			this.drag += this.indexWidth;
			this.velocity *= this.pduration;
		}
		this.dispIndex = Mathf.Repeat(this.index + (this.drag / this.indexWidth), this.count);
	}

	/// <summary>
	/// Flick
	/// </summary>
	public void Flick(Vector3 distance)
	{
		float d = this.ComputeD(distance);
		// Release always ends the drag and enters Reduction, even when the touch began outside the
		// valid range.
		this.isDrag = false;
		this.ChangePhase(Phase.Reduction);
		if (!this.dragEnable) return;

		// With d 30 and indexWidth 300 the velocity is 20, above the default minV of 10, so phase
		// becomes Keep; a move shorter than flickMinD gives no inertia.
		this.velocity = d * 200 / this.indexWidth;
		if (Mathf.Abs(d) < this.flickMinD)
		{
			this.velocity = 0;
		}
		else if (Mathf.Abs(this.velocity) > this.minV)
		{
			ChangePhase(Phase.Keep);
		}
	}

	/// <summary>
	/// Plays the page scroll sound only on an actual change, so repeated calls with the same index
	/// are silent.
	/// </summary>
	private void ChangeIndex(int _index)
	{
		if (this.index != _index)
		{
			this.index = _index;
			GlobalObject.instance.PlaySe(SeName.page_scroll);
		}
	}

	/// <summary>
	/// Change Phase
	/// </summary>
	public void ChangePhase(Phase _phase)
	{
		this.phase = _phase;
	}

	#region virtual method

	/// <summary>
	/// Compute Distance
	/// </summary>
	protected abstract Vector3 ComputeDistance(float d);

	/// <summary>
	/// Is Drag Ennable
	/// </summary>
	protected abstract bool IsDragEnable(Vector2 mousePosition);

	/// <summary>
	/// Compute d
	/// </summary>
	protected abstract float ComputeD(Vector3 distance);

	#endregion
}

/// <summary>
/// Flick scroll
/// </summary>
public class FlickView : FlickBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	private FlickView()
	{ }

	/// <summary>
	/// Constructor
	/// </summary>
	public FlickView(float indexWidth, float minY, float maxY) : base(indexWidth, minY, maxY)
	{ }

	/// <summary>
	/// Constructor
	/// </summary>
	public FlickView(int count, float indexWidth, float minY, float maxY) : base(count, indexWidth, minY, maxY)
	{ }

	/// <summary>
	/// Horizontal paging: a touch counts only when its y lies strictly between the valid range
	/// bounds, and only the x component of movement is used.
	/// </summary>
	protected override bool IsDragEnable(Vector2 mousePosition)
	{
		return mousePosition.y > this.validRangeMin && mousePosition.y < this.validRangeMax;
	}

	protected override float ComputeD(Vector3 distance)
	{
		return distance.x;
	}

	protected override Vector3 ComputeDistance(float d)
	{
		return new Vector3(d, 0f, 0f);
	}
}

/// <summary>
/// Flick Scroll
/// </summary>
public class YFlickView : FlickBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	private YFlickView()
	{ }

	/// <summary>
	/// Constructor
	/// </summary>
	public YFlickView(float indexWidth, float minX, float maxX) : base(indexWidth, minX, maxX)
	{ }

	/// <summary>
	/// Constructor
	/// </summary>
	public YFlickView(int count, float indexWidth, float minX, float maxX) : base(count, indexWidth, minX, maxX)
	{ }

	#region FlickBase

	/// <summary>
	/// Vertical counterpart: the touch is gated on x, and movement is taken from y.
	/// </summary>
	protected override bool IsDragEnable(Vector2 mousePosition)
	{
		return mousePosition.x > this.validRangeMin && mousePosition.x < this.validRangeMax;
	}

	protected override float ComputeD(Vector3 distance)
	{
		return distance.y;
	}

	protected override Vector3 ComputeDistance(float d)
	{
		return new Vector3(0f, d, 0f);
	}

	#endregion
}
