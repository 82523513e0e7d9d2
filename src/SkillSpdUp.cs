/// <summary>
/// Words of an "spdup" skill script: "spdup +2" or "spdup -2", an amount added to the move speed.
/// </summary>
public class SkillSpdUp : SkillAlterParam
{
	public int delta;

	public SkillSpdUp(string[] words)
	{
		delta = ParseDelta(words, 1);
	}

	public override bool IsLoss()
	{
		return delta < 0;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		return Chara.AssistParam.Attribute.DisableSpeedDown;
	}
}
