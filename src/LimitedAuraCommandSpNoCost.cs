/// <summary>
/// Parses one percentage word into the percent slot; the copy constructor clones another command's
/// enabled flag, command and value arrays instead.
/// </summary>
public class LimitedAuraCommandSpNoCost : LimiteAuraCommandBase
{
	public LimitedAuraCommandSpNoCost(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandSpNoCost(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				string text = words[1];
				if (text[text.Length - 1] == '%')
				{
					this.intValue[0] = int.Parse(text.Substring(0, text.Length - 1));
				}
			}
			base.command = LimitedAuraBase.Command.SpNoCost;
			base.enabled = true;
		}
		catch
		{
		}
	}

	public int percent
	{
		get
		{
			return base.intValue[0];
		}
	}
}
