// Stand-in for NGUI's UIFont: font settings plus plain text measuring and wrapping in character units.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	[SerializeField] Material mMat;
	[SerializeField] Font mDynamicFont;
	[SerializeField] int mDynamicFontSize = 16;

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public Font dynamicFont
	{
		get { return mDynamicFont; }
		set { mDynamicFont = value; }
	}

	public int size
	{
		// Always the stored dynamic size, 16 unless set, even with no dynamic font assigned;
		// NGUI's returns a bitmap font's own character size instead.
		get { return mDynamicFontSize; }
		set { mDynamicFontSize = value; }
	}

	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return PrintedSize(text, encoding);
	}

	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
	{
		return Wrap(text, maxWidth, maxLineCount, encoding);
	}

	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle, bool keepNewLines)
	{
		return Wrap(text, maxWidth, maxLineCount, encoding);
	}

	// A wide (CJK, kana, full-width) character is one unit wide, any other half a unit.
	public static float CharWidth(char c)
	{
		// NGUI's font takes each width from its glyph data in pixels; here the width comes only
		// from this code-point test.
		return (c >= 0x1100) ? 1f : 0.5f;
	}

	// Length of an NGUI colour code ([rrggbb] or [-]) starting at index, or 0.
	public static int ParseSymbol(string text, int index)
	{
		if (index + 2 < text.Length && text[index] == '[' && text[index + 1] == '-' && text[index + 2] == ']') return 3;
		if (index + 7 < text.Length && text[index] == '[' && text[index + 7] == ']')
		{
			for (int i = 1; i < 7; ++i) if (!System.Uri.IsHexDigit(text[index + i])) return 0;
			return 8;
		}
		return 0;
	}

	public static Vector2 PrintedSize(string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float width = 0f, line = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '\n')
			{
				++lines;
				line = 0f;
				continue;
			}
			if (encoding)
			{
				int skip = ParseSymbol(text, i);
				if (skip > 0) { i += skip - 1; continue; }
			}
			line += CharWidth(c);
			if (line > width) width = line;
		}
		return new Vector2(width, lines);
	}

	// Breaks lines longer than maxWidth (at the last space where there is one) and keeps at most maxLineCount lines (0 = any).
	public static string Wrap(string text, float maxWidth, int maxLineCount, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return "";
		StringBuilder sb = new StringBuilder();
		int lineStart = 0, lastSpace = -1, lines = 1;
		float width = 0f;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '\n')
			{
				if (maxLineCount > 0 && lines >= maxLineCount) return sb.ToString();
				sb.Append(c);
				++lines;
				width = 0f;
				lineStart = sb.Length;
				lastSpace = -1;
				continue;
			}
			if (encoding)
			{
				int skip = ParseSymbol(text, i);
				if (skip > 0) { sb.Append(text, i, skip); i += skip - 1; continue; }
			}
			float w = CharWidth(c);
			if (width + w > maxWidth && sb.Length > lineStart)
			{
				if (maxLineCount > 0 && lines >= maxLineCount) return sb.ToString();
				++lines;
				if (lastSpace >= lineStart && c != ' ')
				{
					sb[lastSpace] = '\n';
					lineStart = lastSpace + 1;
					width = PrintedSize(sb.ToString(lineStart, sb.Length - lineStart), encoding).x;
				}
				else
				{
					sb.Append('\n');
					lineStart = sb.Length;
					width = 0f;
					if (c == ' ') continue;
				}
				lastSpace = -1;
			}
			if (c == ' ') lastSpace = sb.Length;
			sb.Append(c);
			width += w;
		}
		return sb.ToString();
	}
}
