/*
 * Decides whether a disease skill or a parameter-change skill is reflected. Both Try methods
 * return null for a missing caster, target or skill, and for any automatic activation. Otherwise
 * they take the target's first reflect effect and let SkillReflectAction build the action. A
 * non-null result is the reflect action to use.
 */
using UnityEngine;

/* 戦闘中の管理を行うクラス : スキル反射の判定 */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// 対象にかかっている反射効果を探す（最初に見つかったもの）。
	/// </summary>
	private static SkillEffectReflect FindSkillEffectReflect(Chara target)
	{
		foreach (SkillEffect skillEffect in target.skillEffects)
		{
			SkillEffectReflect reflect = skillEffect as SkillEffectReflect;
			if (reflect != null)
			{
				return reflect;
			}
		}
		return null;
	}

	/// <summary>
	/// 状態異常スキルが反射されるなら反射アクションを返す。されないなら null。
	/// 使用者のいない発動と自動発動（特攻・マップスキル）は反射しない。
	/// </summary>
	private SkillReflectAction TryReflectDisease(Chara caster, Skill skill, Chara target, SkillEffect.AutoType isAuto)
	{
		if (caster == null || target == null || skill == null)
		{
			return null;
		}
		// Only AutoType.None gets past this check, so every automatic activation type skips
		// reflection.
		if (isAuto != SkillEffect.AutoType.None)
		{
			return null;
		}
		SkillEffectReflect reflecter = FindSkillEffectReflect(target);
		if (reflecter == null)
		{
			return null;
		}
		return SkillReflectAction.CreateDisease(caster, skill, target, reflecter);
	}

	/// <summary>
	/// 能力変化スキルが反射されるなら反射アクションを返す。されないなら null。
	/// </summary>
	private SkillReflectAction TryReflectParamChange(Chara caster, Skill skill, Chara target, ISkillParamChange skillParamChange, SkillEffect.AutoType isAuto)
	{
		if (caster == null || target == null || skill == null || skillParamChange == null)
		{
			return null;
		}
		if (isAuto != SkillEffect.AutoType.None)
		{
			return null;
		}
		SkillEffectReflect reflecter = FindSkillEffectReflect(target);
		if (reflecter == null)
		{
			return null;
		}
		return SkillReflectAction.CreateParamChange(caster, skill, target, reflecter, skillParamChange);
	}
}
