// Stand-in for UnityEngine's AudioClip: a sound asset's length and format (no sound is decoded or played).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip() { }

		public int samples { get; set; }
		public int channels { get; set; } = 2;
		public int frequency { get; set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public bool isReadyToPlay => true;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}
}
