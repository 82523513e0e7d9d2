/// <summary>
/// Words of a "defup" skill script: "defup x1.5" multiplies defence (Rate), "defup +15" or
/// "defup -15" adds to it (Offset).
/// </summary>
public class SkillDefUp : SkillAlterParam
{
	public enum DefUpType
	{
		Offset,
		Rate,
	}

	public DefUpType defUpType;
	public int delta;
	public float rate = 1.0f;

	public SkillDefUp(string[] words)
	{
		if (words.Length > 1 && words[1].Contains("x"))
		{
			defUpType = DefUpType.Rate;
			rate = ParseRate(words, 1);
		}
		else
		{
			defUpType = DefUpType.Offset;
			delta = ParseDelta(words, 1);
		}
	}

	public override bool IsLoss()
	{
		return rate < 1 || delta < 0;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		return Chara.AssistParam.Attribute.DisableDefDown;
	}
}
