/*
 * Parses a heal command: a percentage, a mask type word, then any number of key words folded into
 * a bit mask. The mask type chooses which key table the remaining words are matched against, so it
 * is parsed before the loop reads maskType.
 */
using System;

public class LimitedAuraCommandHealAdd : LimiteAuraCommandBase
{
	public LimitedAuraCommandHealAdd(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandHealAdd(string[] words)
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
			if (words.Length > 2)
			{
				// Enum.Parse is case-sensitive here and throws on an unknown name, which the catch
				// turns into a disabled command.
				intValue[1] = (int)Enum.Parse(typeof(LimitedAuraCommandHealAdd.MaskType), words[2]);
			}
			if (words.Length > 3)
			{
				int num = 0;
				for (int i = 3; i < words.Length; i++)
				{
					switch (maskType)
					{
					case LimitedAuraCommandHealAdd.MaskType.Cure:
						for (int j = 0; j < LimitedAuraBase.diseaseKeys.Length; j++)
						{
							if (words[i].Equals(LimitedAuraBase.diseaseKeys[j]))
							{
								// Each matching key sets bit j, e.g. words matching keys 0 and 2
								// give mask 5; repeated or unknown words add nothing new.
								num |= 1 << j;
							}
						}
						break;
					case LimitedAuraCommandHealAdd.MaskType.Dispel:
						for (int k = 0; k < LimitedAuraBase.paramKeys.Length; k++)
						{
							if (words[i].Equals(LimitedAuraBase.paramKeys[k]))
							{
								num |= 1 << k;
							}
						}
						break;
					}
				}
				intValue[2] = num;
			}
			command = LimitedAuraBase.Command.HealAdd;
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

	public LimitedAuraCommandHealAdd.MaskType maskType
	{
		get
		{
			return (LimitedAuraCommandHealAdd.MaskType)intValue[1];
		}
	}

	public int mask
	{
		get
		{
			return intValue[2];
		}
	}

	public enum MaskType
	{
		Cure,

		Dispel
	}
}
