/*
 * Status effect with no parameters whose overrides report it as a loss and as paralysis.
 */
using UnityEngine;

public class SkillEffectParalyze : SkillEffect {

	public SkillEffectParalyze(SkillEffectParam sep):base(sep)
	{
	}
	public SkillEffectParalyze(Skill skill,int frame):base(skill,frame)
	{
	}
	public SkillEffectParalyze(string name,int frame):base(name,frame)
	{	
	}
	public override bool IsLoss()
	{
		return(true);
	}
	public override bool IsParalyzed()
	{
		return(true);
	}
}
