/*
 * Status effect with no parameters whose overrides report it as a loss and as a stun.
 */
using UnityEngine;

public class SkillEffectStun : SkillEffect {

	public SkillEffectStun(SkillEffectParam sep):base(sep)
	{		
	}
	public SkillEffectStun(Skill skill,int frame):base(skill,frame)
	{
	}
	public SkillEffectStun(string name,int frame):base(name,frame)
	{		
	}
	public override bool IsLoss()
	{
		return(true);
	}
	public override bool IsStunned()
	{
		return(true);
	}
}
