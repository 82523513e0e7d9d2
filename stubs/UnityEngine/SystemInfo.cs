// Stand-in for UnityEngine's SystemInfo: a fixed description of the device the player runs on.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string operatingSystem { get { return "Android OS 6.0.1 / API-23"; } }
	}
}
