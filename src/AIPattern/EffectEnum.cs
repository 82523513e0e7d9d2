/*
 * Effect type holding only None at -1; the default value 0 has no member name.
 */
namespace AIPattern
{
	public static class EffectEnum
	{
		public enum Type
		{
			None = -1
		}
	}
}
