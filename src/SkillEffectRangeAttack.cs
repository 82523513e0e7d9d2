/*
 * Status effect with no parameters whose only override reports range attack as active.
 */
using UnityEngine;

public class SkillEffectRangeAttack : SkillEffect
{

	public SkillEffectRangeAttack(SkillEffectParam sep):base(sep)
	{
	}
	public SkillEffectRangeAttack(Skill skill,int frame):base(skill,frame)
	{
	}
	public SkillEffectRangeAttack(string name,int frame):base(name,frame)
	{
	}

	public override bool IsRangeAttack()
	{
		return true;
	}

}
