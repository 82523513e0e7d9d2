// Stand-in for UnityEngine's Font and CharacterInfo: a dynamic font that holds every printable character (nothing is rasterised).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public struct CharacterInfo
	{
		public int index;
		public int size;
		public FontStyle style;
	}

	public sealed class Font : Object
	{
		readonly List<CharacterInfo> m_Chars = new List<CharacterInfo>();

		public Font() { }

		public Material material { get; set; }
		public int fontSize { get; set; } = 16;

		public CharacterInfo[] characterInfo
		{
			get { return m_Chars.ToArray(); }
			set { m_Chars.Clear(); if (value != null) m_Chars.AddRange(value); }
		}

		public bool HasCharacter(char c) => !char.IsControl(c) && !char.IsSurrogate(c);

		public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, 0, FontStyle.Normal);
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);

		/// <summary>
		/// This stub answers true for any printable character, even one never requested, and fills
		/// in no glyph metrics. Unity's dynamic font gives false until RequestCharactersInTexture
		/// has put the character in its texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			if (size <= 0) size = fontSize;
			info = new CharacterInfo { index = ch, size = size, style = style };
			return HasCharacter(ch);
		}

		public void RequestCharactersInTexture(string characters) => RequestCharactersInTexture(characters, 0, FontStyle.Normal);
		public void RequestCharactersInTexture(string characters, int size) => RequestCharactersInTexture(characters, size, FontStyle.Normal);

		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
			if (characters == null) return;
			foreach (char c in characters)
			{
				CharacterInfo info;
				if (!GetCharacterInfo(c, out info, size, style)) continue;
				if (m_Chars.FindIndex(k => k.index == info.index && k.size == info.size && k.style == style) < 0) m_Chars.Add(info);
			}
		}
	}
}
