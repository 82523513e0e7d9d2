// Stand-in for UnityEngine's MeshFilter: the component holding a renderer's mesh.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Instanced;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Instanced = false; }
		}

		// As in Unity, reading mesh gives this filter its own copy of the shared mesh (or a new empty one).
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced)
				{
					Mesh copy = new Mesh();
					if (m_Mesh != null)
					{
						copy.name = m_Mesh.name + " Instance";
						copy.vertices = m_Mesh.vertices;
						copy.uv = m_Mesh.uv;
						copy.colors32 = m_Mesh.colors32;
						for (int i = 0; i < m_Mesh.subMeshCount; i++) copy.SetIndices(m_Mesh.GetIndices(i), m_Mesh.GetTopology(i), i);
					}
					m_Mesh = copy;
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}
}
