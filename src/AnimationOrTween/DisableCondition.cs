/*
 * Disable rules whose -1 and 1 line up with the Reverse and Forward values of Direction.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
