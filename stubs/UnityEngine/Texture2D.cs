// Stand-in for UnityEngine's Texture2D: a texture holding a real RGBA pixel array in memory (never uploaded or drawn).
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		bool m_MipChain;
		bool m_Unreadable;

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public int mipmapCount => m_MipChain ? (int)Math.Floor(Math.Log(Math.Max(Math.Max(m_Width, m_Height), 1), 2)) + 1 : 1;
		internal byte[] imageBytes { get; private set; }

		public Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Init(width, height, format, mipmap); }

		public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D width is read-only"); } }
		public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D height is read-only"); } }

		void Init(int w, int h, TextureFormat fmt, bool mipmap)
		{
			m_Width = Math.Max(w, 0);
			m_Height = Math.Max(h, 0);
			format = fmt;
			m_MipChain = mipmap;
			m_Pixels = null;
			m_Unreadable = false;
		}

		Color32[] Pixels
		{
			get
			{
				if (m_Unreadable) throw new InvalidOperationException("Texture '" + name + "' is not readable");
				return m_Pixels ?? (m_Pixels = new Color32[m_Width * m_Height]);
			}
		}

		int Wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Repeat) { v %= size; return v < 0 ? v + size : v; }
			return v < 0 ? 0 : (v >= size ? size - 1 : v);
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			return Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			Pixels[y * m_Width + x] = color;
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.LerpUnclamped(bottom, top, ty);
		}

		public Color32[] GetPixels32() => (Color32[])Pixels.Clone();

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != m_Width * m_Height) throw new ArgumentException("Array size must be at least width*height");
			m_Pixels = (Color32[])colors.Clone();
		}

		/// <summary>
		/// This does nothing in this stub, whereas Unity's Apply() uploads the changed pixels to
		/// the GPU and rebuilds the mip levels.
		/// </summary>
		public void Apply() { }

		// makeNoLongerReadable frees the pixel copy, as Unity does; reading pixels afterwards throws.
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
			// Only makeNoLongerReadable has an effect here: updateMipmaps is ignored and nothing
			// is uploaded, whereas Unity uploads the pixels and, when updateMipmaps is true,
			// rebuilds the mip levels.
			if (makeNoLongerReadable) { m_Pixels = null; m_Unreadable = true; }
		}

		// Keeps the bytes and takes the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			imageBytes = data;
			int w, h;
			if (!ReadImageSize(data, out w, out h)) { w = 8; h = 8; }
			Init(w, h, TextureFormat.RGBA32, m_MipChain);
			// This returns true even for data that is neither PNG nor JPEG, whereas Unity's
			// LoadImage decodes the pixels and returns false for data it cannot load.
			return true;
		}

		static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length && d[i] == 0xFF)
				{
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}
}
