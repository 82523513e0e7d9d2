/// <summary>
/// Parses a parameter key, a signed amount and a range into three slots, or clones another
/// command's values via the copy constructor.
/// </summary>
public class LimitedAuraCommandParamUpRange : LimiteAuraCommandBase
{
	public LimitedAuraCommandParamUpRange(LimiteAuraCommandBase commandBase)
	{
		this.ImportValue(commandBase);
	}

	public LimitedAuraCommandParamUpRange(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				base.intValue[0] = -1;
				for (int i = 0; i < LimitedAuraBase.paramKeys.Length; i++)
				{
					if (words[1] == LimitedAuraBase.paramKeys[i])
					{
						base.intValue[0] = i;
						break;
					}
				}
				if (base.intValue[0] < 0)
				{
					return;
				}
			}
			if (words.Length > 2)
			{
				// An unsigned amount such as "5" is ignored and leaves paramValue at 0, while "+5"
				// gives 5.
				char c = words[2][0];
				if (c == '+' || c == '-')
				{
					base.intValue[1] = int.Parse(words[2]);
				}
			}
			if (words.Length > 3)
			{
				// Range is parsed without a sign check; a non-numeric word throws and leaves the
				// command disabled.
				base.intValue[2] = int.Parse(words[3]);
			}
			base.command = LimitedAuraBase.Command.ParamUpRange;
			base.enabled = true;
		}
		catch
		{
		}
	}

	public LimitedAuraBase.Param param
	{
		get
		{
			return (LimitedAuraBase.Param)base.intValue[0];
		}
	}

	public int paramValue
	{
		get
		{
			return base.intValue[1];
		}
	}

	public int range
	{
		get
		{
			return base.intValue[2];
		}
	}
}
