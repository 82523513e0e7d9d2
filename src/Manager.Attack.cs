/*
 * Resolves one hit whose damage has already been calculated. AttackChara (normal battle) and
 * AttackOpponent (arena, both sides Defender) follow the same order. First, missing or dead
 * targets are dropped. A skill reflect takes the whole hit, and a normal-attack reflect splits it.
 * ApplyHitDamage then lowers HP and the popups are shown. The on-hit effects (damage return,
 * drain, stun, absorb, explosion, skill points) run next, and death is handled last. The isReflect
 * flag marks a hit that is itself a reflection: it is not reflected again and triggers no on-hit
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : 攻撃の命中処理 */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// 命中時の擬音の大きさ。連続ヒットごとに少しずつ大きくなる (hitIndex 0 = 1.0, 1 = 1.25 ...)。
	/// </summary>
	private static float GetGionMag(int hitIndex)
	{
		// hitIndex is clamped to 0..4, so the size runs from 1.0 to 2.0. For example, hitIndex 2
		// gives 1.5, and hitIndex 7 gives the same 2.0 as 4.
		return 1f + Mathf.Clamp(hitIndex, 0, 4) * 0.25f;
	}

	/// <summary>
	/// 攻撃の命中処理（通常のバトル）。
	/// attackHit はダメージ計算済みの値（CalculateDamage / CalculateSkillDamage）。
	/// 反射・無敵・ダメージ返し・スタン・吸収・爆発・撃破までをここでまとめて行い、
	/// 実際に与えたダメージと、スキル反射になったかを返す。
	/// </summary>
	private Manager.AttackResult AttackChara(Chara attackChara, Chara damageChara, AttackHit attackHit, SkillAttack skillAttack = null, int hitIndex = 0, bool disableReturn = false, bool showPopup = true, bool isReflect = false, SkillEffect.AutoType isAuto = SkillEffect.AutoType.None)
	{
		if (damageChara == null || attackHit == null)
		{
			return new Manager.AttackResult(0, false);
		}
		// 既に倒れているキャラには当たらない
		if (!damageChara.isAlive)
		{
			return new Manager.AttackResult(0, false);
		}

		// スキル攻撃の反射 : 反射アクションとして積み、ここではダメージを与えない
		if (this.TryReflectAttack(attackChara, damageChara, attackHit, skillAttack, isReflect))
		{
			// Zero damage with the flag set tells the caller the hit became a queued reflect
			// action.
			return new Manager.AttackResult(0, true);
		}

		// 通常攻撃（属性計算したダメージ）か。ダメージ返し・爆発・固定ダメージは含まない
		bool isNormalAttack = skillAttack == null && attackHit.DmgType == AttackHit.DamageType.Attr;

		// 通常攻撃の反射 : 攻撃者へ跳ね返し、残りを受ける
		attackHit = this.ReflectNormalAttack(attackChara, damageChara, attackHit, skillAttack, hitIndex, showPopup, isReflect);

		// HP before the hit is kept so that KillChara can tell a unit killed by this hit from one
		// that was already at 0.
		int hp = damageChara.hp;
		int damage = this.ApplyHitDamage(damageChara, attackHit, isAuto);

		bool isVisible = this.IsVisibleHit(damageChara);
		if (showPopup && isVisible)
		{
			this.CreateAttackHitPopup(attackChara, damageChara, attackHit, skillAttack, damage, hitIndex);
		}
		if (damageChara.isDefender)
		{
			Defender defender = (Defender)damageChara;
			if (defender.deckIcon != null)
			{
				defender.deckIcon.shakeVelocity.x = defender.deckIcon.shakeVelocity.x + 70f;
			}
			// 攻撃してきた敵に反撃する
			if (attackChara != null && attackChara.isAttacker)
			{
				// Only an Attacker source becomes the counter target, so hits from other defenders
				// do not redirect the counterattack.
				defender.counterTarget = (Attacker)attackChara;
			}
		}

		// When there is no attacker, or the hit is a reflection, no on-hit effects run. Death is
		// still checked below.
		if (attackChara != null && !isReflect)
		{
			// ダメージ返し : 受けたダメージを溜めておき、次の更新で周囲へ返す
			if (!disableReturn && damageChara.isDamageReturn)
			{
				// Damage accumulates over several hits until the flag is consumed elsewhere.
				damageChara.returnDamage += damage;
				damageChara.hasReturnDamage = true;
			}

			// Drain is checked for skill hits as well. The effects below apply only to normal
			// attacks.
			this.ApplyAttackDrain(attackChara, damageChara, skillAttack, damage);

			if (isNormalAttack)
			{
				this.ApplyAttackStun(attackChara, damageChara, isAuto);
				this.ApplyAttackAbsorb(attackChara, damage);
				this.AddExplosion(attackChara, damageChara, attackHit, damage, hitIndex);

				// ハンターミッションの攻撃イベント
				if (this.IsHxMEvent)
				{
					attackChara.AddAttackDamage(damageChara, damage);
					this.SendEventAttack(attackChara);
				}

				if (attackChara.isDefender && damageChara.isAttacker)
				{
					Defender attackDefender = (Defender)attackChara;
					// Counts normal-attack hits from defenders on attackers.
					this.attackAttackerCount++;
					// 通常攻撃が当たるとスキルポイントが溜まる（回復と同じく1ずつ）
					attackDefender.AddSkillPoint(1);
					if (hitIndex == 0)
					{
						// Only the first hit of a multi-hit attack triggers the partner SP heal.
						this.SpHealSuppoter(attackDefender, attackDefender.unit.pairSpHealRate, 0);
					}
				}
			}
		}

		// Death is checked after the on-hit effects, so drain and absorb have already run for a
		// killing blow.
		if (!damageChara.isAlive)
		{
			this.KillChara(attackChara, damageChara, skillAttack, hp, isAuto);
		}
		return new Manager.AttackResult(damage, false);
	}

	/// <summary>
	/// 攻撃の命中処理（アリーナ）。敵味方ともに Defender。
	/// 撃破・復活は DamageOpponent と同じ扱い、ダメージ返しはその場で周囲へ爆発として返す。
	/// </summary>
	private Manager.AttackResult AttackOpponent(Defender attackChara, Defender damageChara, AttackHit attackHit, SkillAttack skillAttack = null, int hitIndex = 0, bool showPopup = true, bool isReflect = false, SkillEffect.AutoType isAuto = SkillEffect.AutoType.None)
	{
		if (damageChara == null || attackHit == null)
		{
			return new Manager.AttackResult(0, false);
		}
		if (!damageChara.isAlive)
		{
			return new Manager.AttackResult(0, false);
		}

		if (this.TryReflectAttack(attackChara, damageChara, attackHit, skillAttack, isReflect))
		{
			return new Manager.AttackResult(0, true);
		}
		bool isNormalAttack = skillAttack == null && attackHit.DmgType == AttackHit.DamageType.Attr;
		attackHit = this.ReflectNormalAttack(attackChara, damageChara, attackHit, skillAttack, hitIndex, showPopup, isReflect);

		int hp = damageChara.hp;
		int damage = this.ApplyHitDamage(damageChara, attackHit, isAuto);

		if (damageChara.deckIcon != null)
		{
			damageChara.deckIcon.shakeVelocity.x += 70f;
		}
		// In the arena only the front deck position counts as visible. There is no VIP exception
		// here, unlike IsVisibleHit.
		bool isVisible = damageChara.deckIcon && damageChara.deckIcon.isFront;
		if (showPopup && isVisible)
		{
			this.CreateAttackHitPopup(attackChara, damageChara, attackHit, skillAttack, damage, hitIndex);
		}

		if (attackChara != null && !isReflect)
		{
			// ダメージ返し（爆発カウンター）
			if (damageChara.isDamageReturn)
			{
				// In the arena the return is dealt at once, not stored for a later update.
				this.ReturnAttackOpponents(damageChara, damage);
			}
			this.ApplyAttackDrain(attackChara, damageChara, skillAttack, damage);
			if (isNormalAttack)
			{
				this.ApplyAttackStun(attackChara, damageChara, isAuto);
				this.ApplyAttackAbsorb(attackChara, damage);
				this.AddExplosion(attackChara, damageChara, attackHit, damage, hitIndex);
				if (hitIndex == 0)
				{
					this.SpHealSuppoter(attackChara, attackChara.unit.pairSpHealRate, 0);
				}
			}
		}

		if (!damageChara.isAlive)
		{
			int minimumRequiredHp;
			int invincibleFrame;
			// 復活はこの攻撃の前に生きていた時だけ、1回まで
			if (hp > 0 && damageChara.escapeFromDeathCount < 1 && LimitedAuraExecute.CommandRessurect(damageChara.limitedAuraAssists, out minimumRequiredHp, out invincibleFrame))
			{
				damageChara.escapeFromDeathCount++;
				this.LimitedAuraRessurect(damageChara, minimumRequiredHp, invincibleFrame, isAuto);
			}
			else
			{
				this.DieOpponent(damageChara);
			}
		}
		return new Manager.AttackResult(damage, false);
	}

	/// <summary>
	/// スキル攻撃が反射されるか調べ、されるなら反射アクションを対象に積んで true を返す。
	/// 反射のやり直し（isReflect）や、スキルでない攻撃は反射しない。
	/// </summary>
	private bool TryReflectAttack(Chara attackChara, Chara damageChara, AttackHit attackHit, SkillAttack skillAttack, bool isReflect)
	{
		if (isReflect || skillAttack == null || attackChara == null)
		{
			return false;
		}
		foreach (SkillEffect skillEffect in damageChara.skillEffects)
		{
			SkillEffectReflect reflecter = skillEffect as SkillEffectReflect;
			if (reflecter == null)
			{
				continue;
			}
			// The first reflect effect whose CreateAttack gives a non-null action wins. A null
			// action lets the loop try the next effect.
			SkillReflectAction action = SkillReflectAction.CreateAttack(attackChara, skillAttack, damageChara, reflecter, attackHit.Damage);
			if (action != null)
			{
				damageChara.reflectActions.Add(action);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 通常攻撃反射（reflectnormal）。属性ダメージの通常攻撃だけが対象で、
	/// 攻撃者へ damageToCasterScale 分を返し、受ける側は damageToTargetScale 分だけ受ける。
	/// </summary>
	private AttackHit ReflectNormalAttack(Chara attackChara, Chara damageChara, AttackHit attackHit, SkillAttack skillAttack, int hitIndex, bool showPopup, bool isReflect)
	{
		if (isReflect || skillAttack != null || attackChara == null)
		{
			return attackHit;
		}
		// Only attribute-damage hits on a unit flagged isNormalAttackReturn are split. Any other
		// hit passes through unchanged.
		if (attackHit.DmgType != AttackHit.DamageType.Attr || !damageChara.isNormalAttackReturn)
		{
			return attackHit;
		}
		SkillEffectReflectNormal reflecter = null;
		foreach (SkillEffect skillEffect in damageChara.skillEffects)
		{
			reflecter = skillEffect as SkillEffectReflectNormal;
			if (reflecter != null)
			{
				break;
			}
		}
		if (reflecter == null)
		{
			return attackHit;
		}
		// The int casts truncate. For example, damage 101 with scales 0.25 and 0.75 sends 25 back
		// to the caster and leaves 75 on the target.
		int damageToCaster = (int)(attackHit.Damage * reflecter.damageToCasterScale);
		int damageToTarget = (int)(attackHit.Damage * reflecter.damageToTargetScale);
		if (damageToCaster > 0 && attackChara.isAlive)
		{
			if (this.isArena)
			{
				// The reflected part is sent as a reflect hit (isReflect set), so it cannot bounce
				// back again.
				this.AttackOpponentReflect((Defender)damageChara, (Defender)attackChara, damageToCaster, null, hitIndex, showPopup);
			}
			else
			{
				this.AttackCharaReflect(damageChara, attackChara, damageToCaster, null, hitIndex, true, showPopup);
			}
		}
		// The target takes a new hit of the reduced amount with the original hit type, even when
		// the caster was dead and received nothing.
		return new AttackHit(damageToTarget, attackHit.HitType);
	}

	/// <summary>
	/// 無敵・特殊オーラの無傷判定をしてから HP を減らし、与えたダメージを返す。
	/// </summary>
	private int ApplyHitDamage(Chara damageChara, AttackHit attackHit, SkillEffect.AutoType isAuto)
	{
		int damage = attackHit.Damage;
		// A no-damage state zeroes the hit, but HP is still written back through the clamp below.
		if (damageChara.isNoDamage)
		{
			damage = 0;
		}
		else if (damageChara.isDefender)
		{
			Defender defender = (Defender)damageChara;
			// 特殊オーラ : 一定確率でダメージを受けない
			if (damage > 0 && LimitedAuraExecute.CommandHpNoDamage(defender.limitedAuraAssists))
			{
				damage = 0;
				this.CreateLimitedAuraEffect(defender);
			}
		}
		// HP is clamped at 0, but the returned value is the full damage. For example, HP 30 hit
		// for 50 ends at 0 and returns 50, which then feeds drain and damage return.
		damageChara.hp = Mathf.Max(damageChara.hp - damage, 0);
		return damage;
	}

	/// <summary>
	/// 前列にいない味方（VIP以外）は被弾しても演出を出さない。
	/// </summary>
	private bool IsVisibleHit(Chara damageChara)
	{
		if (!damageChara.isDefender)
		{
			return true;
		}
		Defender defender = (Defender)damageChara;
		// A defender's hit is visible when its deck icon exists and sits in the front row, or when
		// it is the VIP.
		return (defender.deckIcon && defender.deckIcon.isFront) || defender.isVip;
	}

	/// <summary>
	/// ダメージ数字・ヒットエフェクト・擬音・SE・揺れ。
	/// </summary>
	private void CreateAttackHitPopup(Chara attackChara, Chara damageChara, AttackHit attackHit, SkillAttack skillAttack, int damage, int hitIndex)
	{
		Dir16 dir = Dir16.Up;
		if (attackChara != null)
		{
			dir = Dirf.GetLookAtDir16(attackChara.mapPosition, damageChara.mapPosition);
		}
		// Critical hits use a yellow label and the shrinking scale type. All other hits are white
		// and use the normal scale.
		Color labelColor = (attackHit.HitType == AttackHit.HitEffect.Critical) ? Color.yellow : Color.white;
		// クリティカルは大きく出して縮める
		RiseLabel.ScaleType scaleType = (attackHit.HitType == AttackHit.HitEffect.Critical) ? RiseLabel.ScaleType.ToSmall : RiseLabel.ScaleType.Normal;
		this.CreateBoundLabel(damageChara.transform.localPosition, damage.ToString(), labelColor, dir, this.GetDamageScale(damage), scaleType);

		// 連続ヒットで同じ場所に重ならないよう少しずらす
		Vector3 delta = new Vector3((Rnd.value - 0.5f) * Manager.screenMarginCenter, (Rnd.value - 0.5f) * Manager.screenMarginCenter, 0f);
		this.CreateHitEffect(attackChara, damageChara, attackHit, delta);
		float gionMag = Manager.GetGionMag(hitIndex);
		if (skillAttack != null)
		{
			this.CreateSpAtkGion(attackChara, damageChara, gionMag);
		}
		else
		{
			this.CreateNorAtkGion(attackChara, damageChara, gionMag);
		}
		this.go.PlaySe("attack_physical");

		// damageAmount rises only when a popup is shown, so hidden hits do not count.
		damageChara.damageAmount++;
		bool isVip = damageChara.isDefender && ((Defender)damageChara).isVip;
		// The VIP is never shaken by hits.
		if (!isVip)
		{
			damageChara.SetShakeVelocity(new Vector2((float)this.go.playerParamInfo.shakePower, 0f));
		}
	}

	/// <summary>
	/// 通常攻撃が当たると、スタンゲージ（stunHp）を攻撃者のスタン攻撃力だけ減らし、尽きたらスタンさせる。
	/// スタン中とスタン明けの無効時間中は減らない。
	/// </summary>
	private void ApplyAttackStun(Chara attackChara, Chara damageChara, SkillEffect.AutoType isAuto)
	{
		if (!damageChara.isAlive)
		{
			return;
		}
		// The guards return early when the target has no stun gauge, the attacker has no stun
		// power, the target is already stunned or immune after a stun, has the DisableStun
		// attribute, or is the VIP.
		if (damageChara.maxStunHp <= 0 || attackChara.stunAtk <= 0)
		{
			return;
		}
		if (damageChara.isStunned || damageChara.stunInvalidFrame > 0)
		{
			return;
		}
		if (damageChara.IsAttribute(Chara.AssistParam.Attribute.DisableStun))
		{
			return;
		}
		if (damageChara.isDefender && ((Defender)damageChara).isVip)
		{
			return;
		}
		// For example, with maxStunHp 100, stunHp 30 and stunAtk 40, the gauge drops to -10 and a
		// stun follows.
		damageChara.stunHp -= attackChara.stunAtk;
		if (damageChara.stunHp > 0)
		{
			return;
		}
		// The gauge refills before the duration is checked, so a resisted stun still resets it.
		damageChara.stunHp = damageChara.maxStunHp;
		int stunTime = damageChara.ApplyTypeBoostStunTime(attackChara.unit.stunFrame + attackChara.assistStunFrame);
		// When the type-boosted time comes to 0 or less, only the resist effect is shown.
		if (stunTime <= 0)
		{
			this.CreateResistEffect(damageChara);
			return;
		}
		SkillEffectStun effect = new SkillEffectStun(this.go.homeStringList.GetString(BattleStringEnum.Manager_Swoon), stunTime);
		effect._isAutoSkill = isAuto;
		damageChara.skillEffects.Add(effect);
		if (this.IsVisibleHit(damageChara))
		{
			this.CreateCharaAnimEffect(damageChara.mapEffectPosition, (int)CharaAnimEffect.ID.GetStunned, "Make");
		}
		this.go.PlaySe("status_paralysis");
	}

	/// <summary>
	/// 吸収攻撃（attack x? drain）: 与えたダメージだけ攻撃者の HP を回復する。
	/// </summary>
	private void ApplyAttackDrain(Chara attackChara, Chara damageChara, SkillAttack skillAttack, int damage)
	{
		if (skillAttack == null || skillAttack.attackType != SkillAttack.AttackType.Drain)
		{
			return;
		}
		// Nothing is healed for zero damage or when the attacker has died.
		if (damage <= 0 || !attackChara.isAlive)
		{
			return;
		}
		attackChara.AddHp(damage, false);
		this.CreateSkillEffectRiseLabel(attackChara, "HP+" + damage.ToString(), Chara.ParamType.Hp, false);
	}

	/// <summary>
	/// 吸収効果（absorb）を持つ攻撃者は、通常攻撃のたびに HP が回復する。
	/// conditionValue 0 は攻撃時（最大HP基準）、1 は与ダメージ時（与えたダメージ基準、0ダメージでは回復しない）。
	/// </summary>
	private void ApplyAttackAbsorb(Chara attackChara, int damage)
	{
		if (!attackChara.isAlive)
		{
			return;
		}
		int heal = 0;
		foreach (SkillEffect skillEffect in attackChara.skillEffects)
		{
			SkillEffectAbsorb absorb = skillEffect as SkillEffectAbsorb;
			if (absorb == null || absorb.attackType != SkillEffectAbsorb.AttackType.Attack)
			{
				continue;
			}
			// conditionValue 0 heals on every attack. Any other value heals only when damage was
			// dealt.
			if (absorb.conditionValue != 0 && damage <= 0)
			{
				continue;
			}
			if (absorb.valueType == SkillEffectAbsorb.ValueType.Fixed)
			{
				heal += absorb.fixedValue;
			}
			else
			{
				// For example, rate 10 with maxHp 500 heals 50 when conditionValue is 0. With
				// conditionValue 1 and damage 123 it heals floor(12.3), which is 12. Heals from
				// several absorb effects add up.
				int baseValue = (absorb.conditionValue == 0) ? attackChara.maxHp : damage;
				heal += Mathf.FloorToInt(baseValue * absorb.rateValue * 0.01f);
			}
		}
		if (heal <= 0)
		{
			return;
		}
		attackChara.AddHp(heal, false);
		if (this.IsVisibleHit(attackChara))
		{
			this.CreateSkillEffectRiseLabel(attackChara, "HP+" + heal.ToString(), Chara.ParamType.Hp, false);
		}
	}

	/// <summary>
	/// 爆発タイプ（unit.isExplosionArea）の通常攻撃は、当たったキャラの周囲にも時間差でダメージを与える。
	/// 爆発ダメージは元のダメージ × ExplosionRangeRate、巻き込むのは当たったキャラの陣営だけ。
	/// </summary>
	private void AddExplosion(Chara attackChara, Chara damageChara, AttackHit attackHit, int damage, int hitIndex)
	{
		if (attackChara.unit.isExplosionArea <= 0)
		{
			return;
		}
		// Explosion hits do not start further explosions, which keeps them from chaining.
		if (attackHit.HitType == AttackHit.HitEffect.Explosion)
		{
			return;
		}
		// For example, damage 80 with ExplosionRangeRate 0.5 gives 40. A result of 0 or less skips
		// the explosion entirely.
		int explosionDamage = Mathf.FloorToInt(damage * attackChara.ExplosionRangeRate);
		if (explosionDamage <= 0)
		{
			return;
		}
		int range = attackChara.ExplosionRangeDistance;
		List<Chara> targets = new List<Chara>();
		if (this.isArena)
		{
			// In the arena, the explosion hits whichever side holds the damaged unit.
			List<Defender> side = this.opponents.Contains((Defender)damageChara) ? this.aliveOpponents : this.aliveDefenders;
			foreach (Defender d in side)
			{
				targets.Add(d);
			}
		}
		else if (damageChara.isAttacker)
		{
			foreach (Attacker a in this.attackers)
			{
				if (a.isAlive)
				{
					targets.Add(a);
				}
			}
		}
		else
		{
			// On the defender side, only units visible in the front row or the VIP are caught.
			foreach (Defender d in this.aliveDefenders)
			{
				if (this.IsVisibleHit(d))
				{
					targets.Add(d);
				}
			}
		}
		foreach (Chara target in targets)
		{
			if (target == damageChara)
			{
				continue;
			}
			// The distance test is strict. Each entry is queued on the attacker's explosionList
			// for time-delayed damage, not dealt here.
			if ((target.mapPosition - damageChara.mapPosition).magnitude < range)
			{
				attackChara.explosionList.Add(new ExplosionInfo(damageChara, target, damageChara.mapPosition, explosionDamage, range, hitIndex));
			}
		}
	}

	/// <summary>
	/// 攻撃で HP が尽きたキャラの撃破処理。
	/// </summary>
	private void KillChara(Chara attackChara, Chara damageChara, SkillAttack skillAttack, int hpBefore, SkillEffect.AutoType isAuto)
	{
		if (damageChara.isAttacker)
		{
			// 既に0だった（同じフレームで倒れた）敵は二重に数えない
			if (hpBefore <= 0)
			{
				return;
			}
			Attacker attacker = (Attacker)damageChara;
			this.DieAttacker(attacker, attackChara, false);
			// Records whether the last attacker kill came from a skill.
			this.lastDieAttackerBySkill = (skillAttack != null);
			return;
		}
		Defender defender = (Defender)damageChara;
		int cmdHealHp;
		int invincibleFrame;
		// 瀕死からの復活は1回まで、この攻撃の前に生きていた時だけ
		if (hpBefore > 0 && defender.escapeFromDeathCount < 1 && LimitedAuraExecute.CommandRessurect(defender.limitedAuraAssists, out cmdHealHp, out invincibleFrame))
		{
			defender.escapeFromDeathCount++;
			this.LimitedAuraRessurect(defender, cmdHealHp, invincibleFrame, isAuto);
		}
		else if (hpBefore > 0)
		{
			this.DieDefender(defender);
		}
	}
}
