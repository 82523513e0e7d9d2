// Stand-in for UnityEngine's Texture: the base of texture assets (size, wrap and filter settings; nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_Width = 4;
		protected int m_Height = 4;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}
}
