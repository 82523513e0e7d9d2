/// <summary>
/// Words of an "spheal" skill script: "spheal 20" gives 20 skill points (Direct), "spheal 20%"
/// gives 20 percent of the limit (Percent); a negative value takes points away.
/// </summary>
public class SkillSPHeal
{
	public enum HealType
	{
		Direct,
		Percent,
	}

	public HealType healType;
	public int heal;
	public int percent;

	public SkillSPHeal(string[] words)
	{
		if (words.Length > 1)
		{
			string word = words[1];
			if (word.EndsWith("%"))
			{
				healType = HealType.Percent;
				int.TryParse(word.Substring(0, word.Length - 1), out percent);
			}
			else
			{
				healType = HealType.Direct;
				int.TryParse(word, out heal);
			}
		}
	}
}
