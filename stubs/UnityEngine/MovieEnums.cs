// Stand-in for UnityEngine's full-screen movie options used with Handheld.PlayFullScreenMovie.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3
	}

	public enum FullScreenMovieScalingMode
	{
		None = 0,
		AspectFit = 1,
		AspectFill = 2,
		Fill = 3
	}
}
