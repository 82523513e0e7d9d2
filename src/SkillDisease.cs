/// <summary>
/// Words of an ailment skill script: "poison P I D", "paralyze P", "curse P [delay]", "seal P",
/// "stun P", and the same with "attack" appended (poisonattack...). P is the chance in percent
/// ("30" or "30%", 100 when left out); for poison I is the tick interval in frames and D the damage
/// per tick, or a percent of max HP when written "5%"; a curse with a delay in seconds above 0
/// becomes a DelayCurse. Words that do not parse keep their defaults.
/// </summary>
public class SkillDisease
{
	public enum Type
	{
		Poison,
		Paralyze,
		Curse,
		Seal,
		Stun,
		DelayCurse,
	}

	/// <summary>
	/// Indexed by Type; bit n of a cure mask stands for TypeNames[n].
	/// </summary>
	public static string[] TypeNames = new string[]
	{
		"毒",
		"麻痺",
		"呪い",
		"封印",
		"スタン",
		"時限呪い",
	};

	public Type type;
	public int percent = 100;
	public int damage;
	public int damagePercent;
	public int interval = 60;
	public int delay;
	public bool fromAttack;

	public string TypeName
	{
		get { return TypeNames[(int)type]; }
	}

	public SkillDisease()
	{
	}

	public SkillDisease(string[] words, bool fromAttack)
	{
		this.fromAttack = fromAttack;
		string command = words[0].ToLower();
		if (command.EndsWith("attack"))
		{
			command = command.Substring(0, command.Length - "attack".Length);
		}
		switch (command)
		{
		case "poison":
			type = Type.Poison;
			break;
		case "paralyze":
			type = Type.Paralyze;
			break;
		case "curse":
			type = Type.Curse;
			break;
		case "seal":
			type = Type.Seal;
			break;
		case "stun":
			type = Type.Stun;
			break;
		}
		if (words.Length > 1 && int.TryParse(words[1].TrimEnd('%'), out percent) == false)
		{
			percent = 100;
		}
		switch (type)
		{
		case Type.Poison:
			if (words.Length > 2 && int.TryParse(words[2], out interval) == false)
			{
				interval = 60;
			}
			// The poison effect ticks on frame % interval, so the interval never goes below 1.
			if (interval < 1)
			{
				interval = 1;
			}
			if (words.Length > 3)
			{
				if (words[3].EndsWith("%"))
				{
					int.TryParse(words[3].TrimEnd('%'), out damagePercent);
				}
				else
				{
					int.TryParse(words[3], out damage);
				}
			}
			break;
		case Type.Curse:
			if (words.Length > 2 && int.TryParse(words[2], out delay) && delay > 0)
			{
				type = Type.DelayCurse;
			}
			break;
		}
	}

	/// <summary>
	/// Names of the ailments whose bits are set, joined with "・". Example: mask 5 gives "毒・呪い".
	/// </summary>
	public static string GetTypeMaskName(int mask)
	{
		return GetMaskName(mask, TypeNames);
	}

	internal static string GetMaskName(int mask, string[] names)
	{
		string text = string.Empty;
		for (int i = 0; i < names.Length; i++)
		{
			if ((mask & (1 << i)) == 0)
			{
				continue;
			}
			if (text != string.Empty)
			{
				text += "・";
			}
			text += names[i];
		}
		return text;
	}
}
