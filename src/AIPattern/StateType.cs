/*
 * Holds an int constant of -1 for an invalid state id, and the state type enum, whose Max is 3.
 */
namespace AIPattern
{
	public static class StateType
	{
		public const int INVALID_STATEID = -1;

		public enum Type
		{
			None,
			Init,
			Switch,
			Max
		}
	}
}
