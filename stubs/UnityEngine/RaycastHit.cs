// Stand-in for UnityEngine's RaycastHit: what a ray struck (point and collider); nothing fills it without physics.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}
}
