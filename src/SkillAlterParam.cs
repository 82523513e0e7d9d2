/// <summary>
/// Base of the parameter change skill scripts (hpup, mspup, atkup, defup, aspup, rspup, rngup,
/// spdup). words[1] holds the change: "x1.5" is a multiplier, "+15" or "-15" an amount.
/// </summary>
public abstract class SkillAlterParam : ISkillParamChange
{
	// 効果がマイナスならtrue
	public abstract bool IsLoss();

	/// <summary>
	/// The attribute that lets a target resist this change when it is a loss.
	/// </summary>
	public abstract Chara.AssistParam.Attribute GetResist();

	protected static float ParseRate(string[] words, int index)
	{
		// "x1.5" and a bare "1.5" both give 1.5; a missing or bad word leaves the parameter as it
		// is.
		float rate;
		if (words.Length > index && float.TryParse(words[index].TrimStart('x'), out rate))
		{
			return rate;
		}
		return 1.0f;
	}

	protected static int ParseDelta(string[] words, int index)
	{
		// int.TryParse accepts a leading + or -, so "+15" gives 15 and "-15" gives -15.
		int delta = 0;
		if (words.Length > index)
		{
			int.TryParse(words[index], out delta);
		}
		return delta;
	}
}
