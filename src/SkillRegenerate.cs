/// <summary>
/// Words of a "regenerate" skill script: "regenerate P", where P ("30" or "30%") is the HP healed on each regeneration tick, in percent.
/// </summary>
public class SkillRegenerate
{
	public int percent;

	public SkillRegenerate(string[] words)
	{
		if (words.Length > 1)
		{
			int.TryParse(words[1].TrimEnd('%'), out percent);
		}
	}
}
