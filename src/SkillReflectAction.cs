/*
 * Describes a pending reflection of a skill, sent by a target's reflect effect back toward the
 * caster. Three static factories check their arguments and throw ArgumentNullException for null
 * inputs. They return null when reflection does not apply: the target is a defender that is
 * neither VIP nor in front, the reflecter rejects the skill or change, or the reflecter's filter
 * is outside the factory's category. Otherwise they build the matching subclass. Its IsValid is
 * combined in IsExecutable with both characters being alive.
 */
using System;

public abstract class SkillReflectAction
{
	public Chara caster;

	public Skill skill;

	public Chara target;

	public SkillEffectReflect reflecter;

	protected SkillReflectAction(Chara caster, Skill skill, Chara target, SkillEffectReflect reflecter)
	{
		this.caster = caster;
		this.skill = skill;
		this.target = target;
		this.reflecter = reflecter;
	}

	public static SkillReflectAction CreateDisease(Chara casterChara, Skill skill, Chara targetChara, SkillEffectReflect targetReflecter)
	{
		if (casterChara == null)
		{
			throw new ArgumentNullException("cacterChara");
		}
		if (skill == null)
		{
			throw new ArgumentNullException("skill");
		}
		if (targetChara == null)
		{
			throw new ArgumentNullException("targetChara");
		}
		if (targetReflecter == null)
		{
			throw new ArgumentNullException("targetReflecter");
		}
		// Non-VIP defenders whose deck icon is not in front never reflect, even when they have a
		// matching reflecter.
		if (targetChara.isDefender)
		{
			Defender defender = targetChara as Defender;
			if (!defender.isVip && !defender.deckIcon.isFront)
			{
				return null;
			}
		}
		if (!targetReflecter.CanReflectDisease(skill))
		{
			return null;
		}
		// Only disease-type filters produce a disease action. Any other filter returns null even
		// though CanReflectDisease passed.
		switch (targetReflecter.filter)
		{
		case SkillEffectReflect.Filter.TypeDisease:
		case SkillEffectReflect.Filter.Paralyze:
		case SkillEffectReflect.Filter.Poison:
		case SkillEffectReflect.Filter.Curse:
		case SkillEffectReflect.Filter.Seal:
			return new SkillReflectActionDisease(casterChara, skill, targetChara, targetReflecter);
		}
		return null;
	}

	public static SkillReflectAction CreateAttack(Chara casterChara, SkillAttack skill, Chara targetChara, SkillEffectReflect targetReflecter, int damageAmount = 0)
	{
		if (casterChara == null)
		{
			throw new ArgumentNullException("cacterChara");
		}
		if (skill == null)
		{
			throw new ArgumentNullException("skill");
		}
		if (targetChara == null)
		{
			throw new ArgumentNullException("targetChara");
		}
		if (targetReflecter == null)
		{
			throw new ArgumentNullException("targetReflecter");
		}
		if (targetChara.isDefender)
		{
			Defender defender = targetChara as Defender;
			if (!defender.isVip && !defender.deckIcon.isFront)
			{
				return null;
			}
		}
		if (!targetReflecter.CanReflectAttack(skill))
		{
			return null;
		}
		// damageAmount is passed on unchanged. The reflecter splits it into caster damage and
		// target damage inside the subclass constructor.
		if (targetReflecter.filter == SkillEffectReflect.Filter.TypeAttack)
		{
			return new SkillReflectActionDamage(casterChara, skill, targetChara, targetReflecter, damageAmount);
		}
		return null;
	}

	public static SkillReflectActionParamDown CreateParamChange(Chara casterChara, Skill skill, Chara targetChara, SkillEffectReflect targetReflecter, ISkillParamChange skillParamChange)
	{
		if (casterChara == null)
		{
			throw new ArgumentNullException("cacterChara");
		}
		if (skill == null)
		{
			throw new ArgumentNullException("skill");
		}
		if (targetChara == null)
		{
			throw new ArgumentNullException("targetChara");
		}
		if (targetReflecter == null)
		{
			throw new ArgumentNullException("targetReflecter");
		}
		if (skillParamChange == null)
		{
			throw new ArgumentNullException("skillParamChange");
		}
		// Here the reflecter check runs before the defender gate. Both must pass before the filter
		// is matched.
		if (!targetReflecter.CanReflectParamChange(skillParamChange))
		{
			return null;
		}
		if (targetChara.isDefender)
		{
			Defender defender = targetChara as Defender;
			if (!defender.isVip && !defender.deckIcon.isFront)
			{
				return null;
			}
		}
		switch (targetReflecter.filter)
		{
		case SkillEffectReflect.Filter.HpUp:
		case SkillEffectReflect.Filter.MspUp:
		case SkillEffectReflect.Filter.AtkUp:
		case SkillEffectReflect.Filter.DefUp:
		case SkillEffectReflect.Filter.AspUp:
		case SkillEffectReflect.Filter.RngUp:
		case SkillEffectReflect.Filter.SpdUp:
		case SkillEffectReflect.Filter.TypeParamDown:
			return new SkillReflectActionParamDown(casterChara, skill, targetChara, targetReflecter);
		}
		return null;
	}

	/// <summary>
	/// Liveness is checked at call time, so an action built earlier stops being executable once
	/// either character dies.
	/// </summary>
	public virtual bool IsExecutable()
	{
		return this.IsValid() && this.caster.isAlive && this.target.isAlive;
	}

	/// <summary>
	/// True when both actions have the same caster, skill, target and reflecter by ==, so two
	/// actions built from the same inputs count as continuing each other.
	/// </summary>
	public bool IsContinues(SkillReflectAction other)
	{
		return this.caster == other.caster && this.skill == other.skill && this.target == other.target && this.reflecter == other.reflecter;
	}

	public abstract bool IsValid();
}
