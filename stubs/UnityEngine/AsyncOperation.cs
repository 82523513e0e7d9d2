// Stand-in for UnityEngine's AsyncOperation: progress of a scene load or an asset unload.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal bool additive;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
