/// <summary>
/// Words of an "atkup" skill script: "atkup x1.5".
/// </summary>
public class SkillAtkUp : SkillAlterParam
{
	public float rate;

	public SkillAtkUp(string[] words)
	{
		rate = ParseRate(words, 1);
	}

	public override bool IsLoss()
	{
		return rate < 1;
	}

	public override Chara.AssistParam.Attribute GetResist()
	{
		// There is no attack-down attribute; the curse guard, which also keeps attack from being
		// halved, covers it.
		return Chara.AssistParam.Attribute.DisableCurse;
	}
}
