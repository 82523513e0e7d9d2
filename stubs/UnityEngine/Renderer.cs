// Stand-in for UnityEngine's Renderer and MeshRenderer: materials and shadow settings held on a component (nothing is drawn).
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Shared;
		bool m_Instanced;

		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public Material sharedMaterial
		{
			get { return m_Shared; }
			set { m_Shared = value; m_Instanced = false; }
		}

		// As in Unity, the first read of material makes this renderer's own copy of the shared one.
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_Shared = m_Shared != null ? new Material(m_Shared) : new Material();
					m_Instanced = true;
				}
				return m_Shared;
			}
			set { m_Shared = value; m_Instanced = true; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
