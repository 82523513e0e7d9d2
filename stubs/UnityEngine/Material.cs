// Stand-in for UnityEngine's Material: a shader plus named properties (textures, colours, floats) that are held, never drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		int m_RenderQueue = -1;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; name = string.Empty; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetVector("_MainTex_ST_Offset"); } set { SetVector("_MainTex_ST_Offset", value); } }
		public Vector2 mainTextureScale { get { return m_Vectors.ContainsKey("_MainTex_ST_Scale") ? (Vector2)GetVector("_MainTex_ST_Scale") : Vector2.one; } set { SetVector("_MainTex_ST_Scale", value); } }

		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		public bool HasProperty(string name) => m_Textures.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Floats.ContainsKey(name);

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public void SetColor(string name, Color value) { m_Vectors[name] = value; }
		public Color GetColor(string name) { Vector4 v; return m_Vectors.TryGetValue(name, out v) ? (Color)v : (name == "_Color" ? Color.white : Color.clear); }
		public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
		public Vector4 GetVector(string name) { Vector4 v; return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetInt(string name, int value) { m_Floats[name] = value; }
		public int GetInt(string name) => (int)GetFloat(name);

		public void CopyPropertiesFromMaterial(Material source)
		{
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_RenderQueue = source.m_RenderQueue;
		}
	}
}
