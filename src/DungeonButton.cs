/*
 * Holds a dungeon button's labels, background sprite and dungeon indices, caching its Tween in
 * Awake.
 */
using UnityEngine;

public class DungeonButton : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel commentLabel;

	[HideInInspector]
	public Tween tween;


	public UISprite bgSprite;
	
	public int dungeonTypeIndex;
	public int dungeonIndex;
	
	void Awake() {
		tween = GetComponent<Tween>();
	}
	
	void Update() {
	}
}
