/*
 * Converts a byte-per-channel Color32 to a float Color by dividing each channel by 255.
 */
using UnityEngine;

public static class Color32Extensions
{
	public static Color ToColor(this Color32 c)
	{
		return new Color((float)c.r / 255f, (float)c.g / 255f, (float)c.b / 255f, (float)c.a / 255f);
	}
}
