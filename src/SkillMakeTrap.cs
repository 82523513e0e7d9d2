/// <summary>
/// Words of a "maketrap" skill script: "maketrap D [R]", a trap dealing D damage over range R
/// (0, a single spot, when left out).
/// </summary>
public class SkillMakeTrap
{
	public int damage;
	public int range;

	public SkillMakeTrap(string[] words)
	{
		if (words.Length > 1)
		{
			int.TryParse(words[1], out damage);
		}
		if (words.Length > 2)
		{
			int.TryParse(words[2], out range);
		}
	}
}
