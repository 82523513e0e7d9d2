/*
 * Plays a title intro from the integer frame counter time: a fade-in while the scale shrinks from
 * 1 + fallScale to 1, then sine bounces whose timing OnValidate derives, then rest at scale 1 and
 * full alpha.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BootTitleAnimation : MonoBehaviour
{
	[Range(0, 300)]
	public int time = 0;

	public UIWidget widget = null;

	public int fallTime = 90;
	public float fallScale = 3f;
	public int firstJumpTime = 20;
	public float firstJumpScale = 0.1f;

	public float jumpBounce = 0.5f;
	public List<Jump> jumps = new List<Jump>();

	public int jumpsLastTime = 0;

	public bool update = false;
	public bool reset = false;
	
	void Start()
	{
	
	}
	
	void Update()
	{
		if(time <= fallTime)
		{
			transform.localScale = Vector3.one + Vector3.one * (1f - (float)time/(float)fallTime) * fallScale;
			widget.alpha = (float)time/(float)fallTime;
		}
		else if(time <= jumpsLastTime)
		{
			for(int i=0; i<jumps.Count; i++)
			{
				int t = time - jumps[i].offset;

				if(0<t && t <= jumps[i].time)
				{
					// Each bounce is a half sine, so it begins and ends at scale 1.
					transform.localScale = Vector3.one + Vector3.one * Mathf.Sin((float)t/(float)jumps[i].time*Mathf.PI) * jumps[i].scale;
				}
			}
		}
		else
		{
			widget.alpha = 1;
			transform.localScale = Vector3.one;
		}
		if(update) time++;
		
		if(reset)
		{
			reset = false;
			time = 0;
		}
	}

	[Serializable]
	public class Jump
	{
		public int offset = 0;
		public int time = 20;
		public float scale = 0.1f;
	}

	void OnValidate()
	{
		int currentOffset = fallTime;
		float currentScale = firstJumpScale;
		int currentTime = firstJumpTime;

		// Example: fallTime 90, firstJumpTime 20, firstJumpScale 0.1, jumpBounce 0.5 and three
		// jumps give offsets 90, 110, 120, times 20, 10, 5, scales 0.1, 0.05, 0.025 and
		// jumpsLastTime 125.
		for(int i=0; i<jumps.Count; i++)
		{
			jumps[i].time = currentTime;
			currentTime = Mathf.RoundToInt(currentTime * jumpBounce);
			currentTime = Mathf.Max(1, currentTime);

			jumps[i].scale = currentScale;
			currentScale *= jumpBounce;

			jumps[i].offset = currentOffset;
			currentOffset += jumps[i].time;
		}
		jumpsLastTime = currentOffset;
	}
}
