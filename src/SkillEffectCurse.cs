/*
 * Status effect with no parameters whose overrides report it as both a loss and a curse.
 */
using UnityEngine;

public class SkillEffectCurse : SkillEffect {

	public SkillEffectCurse(SkillEffectParam sep):base(sep)
	{
	}
	public SkillEffectCurse(Skill skill,int frame):base(skill,frame)
	{
	}
	public SkillEffectCurse(string name,int frame):base(name,frame)
	{
	}
	public override bool IsLoss()
	{
		return(true);
	}
	public override bool IsCursed()
	{
		return(true);
	}
}
