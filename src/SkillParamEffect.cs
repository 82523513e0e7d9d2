/*
 * Runs a stat-change effect tinted by Init's colour. It shrinks from srcScale to dstScale and
 * darkens toward opaque black in the second half of its life, while MyUpdate moves it by velocity.
 */
using UnityEngine;

public class SkillParamEffect : EffectBase {
	public UISprite sprite;
	public Vector3 velocity;
	public float srcScale = 1.5f;
	public float dstScale = 1f;
	
	private Color color = Color.white;
	
	public void Init(Color color){
		this.color = color;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	void Update(){
		float t1 = (float)frame / (float)lifeFrame;
			sprite.color = Color.Lerp(color, new Color(0f, 0f, 0f, 1f), t1 * 2f - 1f);
			// Squaring t1 makes the start slow: at half life the scale goes from 1.5 to only
			// 1.375.
			var scale = Mathf.Lerp(srcScale, dstScale, t1 * t1);
			transform.localScale = new Vector3(scale, scale, 1f);
	}
	
	public override bool MyUpdate(){
		transform.localPosition += velocity;
		
		return base.MyUpdate();
	}
}
