/*
 * Draws an HP bar that redraws only after hp or maxHp changes, or on every frame while it is
 * blinking at low HP. Setting type picks sprites by enum index and hides both sprites for None.
 * Start must record the bar's original scale before Update scales it.
 */
using UnityEngine;

public class DefenderHpBar : MonoBehaviour {
	public enum Type {
		DefenseLine,
		Vip,
		None,
	}
	
	private static string[] bgSpriteNames = new string[]{
        "BtHpBarBase_DefenseLine",
        "BtHpBarBase_VIP",
        "BtHpBarBase_VIP"
    };
	private static string[] barSpriteNames = new string[]{
        "BtHpBar_DefenseLine",
        "BtHpBar_VIP",
        "BtHpBar_VIP"
    };
	
	public UISprite bgSprite;
	public UISprite barSprite;
	public UILabel hpLabel;
	
	private Type _type;
	public Type type {
		get {
			return _type;
		}
		set {
			_type = value;
			// Both arrays follow the enum order. None reuses the VIP names, but its sprites are
			// disabled.
			bgSprite.spriteName = bgSpriteNames[(int)_type];
			barSprite.spriteName = barSpriteNames[(int)_type];
			var enabled = value != Type.None;
			bgSprite.enabled = enabled;
			barSprite.enabled = enabled;
		}
	}
	
	private int _hp;
	public int hp {
		get {
			return _hp;
		}
		set {
			_hp = value;
			isModifed = true;
		}
	}
	
	private int _maxHp;
	public int maxHp {
		get {
			return _maxHp;
		}
		set {
			_maxHp = value;
			isModifed = true;
		}
	}
	
	private Vector3 srcScale;
	private bool isModifed = true;

	// Use this for initialization
	void Start () {
		srcScale = barSprite.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if(isModifed){
			isModifed = false;
			// A maxHp of 0 clears the label and hides the bar before any division by maxHp.
			if(maxHp == 0){
				hpLabel.text = string.Empty;
				barSprite.enabled = false;
			} else {
				hpLabel.text = string.Format("{0:D4}/{1:D4}", hp, maxHp);
				barSprite.enabled = type != Type.None;
				float rate = hp / (float)maxHp;
				// The 0.001 floor keeps the scale from reaching zero at 0 HP.
				barSprite.transform.localScale = new Vector3(Mathf.Max(0.001f, srcScale.x * rate), srcScale.y, srcScale.z);
				//HPが戦闘不能ライン以下なら明滅させる
				int deadHp = maxHp * GlobalObject.instance.playerParamInfo.resurrectRateDead / 100;
				deadHp = Mathf.Max(1, deadHp);
				if(hp <= deadHp){
					// Shifting by 10 and masking to 16 bits repeats every 64 frames, so t1 goes
					// from 0 to 1 once per 64 frames. The brightness swings between 0.25 and 1,
					// and isModifed stays true so the redraw continues each frame.
					float t1 = (float)((Manager.inctance.GameFrame+40) << 10 & 0xffff) / 0x10000;
					float light = Mathf.Sin(Mathf.PI * 2f * t1) * 0.5f + 0.5f;
					light = light * 0.75f + 0.25f;
					barSprite.color = new Color(light, light, light, 1f);
					isModifed = true;
				} else {
					barSprite.color = Color.white;
				}
			}
		}
	}
}
