/*
 * Converts between Unity RGB colors and HSV, with hue, saturation and value all as 0..1 fractions
 * and hue as a fraction of a full turn. The Color constructor and ToColor are inverses of each
 * other. ToColor returns opaque colors unless ToAlphaColor sets the alpha.
 */
using UnityEngine;

namespace Utility
{
	public static class HsvExtensions
	{
		public static Hsv ToHsv(this Color c)
		{
			return new Hsv(c);
		}
	}

	public class Hsv
	{
		public float H;
		public float S;
		public float V;

		public Hsv(float h, float s, float v)
		{
			H = h;
			S = s;
			V = v;
		}

		public Hsv(Color c)
		{
			float max = Max(c.r, c.g, c.b);
			float min = Min(c.r, c.g, c.b);
			float def = max - min;
			if (def == 0)
			{
				H = 0;
			}
			else
			{
				// Ties go to green, then blue, then red: yellow (1, 1, 0) takes the green branch,
				// giving H = (0 - 1)/6 + 2/6 = 1/6.
				if (c.g == max)
				{
					H = ((c.b - c.r) / (def * 6)) + (2f / 6f);
				}
				else if (c.b == max)
				{
					H = ((c.r - c.g) / (def * 6)) + (4f / 6f);
				}
				else if (c.g < c.b)
				{
					// Here red is the maximum and blue is above green, so the negative offset is
					// lifted by a full turn to stay in 0..1.
					H = ((c.g - c.b) / (def * 6)) + 1.0f;
				}
				else
				{
					H = ((c.g - c.b) / (def * 6));
				}
			}

			// Black has no saturation, which also avoids dividing by zero.
			if (max == 0)
			{
				S = 0;
			}
			else
			{
				S = def / max;
			}

			V = max;
		}

		public static Hsv FromColor(Color c)
		{
			return new Hsv(c);
		}

		public static Color ToColor(float h, float s, float v)
		{
			var hsv = new Hsv(h, s, v);
			return hsv.ToColor();
		}

		static float Max(float a, float b, float c)
		{
			return Mathf.Max(Mathf.Max(a, b), c);
		}

		static float Min(float a, float b, float c)
		{
			return Mathf.Min(Mathf.Min(a, b), c);
		}

		public Color ToColor()
		{
			// Sanitize inputs.
			if (H < 0.0f)
			{
				H = 0.0f;
			}
			else if (H > 1.0f)
			{
				H = 1.0f;
			}

			if (S < 0.0f)
			{
				S = 0.0f;
			}
			else if (S > 1.0f)
			{
				S = 1.0f;
			}

			if (V < 0.0f)
			{
				V = 0.0f;
			}
			else if (V > 1.0f)
			{
				V = 1.0f;
			}

			float r = default(float);
			float g = default(float);
			float b = default(float);

			int domain = Mathf.FloorToInt(H * 6.0f);
			var domainOffset = H * 6.0f - domain;

			switch (domain)
			{
				case 0:
				// H = 1 gives domain 6, which the default case handles like red at H = 0.
				default:
					r = 1;
					g = domainOffset;
					b = 0;
					break;
				case 1:
					r = 1.0f - domainOffset;
					g = 1;
					b = 0;
					break;
				case 2:
					r = 0;
					g = 1;
					b = domainOffset;
					break;
				case 3:
					r = 0;
					g = 1.0f - domainOffset;
					b = 1;
					break;
				case 4:
					r = domainOffset;
					g = 0;
					b = 1;
					break;
				case 5:
					r = 1;
					g = 0;
					b = 1.0f - domainOffset;
					break;
			}

			var bw = 1.0f - S;

			var outR = Mathf.Clamp((bw + r * S) * V, 0.0f, 1.0f);
			var outG = Mathf.Clamp((bw + g * S) * V, 0.0f, 1.0f);
			var outB = Mathf.Clamp((bw + b * S) * V, 0.0f, 1.0f);

			return new Color(outR, outG, outB);
		}

		public Color ToAlphaColor(float alpha)
		{
			var c = this.ToColor();
			c.a = alpha;
			return c;
		}
	}
}
