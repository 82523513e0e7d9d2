/// <summary>
/// Words of an "rngup" skill script: "rngup +2" or "rngup -2", an amount added to the range.
/// </summary>
public class SkillRngUp : SkillAlterParam
{
	public int delta;

	public SkillRngUp(string[] words)
	{
		delta = ParseDelta(words, 1);
	}

	public override bool IsLoss()
	{
		return delta < 0;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		return Chara.AssistParam.Attribute.DisableRangeDown;
	}
}
