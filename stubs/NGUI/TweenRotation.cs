// Stand-in for NGUI's TweenRotation: tweens the local rotation of its object between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion rotation
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		rotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
