/*
 * Parses a disease command of the form keyword, frame, disease key, percent, per-frame value and
 * damage, storing each into a fixed slot. Missing trailing words leave their slots at zero but
 * still enable the command; an unrecognised disease key returns before enabling it.
 */
using System;

public class LimitedAuraCommandAddDisease : LimiteAuraCommandBase
{
	public LimitedAuraCommandAddDisease(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandAddDisease(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				intValue[0] = int.Parse(words[1]);
			}
			if (words.Length > 2)
			{
				intValue[1] = -1;
				for (int i = 0; i < LimitedAuraBase.diseaseKeys.Length; i++)
				{
					if (words[2] == LimitedAuraBase.diseaseKeys[i])
					{
						intValue[1] = i;
						break;
					}
				}
				if (intValue[1] < 0)
				{
					return;
				}
			}
			if (words.Length > 3)
			{
				string[] array = words[3].Split(new char[]
				{
					'%'
				});
				// Only the text before the first '%' is parsed, so "25%" and "25" both give 25.
				floatValue[0] = float.Parse(array[0]);
			}
			if (words.Length > 4)
			{
				intValue[2] = int.Parse(words[4]);
			}
			if (words.Length > 5)
			{
				// A '%' marks a rate and fills damageRate; otherwise the word is a flat damage, so
				// only one of the two is set.
				if (words[5].Contains("%"))
				{
					string[] array2 = words[5].Split(new char[]
					{
						'%'
					});
					floatValue[1] = float.Parse(array2[0]);
				}
				else
				{
					intValue[3] = int.Parse(words[5]);
				}
			}
			command = LimitedAuraBase.Command.AddDisease;
			enabled = true;
		}
		catch
		{
		}
	}

	public int frame
	{
		get
		{
			return intValue[0];
		}
	}

	public LimitedAuraBase.Disease disease
	{
		get
		{
			return (LimitedAuraBase.Disease)intValue[1];
		}
	}

	public float percent
	{
		get
		{
			return floatValue[0];
		}
	}

	public int perFrame
	{
		get
		{
			return intValue[2];
		}
	}

	public int damage
	{
		get
		{
			return intValue[3];
		}
	}

	public float damageRate
	{
		get
		{
			return floatValue[1];
		}
	}
}
