/*
 * Filters a display name down to the characters the label's dynamic font can draw, one text
 * element at a time.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// UILabelに表示名を表示させます.
/// </summary>
public static class OutputUserName
{
	/// <summary>
	/// 名前を変換します.
	/// </summary>
	/// <param name="inputLabel">Input label.</param>
	public static string ConvertName(UILabel inputLabel)
	{
		return ConvertName(inputLabel.font, inputLabel.text);
	}

	/// <summary>
	/// 名前を変換します.
	/// </summary>
	/// <param name="font">Font.</param>
	/// <param name="inputName">Input name.</param>
	public static string ConvertName(UIFont font, string inputName)
	{
		if(string.IsNullOrEmpty(inputName) == true)
		{
			return inputName;
		}

		StringBuilder sbuilder = new StringBuilder();
		inputName = inputName.Trim();
		// A name of only spaces trims to empty and is returned empty.
		if(string.IsNullOrEmpty(inputName) == true)
		{
			return inputName;
		}

		var enumertor = StringInfo.GetTextElementEnumerator(inputName);
		while(enumertor.MoveNext())
		{
			string chara = enumertor.GetTextElement();
			// Text elements longer than one UTF-16 unit, such as a surrogate-pair emoji or a
			// letter with a combining mark, are dropped; e.g. Ab followed by an emoji keeps Ab.
			if(char.IsSurrogatePair(chara, 0) == true || chara.Length >= 2)
			{
				continue;
			}

			if(font.dynamicFont.HasCharacter(chara[0]))
			{
				CharacterInfo info;
				bool bsearch = font.dynamicFont.GetCharacterInfo(chara[0], out info, 0);

				// A character is kept if GetCharacterInfo at the default size finds it, or if any
				// entry already in characterInfo has its code.
				foreach(CharacterInfo ch in font.dynamicFont.characterInfo)
				{
					if(ch.index == chara[0])
					{
						bsearch = true;
					}
				}
				if(bsearch == true)
				{
					sbuilder.Append(chara[0]);
				}
			}
		}
		return sbuilder.ToString();
	}
}
