/// <summary>
/// Parses one plain integer into the spHeal slot, e.g. "10" gives 10; a '%' suffix makes int.Parse
/// throw and leaves the command disabled.
/// </summary>
public class LimitedAuraCommandSpHealAtClearMap : LimiteAuraCommandBase
{
	public LimitedAuraCommandSpHealAtClearMap(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	public LimitedAuraCommandSpHealAtClearMap(string[] words)
	{
		try
		{
			if (words.Length > 1)
			{
				intValue[0] = int.Parse(words[1]);
			}
			command = LimitedAuraBase.Command.SpHealAtClearMap;
			enabled = true;
		}
		catch
		{
		}
	}

	public int spHeal
	{
		get
		{
			return intValue[0];
		}
	}
}
