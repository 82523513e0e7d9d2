/// <summary>
/// Parses two percentage words and a plain integer into the percent, percentHp and skillPhase
/// slots, or clones another command's values.
/// </summary>
public class LimitedAuraCommandResurrect : LimiteAuraCommandBase
{
	public LimitedAuraCommandResurrect(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandResurrect(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				string text = words[1];
				if (text[text.Length - 1] == '%')
				{
					intValue[0] = int.Parse(text.Substring(0, text.Length - 1));
				}
			}
			if (words.Length > 2)
			{
				string text2 = words[2];
				if (text2[text2.Length - 1] == '%')
				{
					intValue[1] = int.Parse(text2.Substring(0, text2.Length - 1));
				}
			}
			if (words.Length > 3)
			{
				// The third value takes no '%' or sign; for "resurrect 50% 30% 2" the slots become
				// 50, 30 and 2.
				intValue[2] = int.Parse(words[3]);
			}
			command = LimitedAuraBase.Command.Resurrect;
			enabled = true;
		}
		catch
		{
		}
	}

	public int percent
	{
		get
		{
			return intValue[0];
		}
	}

	public int percentHp
	{
		get
		{
			return intValue[1];
		}
	}

	public int skillPhase
	{
		get
		{
			return intValue[2];
		}
	}
}
