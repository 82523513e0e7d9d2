/// <summary>
/// Parses one percentage word into the percentHpHeal slot, e.g. "20%" gives 20; without the
/// trailing '%' the slot stays 0 but the command is enabled.
/// </summary>
public class LimitedAuraCommandHpHealAtFront : LimiteAuraCommandBase
{
	public LimitedAuraCommandHpHealAtFront(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandHpHealAtFront(string[] words)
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
			command = LimitedAuraBase.Command.HpHealAtFront;
			enabled = true;
		}
		catch
		{
		}
	}

	public int percentHpHeal
	{
		get
		{
			return intValue[0];
		}
	}
}
