/*
 * Gacha effect play modes: All at 0, the default, and Target at 1.
 */
namespace LorriRix.Gacha
{
	public enum EffectPlayType
	{
		All,
		Target
	}
}
