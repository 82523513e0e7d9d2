// Stand-in for UnityEngine's AnimationClip: a named animation asset with its length (no curves are played).
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }

		public float length { get; set; }
	}
}
