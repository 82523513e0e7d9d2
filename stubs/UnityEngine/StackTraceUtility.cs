// Stand-in for UnityEngine's StackTraceUtility: the current managed stack trace as text.
namespace UnityEngine
{
	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return System.Environment.StackTrace; }
	}
}
