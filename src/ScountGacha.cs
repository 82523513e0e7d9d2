/*
 * A clip event that reports 60 in-frames and 30 out-frames to ClipEventBase; its own update hooks
 * add nothing beyond the base FixedUpdate.
 */
using UnityEngine;

public class ScountGacha : ClipEventBase
{
	public override int InFrame
	{
		get
		{
			return 60;
		}
	}

	public override int OutFrame
	{
		get
		{
			return 30;
		}
	}

	public GameObject wordPrefab;

	public Transform wordsRoot;

	public UISprite frameSprite;

	public UISprite arrowSprite;

	public UISprite underLineSprite;

	private void Start()
	{
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}

	private void Update()
	{
	}
}
