/// <summary>
/// Parses a parameter key, a signed amount, a frame count and a signed arena amount into four
/// slots, or clones another command's values via the copy constructor.
/// </summary>
public class LimitedAuraCommandParamUpInNoMove : LimiteAuraCommandBase
{
	public LimitedAuraCommandParamUpInNoMove(LimiteAuraCommandBase commandBase)
	{
		this.ImportValue(commandBase);
	}

	public LimitedAuraCommandParamUpInNoMove(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				base.intValue[0] = -1;
				for (int i = 0; i < LimitedAuraBase.paramKeys.Length; i++)
				{
					// The scan has no break, so the last matching index is kept; no match leaves
					// -1 and returns before enabling.
					if (words[1] == LimitedAuraBase.paramKeys[i])
					{
						base.intValue[0] = i;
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
			if (words.Length > 3)
			{
				// Unlike the signed words, the frame count needs no sign, and any parse failure
				// disables the whole command.
				base.intValue[2] = int.Parse(words[3]);
			}
			if (words.Length > 4)
			{
				char c2 = words[4][0];
				if (c2 == '+' || c2 == '-')
				{
					base.intValue[3] = int.Parse(words[4]);
				}
			}
			base.command = LimitedAuraBase.Command.ParamUpInNoMove;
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

	public int frame
	{
		get
		{
			return base.intValue[2];
		}
	}

	public int arenaParamValue
	{
		get
		{
			return base.intValue[3];
		}
	}
}
