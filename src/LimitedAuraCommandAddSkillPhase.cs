/// <summary>
/// Parses a percentage and a signed integer into the percent and skillPhase slots, or clones
/// another command's values via the copy constructor.
/// </summary>
public class LimitedAuraCommandAddSkillPhase : LimiteAuraCommandBase
{
	public LimitedAuraCommandAddSkillPhase(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandAddSkillPhase(string[] words)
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
			if (words.Length > 2)
			{
				char c = words[2][0];
				// Only a word starting with '+' or '-' is parsed, so "-1" gives -1 while "1"
				// leaves skillPhase at 0.
				if (c == '+' || c == '-')
				{
					this.intValue[1] = int.Parse(words[2]);
				}
			}
			this.command = LimitedAuraBase.Command.AddSkillPhase;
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

	public int skillPhase
	{
		get
		{
			return this.intValue[1];
		}
	}
}
