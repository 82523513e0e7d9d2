/*
 * Draws a projectile that flies from attacker to target over its lifetime and takes its element's
 * colour. When it expires, it asks the manager to calculate the hit and apply it. Init must run
 * before the first MyUpdate, because it sets lifeFrame, velocity and both characters.
 */
using UnityEngine;

public class AttackEffect : EffectBase {
	public enum Type {
		Fire,
		Water,
		Tree,
		Earth,
		Sky,
	}
	
	public UISprite sprite;
	public Type type;
	public Vector3 velocity;
	private int hitCount;
	private Chara attacker;
	private Chara damage;
	
	public void Init(Type type, Vector3 src, Vector3 dst, Chara atk, Chara dmg, int hitCount){
		lifeFrame = 20;
		var delta = dst - src;
		// Dividing by lifeFrame + 1 splits the distance into 21 steps. Init takes one step at
		// once, and MyUpdate takes one on each of its 20 calls, with frame going from 0 up to 20.
		velocity = (delta * (1f / (lifeFrame + 1))).FlipY();
		transform.localPosition += velocity;
		attacker = atk;
		damage = dmg;
		// Atan2(x, y) measures from the +Y axis. Adding PI turns the sprite half a circle before
		// the radians are converted to degrees.
		float angle = Mathf.Atan2(delta.x, delta.y) + Mathf.PI;
		sprite.transform.localEulerAngles = new Vector3(0f, 0f, angle * 180f / Mathf.PI);
		sprite.color = GlobalObject.instance.playerParamInfo.GetTypeColor((int)type);
		this.hitCount = hitCount;
	}
	
	public override bool MyUpdate(){
		transform.localPosition += velocity;
		
		bool isAlive = base.MyUpdate();
		// Damage is dealt once, on the update that ends the effect. It is dealt only if both
		// characters still exist as Unity objects.
		if(!isAlive && attacker && damage){
			AttackHit hit = Manager.inctance.CalculateDamage(attacker, damage);
			Manager.inctance.AttackCharaFromEffect(attacker, damage, hit, hitCount);
		}
		return isAlive;
	}
}
