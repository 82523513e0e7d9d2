/**************************************************************/
/*!
	@file	AttackHit.cs
	@note	アリーナバトルダメージ計算処理をカプセル化したクラス
**/
/**************************************************************/

using UnityEngine;


public class AttackHit
{
	public enum DamageType
	{
		/// <summary>
		/// FlipBack skips Fixed hits; Attr is set only by CreateNorAttack.
		/// </summary>
		Fixed,
		Attr
	}

	public enum HitEffect
	{
		Normal,
		Critical,
		Explosion,
	}

	public int Damage
	{
		get;
		set;
	}

	public HitEffect HitType
	{
		get;
		set;
	}

	//命中タイプ 属性によるダメージ計算を行わない強制ダメージのタイプもある
	public DamageType DmgType
	{
		get;
		set;
	}

	private AttackHit()
	{}

	// 固定ダメージ(属性を考慮しない）不死身処理当
	public AttackHit(int dmg, bool allowZeroDamage = false)
	{
		// Damage is floored at 1, or at 0 when allowZeroDamage is set.
		SetDamage(dmg, allowZeroDamage);
		SetDamageType(DamageType.Fixed);
	}
	
	// 固定ダメージ(属性を考慮しない）不死身処理当
	public AttackHit(int dmg,HitEffect hitEffect)
	{
		SetDamage(dmg,false);
		SetDamageType(DamageType.Fixed);
		SetHitEffect(hitEffect);
	}
	//ノーマル攻撃
	public AttackHit(Chara src,Chara dst)
	{
		CreateNorAttack(src,dst);
	}

	//スキル攻撃(ダメージタイプ)
	public AttackHit(Chara src,Chara dst,SkillAttack skillAttack,float skillApplyRatio)
	{
	    // Both branches mark the hit Fixed, so FlipBack ignores it, yet the value still passes
	    // through the curse, type and defence steps of CalcAttackDamage.
	    int res = CalcAttackDamage(src, dst, () => {
	        if( skillAttack.attackType == SkillAttack.AttackType.Damage ){
	            SetDamageType(DamageType.Fixed);
	            return skillAttack.damage;
	        } else {
	            SetDamageType(DamageType.Fixed);
	            return src.Atk * skillApplyRatio;
	        }
	    });
	    SetDamage(res);
	}

	//スキル攻撃(回復タイプ)
	public AttackHit(Chara src,Chara dst,SkillDamage skillDamage,float skillApplyRatio)
	{
		if(skillDamage.attackType == SkillAttack.AttackType.Damage)//係数を回復量として扱う
		{
			SetDamageType(DamageType.Fixed);
			// The ratio is truncated to int and used as the flat amount, at least 1.
			SetDamage(Mathf.Max(1,(int)skillApplyRatio));
		}else{											//係数をパーセント量として扱う
			SetDamageType(DamageType.Fixed);
			// Otherwise it is a percent of dst.hp: hp 850 with ratio 10 gives floor(85.0) = 85.
			SetDamage( Mathf.Max(1, Mathf.FloorToInt( dst.hp*skillApplyRatio*0.01f ) ) );
		}
	}

	public int CalcAttackDamage(Chara src, Chara dst, System.Func<float> atkFunc )
	{
		//攻撃値 × ((95%～105%)の乱数) × (呪いを受けていると更にx0.5)) × 攻撃アップ
		float randvalue = 0.95f + Rnd.value * 0.1f;
		// The lambda runs here, first, which is also when a critical normal attack sets HitType.
		float uatk = atkFunc.Invoke();
		// Each curse halves the attack, so two curses give 0.25 times the value.
		if( src.assistParam.cursedCount > 0 ){
		    for( int i = 0;i < src.assistParam.cursedCount; ++i ){
		        uatk *= 0.5f;
		    }
		}
		//攻撃属性(攻)と(守)
		int velem = Mathf.Clamp(src.type, 0, 8);//攻撃者の属性 0～8
		// Clamping keeps both types within 0..8 for the lookups that use them as indexes.
		int telem = Mathf.Clamp(dst.type, 0, 8);//守備者の属性 0～8

		// 属性補正の計算
		float vabsorb = src.assistParam.assistLimitAtk[telem];
		int ubuppre = dst.ApplyTypeBoostDamageCut(velem);//属性リガレ強化時のダメージ値減少

		//攻撃値*属性攻撃補正×攻撃力乱数-(防御値+属性強化リガレ) 算出ダメージ
		int res = Mathf.Max(Mathf.FloorToInt(uatk*vabsorb*randvalue + 0.5f) - (dst.Def + ubuppre), 1);
		return res;
	}
	
	//ノーマル攻撃
	private void CreateNorAttack(Chara src,Chara dst)
	{
	    bool isCritical = src.isCritical;

        // isDefender is tested first, so the cast to Defender happens only for defenders.
        if (src.isDefender && dst.isStunned && LimitedAuraExecute.CommandCriticalInStun(((Defender)src).limitedAuraAssists)) {
            isCritical = true;
        }

        int dmg = CalcAttackDamage(src, dst, () => {
            if (isCritical)
            {
                SetHitEffect(HitEffect.Critical);
                return src.CriticalAtk;
            }
            return src.Atk;
        });

        SetDamage(dmg);
		SetDamageType(DamageType.Attr);
	}

	//ノーマル攻撃		反射処理
	public void FlipBack(Chara src,Chara dst)
	{
		// Hits built from a fixed amount or a skill are never reflected; only normal attacks are
		// recomputed.
		if(DmgType == DamageType.Fixed)
		{
			return;
		}

		if(src == null || dst == null)
		{
			return;
		}
		//反射攻撃
		CreateNorAttack(src,dst);
	}

	void SetDamage(int dmg,bool allowZeroDamage = false)
	{
		// Zero or negative input becomes 1, or 0 when allowZeroDamage is set.
		this.Damage = Mathf.Max(dmg,allowZeroDamage?0:1);
	}

	void SetDamageType(DamageType damageType)
	{
		DmgType = damageType;
	}

	void SetHitEffect(HitEffect hitEffect)
	{
		HitType = hitEffect;
	}
}
