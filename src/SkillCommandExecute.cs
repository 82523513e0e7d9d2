/// <summary>
/// Commands written as the last word of a skill script (Skill.Command). "changerate:H:A" adds A
/// to the skill's rate while the caster's HP is at or below H percent; "changerate:50:0.5" adds
/// 0.5 at half HP or less. Any other word is no command.
/// </summary>
public static class SkillCommandExecute
{
	public static bool CommandChangeRate(string word, float hpPercent, out float rate)
	{
		rate = 0f;
		string[] args = word.Split(':');
		if (args.Length != 3 || args[0].ToLower() != "changerate")
		{
			return false;
		}
		float hpBorder;
		float addRate;
		if (!float.TryParse(args[1], out hpBorder) || !float.TryParse(args[2], out addRate))
		{
			return false;
		}
		if (hpPercent > hpBorder)
		{
			return false;
		}
		rate = addRate;
		return true;
	}
}
