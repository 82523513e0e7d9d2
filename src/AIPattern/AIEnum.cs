/*
 * AI pattern type markers; both are negative, so no member has value 0, which is the enum's
 * default.
 */
namespace AIPattern
{
	public static class AIEnum
	{
		public enum Type
		{
			Default = -1,
			Keep = -2
		}
	}
}
