/*
 * Loads text assets from Resources as UTF-8, skipping a leading byte-order mark and removing
 * carriage returns, and can split the result into lines.
 */
using System;
using System.Text;
using UnityEngine;

public static class TextAssetExtensions
{
	public static string GetTextUTF8(this TextAsset textAsset)
	{
		if (textAsset == null || textAsset.bytes == null)
		{
			return null;
		}
		// Bytes 239, 187 and 191 are the UTF-8 byte-order mark, and decoding from index 3 keeps it
		// out of the string.
		if (textAsset.bytes.Length >= 3 && textAsset.bytes[0] == 239 && textAsset.bytes[1] == 187 && textAsset.bytes[2] == 191)
		{
			return Encoding.UTF8.GetString(textAsset.bytes, 3, textAsset.bytes.Length - 3);
		}
		return textAsset.text;
	}

	public static string LoadString(string assetName)
	{
		TextAsset textAsset = Resources.Load(assetName, typeof(TextAsset)) as TextAsset;
		if (textAsset == null)
		{
			return null;
		}
		string textUTF = textAsset.GetTextUTF8();
		// Removing every carriage return turns CRLF line endings into LF.
		return textUTF.Replace("\r", string.Empty);
	}

	public static string[] LoadStrings(string assetName)
	{
		string text = TextAssetExtensions.LoadString(assetName);
		if (text == null)
		{
			return null;
		}
		// A trailing newline produces a final empty element.
		return text.Split("\n"[0]);
	}

	public static string LoadStringAtPath(string assetPath)
	{
		return string.Empty;
	}

	public static string[] LoadStringsAtPath(string assetPath)
	{
		string text = TextAssetExtensions.LoadStringAtPath(assetPath);
		if (text == null)
		{
			return null;
		}
		return text.Split("\n"[0]);
	}
}
