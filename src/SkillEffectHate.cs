/*
 * Non-loss effect carrying one deck index. ExportParam saves it as plain integer text, and the
 * constructor reads it back with int.Parse, which throws on non-numeric text.
 */
using UnityEngine;

public class SkillEffectHate : SkillEffect {
	public int hateDeckIndex = 0;

	public SkillEffectHate(SkillEffectParam sep):base(sep)
	{
		hateDeckIndex = int.Parse(sep.paramText);
	}
	public SkillEffectHate(Skill skill,int frame,int deckIndex):base(skill,frame)
	{
		this.hateDeckIndex = deckIndex;
	}
	public SkillEffectHate(string name,int frame,int deckIndex):base(name,frame)
	{
		this.hateDeckIndex = deckIndex;
	}
	public override bool IsLoss()
	{
		return false;
	}
	public override string ExportParam()
	{
		return hateDeckIndex.ToString();
	}
}
