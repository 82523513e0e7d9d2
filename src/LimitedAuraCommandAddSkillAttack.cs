/// <summary>
/// Parses a percentage and a signed rate into the percent and damageRate slots, or clones another
/// command's values via the copy constructor.
/// </summary>
public class LimitedAuraCommandAddSkillAttack : LimiteAuraCommandBase
{
	public LimitedAuraCommandAddSkillAttack(LimiteAuraCommandBase commandBase)
	{
		this.ImportValue(commandBase);
	}

	public LimitedAuraCommandAddSkillAttack(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				string text = words[1];
				if (text[text.Length - 1] == '%')
				{
					base.intValue[0] = int.Parse(text.Substring(0, text.Length - 1));
				}
			}
			if (words.Length > 2)
			{
				char c = words[2][0];
				// The rate is read only if it starts with '+' or '-', e.g. "+2" gives 2; an
				// unsigned word leaves it at 0.
				if (c == '+' || c == '-')
				{
					base.floatValue[0] = float.Parse(words[2]);
				}
			}
			base.command = LimitedAuraBase.Command.AddSkillAttack;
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

	public float damageRate
	{
		get
		{
			return base.floatValue[0];
		}
	}
}
