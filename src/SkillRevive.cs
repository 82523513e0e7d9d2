/// <summary>
/// Words of a "revive" skill script: "revive P", where P ("30" or "30%") is the HP the unit comes back with, in percent of max HP.
/// </summary>
public class SkillRevive
{
	public int percent;

	public SkillRevive(string[] words)
	{
		if (words.Length > 1)
		{
			int.TryParse(words[1].TrimEnd('%'), out percent);
		}
	}
}
