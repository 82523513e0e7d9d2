// Stand-in for UnityEngine's Material: a shader plus named properties (textures, colours, numbers) that are held, never drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; name = string.Empty; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : (name == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetInt(string name, int value) { m_Floats[name] = value; }
	}
}
