// Stand-in for UnityEngine's Gizmos: editor debug drawing, which draws nothing here.
namespace UnityEngine
{
	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
