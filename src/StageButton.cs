/*
 * Holds the labels, background sprite and stage index of one stage entry, and caches its Tween in
 * Awake.
 */
using UnityEngine;

public class StageButton : CYSAREX.DataObjectPool {
	public UILabel nameLabel;
	public UILabel commentLabel;
	public UILabel clearLabel;
	[HideInInspector]
	public Tween tween;
	public UISprite bgSprite;
	public int stageIndex;

	void Awake () {
		tween = GetComponent<Tween>();
	}
	
	void Update () {
	}
}
