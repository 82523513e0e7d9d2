using System.Text;
using UnityEngine;

public static class WWWExtensions
{
	public static string GetTextUTF8(this WWW www)
	{
		// Strips a leading UTF-8 byte order mark the same way the TextAsset version does.
		if (www.bytes.Length >= 3 && www.bytes[0] == 239 && www.bytes[1] == 187 && www.bytes[2] == 191)
		{
			return Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
		}
		return www.text;
	}
}
