using UnityEngine;

public partial class Defender
{
	/// <summary>
	/// 復帰させる前に、戦闘中の状態（行動・狙い・効果・スタン・反射・爆発・揺れ）を初期状態に戻す。
	/// HP と生死はここでは変えない。
	/// </summary>
	public void ResetState()
	{
		ChangePhase(Phase.Idle);
		actionStat = ActionStat.Stop;
		actionFrame = 0;
		targetChara = null;
		counterChara = null;
		velocity = Vector2.zero;
		hitCount = 0;
		skillHitCount = 0;
		skillEffects.Clear();
		reflectActions.Clear();
		ClearExplosion();
		returnDamage = 0;
		hasReturnDamage = false;
		stunHp = maxStunHp;
		stunInvalidFrame = 0;
		damageAmount = 0;
		ClearShake();
		ResetAssists();
	}

	/// <summary>
	/// HP バーを表示して、今の HP に合わせる。
	/// </summary>
	public void ViewHP()
	{
		isDispHpBar = true;
		if (hpBar != null && maxHp > 0)
		{
			hpBar.hpBarTexture.enabled = true;
			hpBar.SetProgress((float)Mathf.Clamp(hp, 0, maxHp) / maxHp);
		}
	}

	/// <summary>
	/// 生死を合わせる。生死は hp > 0 で決まるので、倒すときは HP を 0 に、起こすときは最低 1 にする。
	/// </summary>
	public void SetDead(bool isDead)
	{
		if (isDead)
		{
			hp = 0;
		}
		else if (hp <= 0)
		{
			hp = 1;
		}
	}
}
