/// <summary>
/// Copies another command's values; the word-list constructor leaves every field at its default.
/// </summary>
public class LimitedAuraCommandAreaAttack : LimiteAuraCommandBase
{
	public LimitedAuraCommandAreaAttack(LimiteAuraCommandBase commandBase)
	{
		this.ImportValue(commandBase);
	}

	public LimitedAuraCommandAreaAttack(string[] words)
	{
		try
		{
		}
		catch
		{
		}
	}
}
