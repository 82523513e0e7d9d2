/*
 * Action kinds and ranges for AI patterns; each Max equals the count of members before it, e.g.
 * Range.Max is 10.
 */
namespace AIPattern
{
	public static class AIAction
	{
		public enum Type
		{
			Attack,
			Skill,
			Max
		}

		public enum Range
		{
			Default,
			Range_1,
			Range_2,
			Range_3,
			Range_4,
			Range_5,
			Range_6,
			Range_7,
			Range_8,
			Range_9,
			Max
		}
	}
}
