/*
 * Status effect with no parameters whose overrides report it as a loss and as a skill seal.
 */
using UnityEngine;

public class SkillEffectSeal : SkillEffect {
	public SkillEffectSeal(SkillEffectParam sep):base(sep)
	{
	}
	public SkillEffectSeal(Skill skill,int frame):base(skill,frame)
	{
	}
	public SkillEffectSeal(string name,int frame):base(name,frame)
	{		
	}
	public override bool IsLoss()
	{
		return(true);
	}
	public override bool IsSkillSeal()
	{
		return(true);
	}
}
