// Stand-in for NGUI's IgnoreTimeScale: a behaviour that measures the frame time unaffected by Time.timeScale.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeDelta = 0f;
	int mLastFrame = -1;

	public float realTimeDelta { get { return mTimeDelta; } }

	protected virtual void OnEnable()
	{
		mTimeDelta = 0f;
		mLastFrame = Time.frameCount;
	}

	// The unscaled time of this frame on the first call in a frame, 0 on later calls in the same frame.
	protected float UpdateRealTimeDelta()
	{
		int frame = Time.frameCount;
		mTimeDelta = (frame != mLastFrame) ? Time.unscaledDeltaTime : 0f;
		mLastFrame = frame;
		return mTimeDelta;
	}
}
