/// <summary>
/// Words of a "dispel" skill script: "dispel M". M is a mask of what is lifted: 1 damage
/// immunity, 2 parameter raises, 4 parameter drops.
/// </summary>
public class SkillDispel
{
	/// <summary>
	/// Indexed by mask bit.
	/// </summary>
	public static string[] TypeNames = new string[]
	{
		"ダメージ無効",
		"能力上昇",
		"能力低下",
	};

	public int mask;

	public SkillDispel(string[] words)
	{
		if (words.Length > 1)
		{
			int.TryParse(words[1], out mask);
		}
	}

	public static string GetTypeMaskName(int mask)
	{
		return SkillDisease.GetMaskName(mask, TypeNames);
	}
}
