// Stand-in for UnityEngine's MeshTopology: how Mesh.SetIndices reads its index list.
namespace UnityEngine
{
	public enum MeshTopology
	{
		Triangles = 0,
		Quads = 2,
		Lines = 3,
		LineStrip = 4,
		Points = 5
	}
}
