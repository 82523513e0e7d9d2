/// <summary>
/// Reads one percentage such as "30%" into the percent slot as 30; an empty word throws, and the
/// catch leaves the command disabled.
/// </summary>
public class LimitedAuraCommandDoubleAttack : LimiteAuraCommandBase
{
	public LimitedAuraCommandDoubleAttack(LimiteAuraCommandBase commandBase)
	{
		this.ImportValue(commandBase);
	}

	public LimitedAuraCommandDoubleAttack(string[] words)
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
			this.command = LimitedAuraBase.Command.DoubleAttack;
			this.enabled = true;
		}
		catch
		{
		}
	}

	public int percent
	{
		get
		{
			return this.intValue[0];
		}
	}
}
