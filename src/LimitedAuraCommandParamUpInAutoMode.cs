/// <summary>
/// Parses a parameter key and a signed amount into the param and paramValue slots, or clones
/// another command's values via the copy constructor.
/// </summary>
public class LimitedAuraCommandParamUpInAutoMode : LimiteAuraCommandBase
{
	public LimitedAuraCommandParamUpInAutoMode(LimiteAuraCommandBase commandBase)
	{
		this.ImportValue(commandBase);
	}

	public LimitedAuraCommandParamUpInAutoMode(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				base.intValue[0] = -1;
				for (int i = 0; i < LimitedAuraBase.paramKeys.Length; i++)
				{
					// The key must equal a paramKeys entry exactly; its index becomes the slot
					// value, and no match returns before the command is enabled.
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
				char c = words[2][0];
				if (c == '+' || c == '-')
				{
					base.intValue[1] = int.Parse(words[2]);
				}
			}
			base.command = LimitedAuraBase.Command.ParamUpInAutoMode;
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
}
