/// <summary>
/// Words of an "mspup" skill script: "mspup +2 [R]". R is the percent of the skill point limit
/// given when the effect starts.
/// </summary>
public class SkillMSPUp : SkillAlterParam
{
	public int delta;
	public int recoverPercent;

	public SkillMSPUp(string[] words)
	{
		delta = ParseDelta(words, 1);
		recoverPercent = ParseDelta(words, 2);
	}

	public override bool IsLoss()
	{
		return delta < 0;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		// No attribute guards the skill point limit, so a drop is never resisted.
		return 0;
	}
}
