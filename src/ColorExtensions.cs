/*
 * Formats Color channels as two-digit uppercase hex in several channel orders, and builds colors
 * from another color or from 0–255 integers.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static string ToLabelString(this Color c)
	{
		return c.ToARGBString();
	}

	public static string ToARGBString(this Color c)
	{
		// Alpha comes first, and each channel is scaled by 255 and floored, so 0.5 becomes 127
		// (7F).
		return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", new object[]
		{
			Mathf.FloorToInt(c.a * 255f),
			Mathf.FloorToInt(c.r * 255f),
			Mathf.FloorToInt(c.g * 255f),
			Mathf.FloorToInt(c.b * 255f)
		});
	}

	public static string ToRGBString(this Color c)
	{
		return string.Format("{0:X2}{1:X2}{2:X2}", Mathf.FloorToInt(c.r * 255f), Mathf.FloorToInt(c.g * 255f), Mathf.FloorToInt(c.b * 255f));
	}

	public static string ToRichTextString(this Color c)
	{
		// The arguments stay in ARGB order, but the format string writes red, green, blue, then
		// alpha after a '#' and lowercases it, so opaque red gives #ff0000ff.
		return string.Format("#{1:X2}{2:X2}{3:X2}{0:X2}", new object[]
		{
			Mathf.FloorToInt(c.a * 255f),
			Mathf.FloorToInt(c.r * 255f),
			Mathf.FloorToInt(c.g * 255f),
			Mathf.FloorToInt(c.b * 255f)
		}).ToLower();
	}

	public static Color SetRGB(this Color c, Color rgb)
	{
		return new Color(rgb.r, rgb.g, rgb.b, c.a);
	}

	public static Color SetRGBA(this Color c, int r, int g, int b, int a)
	{
		return new Color((float)r / 255f, (float)g / 255f, (float)b / 255f, (float)a / 255f);
	}
}
