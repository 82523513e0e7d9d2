/// <summary>
/// Parses one percentage word into the percent slot; a word lacking the trailing '%' leaves it at 0
/// while still enabling the command.
/// </summary>
public class LimitedAuraCommandCriticalInStun : LimiteAuraCommandBase
{
	public LimitedAuraCommandCriticalInStun(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandCriticalInStun(string[] words)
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
			command = LimitedAuraBase.Command.CriticalInStun;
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
}
