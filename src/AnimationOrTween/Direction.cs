/*
 * Play direction whose values -1, 0 and 1 carry a sign: Reverse is negative, Toggle zero, Forward
 * positive.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}
}
