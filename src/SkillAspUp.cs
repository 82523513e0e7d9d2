/// <summary>
/// Words of an "aspup" skill script: "aspup +2" or "aspup -2", an amount added to the attack speed.
/// </summary>
public class SkillAspUp : SkillAlterParam
{
	public int delta;

	public SkillAspUp(string[] words)
	{
		delta = ParseDelta(words, 1);
	}

	public override bool IsLoss()
	{
		return delta < 0;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		return Chara.AssistParam.Attribute.DisableAspDown;
	}
}
