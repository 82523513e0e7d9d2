/// <summary>
/// Parses two percentage words into the percent and percentHpHeal slots; the copy constructor
/// instead clones another command's values.
/// </summary>
public class LimitedAuraCommandAddHpHeal : LimiteAuraCommandBase
{
	public LimitedAuraCommandAddHpHeal(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandAddHpHeal(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				string text = words[1];
				// A word without a trailing '%' is skipped and leaves its slot at 0, yet the
				// command is still enabled; an empty word throws and the catch leaves it disabled.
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
			command = LimitedAuraBase.Command.AddHpHeal;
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

	public int percentHpHeal
	{
		get
		{
			return intValue[1];
		}
	}
}
