// Stand-in for UnityEngine's Mesh: vertex, uv, colour and index arrays held in memory (nothing is uploaded or drawn).
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		Vector2[] m_UV2 = new Vector2[0];
		Color32[] m_Colors = new Color32[0];
		int[][] m_Indices = { new int[0] };
		MeshTopology[] m_Topology = { MeshTopology.Triangles };

		public Mesh() { name = string.Empty; }

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
		public Color32[] colors32 { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }

		public Color[] colors
		{
			get { return Array.ConvertAll(m_Colors, c => (Color)c); }
			set { m_Colors = value == null ? new Color32[0] : Array.ConvertAll(value, c => (Color32)c); }
		}

		public int vertexCount => m_Vertices.Length;
		public int[] triangles { get { return Copy(m_Indices[0]); } set { SetIndices(value, MeshTopology.Triangles, 0); } }

		public int subMeshCount
		{
			get { return m_Indices.Length; }
			set
			{
				int n = Math.Max(value, 1), old = m_Indices.Length;
				Array.Resize(ref m_Indices, n);
				Array.Resize(ref m_Topology, n);
				for (int i = old; i < n; i++) m_Indices[i] = new int[0];
			}
		}

		public Bounds bounds { get; set; }

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			if (submesh >= subMeshCount) subMeshCount = submesh + 1;
			m_Indices[submesh] = Copy(indices);
			m_Topology[submesh] = topology;
		}

		public int[] GetIndices(int submesh) => Copy(m_Indices[submesh]);
		public int[] GetTriangles(int submesh) => Copy(m_Indices[submesh]);
		public MeshTopology GetTopology(int submesh) => m_Topology[submesh];

		public void Clear() => Clear(true);

		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			m_UV2 = new Vector2[0];
			m_Colors = new Color32[0];
			m_Indices = new[] { new int[0] };
			m_Topology = new[] { MeshTopology.Triangles };
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals() { m_Normals = new Vector3[m_Vertices.Length]; for (int i = 0; i < m_Normals.Length; i++) m_Normals[i] = Vector3.back; }
		public void Optimize() { }
		public void MarkDynamic() { }
	}
}
