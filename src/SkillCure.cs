/// <summary>
/// Words of a "cure" skill script: "cure M [P]". M is a mask of SkillDisease types (1 poison,
/// 2 paralysis, 4 curse, 8 seal) and P the chance in percent, 100 when left out.
/// </summary>
public class SkillCure
{
	public int mask;
	public int percent = 100;

	public SkillCure(string[] words)
	{
		if (words.Length > 1)
		{
			int.TryParse(words[1], out mask);
		}
		if (words.Length > 2 && int.TryParse(words[2].TrimEnd('%'), out percent) == false)
		{
			percent = 100;
		}
	}
}
