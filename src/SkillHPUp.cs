/// <summary>
/// Words of an "hpup" skill script: "hpup x1.5 [R]". R is the percent of max HP healed when the
/// effect starts.
/// </summary>
public class SkillHPUp : SkillAlterParam
{
	public float rate;
	public int recoverPercent;

	public SkillHPUp(string[] words)
	{
		rate = ParseRate(words, 1);
		recoverPercent = ParseDelta(words, 2);
	}

	public override bool IsLoss()
	{
		return rate < 1;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		return Chara.AssistParam.Attribute.DisableHpDown;
	}
}
