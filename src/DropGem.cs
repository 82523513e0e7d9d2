/*
 * Shows a dropped gem whose rarity picks its sprite, and pulls attached animation effects toward
 * it every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropGem : MonoBehaviour {
	public enum Rarity {
		None, Normal, Rare, Event, Count,
	}
	
	public UISprite sprite;
	public int frame;
	public Vector3 velocity;
	public Vector3 scaleVelocity;
	
	public static string[] spriteNames = new string[]{
		string.Empty,
		"bisuke_jewel01",
		"bisuke_jewel02",
		"bisuke_jewel03",
	};
	
	private Rarity _type;
	public Rarity type {
		get {
			return _type;
		}
		set {
			if(_type != value){
				_type = value;
				// Each rarity maps straight to an index: None gives the empty name, and Count
				// clamps to the last sprite.
				var spriteIndex = (int)_type;
				if(spriteIndex < 0){
				}
				sprite.spriteName = spriteNames[Mathf.Clamp(spriteIndex, 0, spriteNames.Length - 1)];
			}
		}
	}
	
	public List<CharaAnimEffect> gemEffect = new List<CharaAnimEffect>();
	
	public void AddEffect(CharaAnimEffect animEffect){
		gemEffect.Add(animEffect);
	}
	
	void OnDestroy(){
		gemEffect.Clear();
	}

	void LateUpdate(){
		// Walking backward lets RemoveAt drop destroyed effects without skipping any. Each
		// remaining effect moves 12% of its remaining distance to the gem per frame, so it eases
		// in.
		for(var i = gemEffect.Count-1; i >= 0; i--){
			if(gemEffect[i] == null){
				gemEffect.RemoveAt(i);
			} else {
				gemEffect[i].transform.localPosition = Vector3.Lerp(gemEffect[i].transform.localPosition, transform.localPosition, 0.12f);
			}
		}
	}
}
