/*
 * Transition condition kinds for AI patterns, plus target filters and search scopes; each enum
 * ends in a Max count member, e.g. SearchType.Max is 8.
 */
namespace AIPattern
{
	public static class TransitType
	{
		public enum Type
		{
			Percent,
			Hp,
			Time,
			Target,
			Max
		}

		public enum TargetType
		{
			None,
			NoDamage,
			PARAMDOWN,
			PARAMUP,
			Max
		}

		public enum SearchType
		{
			Self,
			AnyAttacker,
			AnyDefender,
			AllUnit,
			AllDefender,
			AllAttacker,
			RowAnyDefender,
			RowAllDefender,
			Max
		}
	}
}
