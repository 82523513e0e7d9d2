// Stand-in for UnityEngine's AudioListener: the scene's ears, with the global volume (no sound is made).
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
