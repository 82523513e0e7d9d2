// Stand-in for UnityEngine's Mesh: vertex, uv, colour and index arrays held in memory (nothing is uploaded or drawn).
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		Color32[] m_Colors = new Color32[0];
		int[][] m_Indices = { new int[0] };
		MeshTopology[] m_Topology = { MeshTopology.Triangles };

		public Mesh() { name = string.Empty; }

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Color32[] colors32 { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }

		public Color[] colors
		{
			get { return Array.ConvertAll(m_Colors, c => (Color)c); }
			set { m_Colors = value == null ? new Color32[0] : Array.ConvertAll(value, c => (Color32)c); }
		}

		public int[] triangles { get { return Copy(m_Indices[0]); } set { SetIndices(value, MeshTopology.Triangles, 0); } }
		public int subMeshCount => m_Indices.Length;

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			// Unity rejects a submesh past subMeshCount; this stub grows the list instead, filling
			// any gap with empty index lists.
			if (submesh >= m_Indices.Length)
			{
				int old = m_Indices.Length;
				Array.Resize(ref m_Indices, submesh + 1);
				Array.Resize(ref m_Topology, submesh + 1);
				for (int i = old; i < m_Indices.Length; i++) m_Indices[i] = new int[0];
			}
			m_Indices[submesh] = Copy(indices);
			m_Topology[submesh] = topology;
		}

		public int[] GetIndices(int submesh) => Copy(m_Indices[submesh]);
		public MeshTopology GetTopology(int submesh) => m_Topology[submesh];

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_UV = new Vector2[0];
			m_Colors = new Color32[0];
			m_Indices = new[] { new int[0] };
			m_Topology = new[] { MeshTopology.Triangles };
		}

		/// <summary>
		/// Unity reorders the mesh data here; this stub does nothing.
		/// </summary>
		public void Optimize() { }
	}
}
