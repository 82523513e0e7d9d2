/*
 * Moves an attack effect in a straight line from its source toward its target, and when the
 * effect's lifetime ends it computes and applies the hit through Manager.
 */
using UnityEngine;

public class AttackAnimEffect : CharaAnimEffect {
	public enum Type {
		Fire,
		Water,
		Tree,
		Earth,
		Sky,
	}

	public Type type = Type.Fire;
	public Vector3 velocity = new Vector3(0.0f, 0.0f);
	int hitCount = 0;

	Chara attacker;
	Chara damage;

	public void Init(int imageId, string action, Color c, float baseLine, Vector3 src, Vector3 dst, Chara atk, Chara dmg, int hitCount)
	{
		// The step is the full distance over lifeFrame + 1, and one step is taken here. For
		// example, a distance of (210, 0) gives steps of 10 before FlipY.
		lifeFrame = 20;
		Vector3 velo = dst - src;

		this.velocity = (velo * (1.0f/ (this.lifeFrame + 1))).FlipY();

		transform.localPosition += velocity;

		attacker = atk;
		damage   = dmg;
		this.hitCount = hitCount;

		// 矢印を回転
		float angle = Mathf.Atan2(velo.x, velo.y) + Mathf.PI;
		transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle * (180f/Mathf.PI));

		base.Init(imageId, action, c, baseLine, Usage.CharaEffect);
	}

	public override bool MyUpdate()
	{
		transform.localPosition += velocity;

		bool isLive = base.MyUpdate();

		// The damage is computed only when the base update reports the effect as no longer live
		// and both references test true.
		if(!isLive && attacker && damage) {
			AttackHit info = Manager.inctance.CalculateDamage(attacker, damage);
			Manager.inctance.AttackCharaFromEffect(attacker, damage, info, hitCount);
		}

		return isLive;
	}
}
