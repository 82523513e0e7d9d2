/// <summary>
/// Words of an "rspup" skill script: "rspup +2" or "rspup -2", an amount added to the recovery speed.
/// </summary>
public class SkillRspUp : SkillAlterParam
{
	public int delta;

	public SkillRspUp(string[] words)
	{
		delta = ParseDelta(words, 1);
	}

	public override bool IsLoss()
	{
		return delta < 0;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		return Chara.AssistParam.Attribute.DisableRspDown;
	}
}
