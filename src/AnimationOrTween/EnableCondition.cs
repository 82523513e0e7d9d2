/*
 * Whether to enable before playing; DoNothing, at 0, is the default.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}
}
