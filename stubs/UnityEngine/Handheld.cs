// Stand-in for UnityEngine's Handheld: the full-screen movie player, which plays nothing and reports at once that it is done.
namespace UnityEngine
{
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}
}
