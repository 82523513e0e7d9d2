/*
 * Four gacha effect timing modes from 0 to 3, with Beginning the default.
 */
namespace LorriRix.Gacha
{
	public enum EffectPlayTimingType
	{
		Beginning,
		DelayPlay,
		TargetEndPlay,
		TargetEndDelayPlay
	}
}
