/// <summary>
/// Words of a "heal" skill script: "heal P", where P ("30" or "30%") is the HP healed, in percent of max HP.
/// </summary>
public class SkillHeal
{
	public int percent;

	public SkillHeal(string[] words)
	{
		if (words.Length > 1)
		{
			int.TryParse(words[1].TrimEnd('%'), out percent);
		}
	}
}
