/*
 * Status effect with no parameters whose only override reports that damage return is active.
 */
using UnityEngine;

public class SkillEffectDamageReturn : SkillEffect {
	public SkillEffectDamageReturn(SkillEffectParam sep):base(sep)
	{
	}
	public SkillEffectDamageReturn(Skill skill,int frame):base(skill,frame)
	{
	}
	public override bool IsDamageReturn()
	{
		return(true);
	}
}
