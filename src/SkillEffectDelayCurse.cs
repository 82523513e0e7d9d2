/*
 * Loss effect holding a curse time, which is saved as plain integer text. GetDelaySkillEffect
 * turns that time into a separate curse effect.
 */
using UnityEngine;

public class SkillEffectDelayCurse : SkillEffect {

	public int curseTime = 0;

	public SkillEffectDelayCurse(SkillEffectParam sep):base(sep)
	{
		curseTime = int.Parse(sep.paramText);
	}
	public SkillEffectDelayCurse(Skill skill,int frame,int curseTime):base(skill,frame)
	{
		this.curseTime = curseTime;
	}
            

	public override string ExportParam()
	{
		return curseTime.ToString();
	}
	public override bool IsLoss()
	{
		return true;
	}
	/// <summary>
	/// Each call builds a new curse effect, named by entry 2 of SkillDisease.TypeNames, with
	/// curseTime passed as its frame value.
	/// </summary>
	public override SkillEffect GetDelaySkillEffect()
	{
		string skillName = SkillDisease.TypeNames[2];
		SkillEffectCurse delaySkillEffect = new SkillEffectCurse(skillName,curseTime);
		
		return(delaySkillEffect);
		
	}
}
