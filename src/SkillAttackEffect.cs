/*
 * Runs an elemental skill effect: MyUpdate moves it by velocity, and Update scales it from 1 up to
 * scaleRate over its life while fading it out in the second half.
 */
using UnityEngine;

public class SkillAttackEffect : EffectBase {
	public UISprite sprite;
	public Vector3 velocity;
	public float scaleRate = 2f;
	
	private string[] spriteNames = new string[]{
		string.Empty,
		"effect_fire",
		"effect_ice",
		"effect_wind",
		"effect_earth",
		"effect_thunder",
	};
	public void Init(int type){
		// Index 0 is the empty name and 1 to 5 are the elements, so type must lie between 0 and 5.
		sprite.spriteName = spriteNames[type];
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	void Update(){
		float t1 = (float)frame / (float)lifeFrame;
			// Color.Lerp clamps t to [0, 1]. Since t1*2-1 is negative in the first half, the
			// colour stays white until halfway and then fades to transparent.
			sprite.color = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 0f), t1 * 2f - 1f);
			transform.localScale = new Vector3(1f + t1 * (scaleRate - 1f), 1f + t1 * (scaleRate - 1f), 1f);
	}
	
	public override bool MyUpdate(){
		transform.localPosition += velocity;
		
		return base.MyUpdate();
	}
}
