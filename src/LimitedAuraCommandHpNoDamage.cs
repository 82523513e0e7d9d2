/// <summary>
/// Parses one percentage word into the percent slot; a failed parse leaves enabled false and
/// command at its default, so CreateAssists drops it outside the editor.
/// </summary>
public class LimitedAuraCommandHpNoDamage : LimiteAuraCommandBase
{
	public LimitedAuraCommandHpNoDamage(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandHpNoDamage(string[] words)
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
			command = LimitedAuraBase.Command.HpNoDamage;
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
