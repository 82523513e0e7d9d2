/*
 * Holds a dropped egg's motion values, and a type that selects its sprite.
 */
using UnityEngine;

public class DropEgg : MonoBehaviour {
	public UISprite sprite;
	public int frame;
	public Vector3 velocity;
	public Vector3 scaleVelocity;
	
	public static string[] spriteNames = new string[]{
		"dropunit01",
		"dropunit02",
		"dropunit03",
		"dropunit04",
		"dropunit05",
		"dropunit06",
		"dropunit07",
		"dropunit08",
	};
	
	private int _type;
	public int type {
		get {
			return _type;
		}
		set {
			if(_type != value){
				_type = value;
				// Types 1 to 8 map to names 0 to 7; lower values clamp to the first name and
				// higher ones to the last. Since _type starts at 0, assigning 0 first changes
				// nothing and sets no sprite.
				var spriteIndex = _type - 1;
				if(spriteIndex < 0){
					//0はフレームの卵
				}
				sprite.spriteName = spriteNames[Mathf.Clamp(spriteIndex, 0, spriteNames.Length - 1)];
			}
		}
	}
	
	public int unitId;
	
	// Update is called once per frame
	void Update () {
	
	}
}
