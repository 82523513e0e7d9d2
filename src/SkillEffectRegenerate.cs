/*
 * Regeneration effect holding one integer rate. The rate is saved as plain integer text and read
 * back with int.Parse, which throws on non-numeric text.
 */
using UnityEngine;

public class SkillEffectRegenerate : SkillEffect {
	public int rate = 0;

	public SkillEffectRegenerate(SkillEffectParam sep):base(sep)
	{
		rate = int.Parse(sep.paramText);
	}
	public SkillEffectRegenerate(Skill skill,int frame,int rate):base(skill,frame)
	{
		this.rate = rate;
	}
	public override string ExportParam()
	{
		return(rate.ToString());
	}
	public override bool IsRegenerate()
	{
		return(true);
	}
}
