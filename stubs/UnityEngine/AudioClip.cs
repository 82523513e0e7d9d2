// Stand-in for UnityEngine's AudioClip: a sound asset and its length in seconds (no sound is decoded or played).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip() { }

		public float length { get; set; }
	}
}
