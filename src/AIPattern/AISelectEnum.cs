/*
 * Selection modes for AI patterns; Percent is the only member, at 0, and so is the default.
 */
namespace AIPattern
{
	public static class AISelectEnum
	{
		public enum Type
		{
			Percent
		}
	}
}
