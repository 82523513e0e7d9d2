/*
 * An icon that can be shown dimmed. Changing IsEnabled recolors the icon texture, the rarity
 * background, the range sprite and the attribute sprite. Disabled icons get gray widgets and a
 * half-brightness rarity color. Index is a plain slot for the caller and is not read here.
 */
using System;
using UnityEngine;

[Serializable]
public class AuraBookIcon : AuraBookIconBase
{
	public int Index { get; set; }
	private bool m_IsEnable = true;
	/// <summary>
	/// The gray applied to every widget except the rarity background when the icon is disabled.
	/// </summary>
	private static readonly Color COLOR_INVALID = new Color(0.6f, 0.6f, 0.6f);

	protected override void OnSetInfo(AuraBook.IAuraBookData auraBookData)
	{
	}

	private void SetColor()
	{
		if(!IsValid())
		{
			// An invalid id makes the texture fully transparent and leaves the other widgets
			// untouched.
			m_IconTexture.color = new Color(0, 0, 0, 0);
			return;
		}
		if(IsEnabled)
		{
			SetRGB(m_IconTexture, Color.white);
			SetRGB(m_RareBgSprite, GetRareBgColor(m_Rare));
			SetRGB(m_RangeSprite, Color.white);
			SetRGB(m_AttrSprite, Color.white);
		}
		else
		{
			SetRGB(m_IconTexture, COLOR_INVALID);
			Color c = GetRareBgColor(m_Rare);
			// For example, a blue rarity color of about (0.05, 0.85, 1) becomes about (0.025,
			// 0.425, 0.5).
			SetRGB(m_RareBgSprite, new Color(c.r * 0.5f, c.g * 0.5f, c.b * 0.5f));
			SetRGB(m_RangeSprite, COLOR_INVALID);
			SetRGB(m_AttrSprite, COLOR_INVALID);
		}
	}

	private void SetRGB(UIWidget widget,Color color)
	{
		widget.color = widget.color.SetRGB(color);
	}

	public bool IsEnabled
	{
		get { return m_IsEnable; }
		set
		{
			// Colors are redrawn only on an actual change, so setting true on a new icon does
			// nothing.
			if(m_IsEnable != value)	//変わった情報
			{
				m_IsEnable = value;
				SetColor();
			}
		}
	}
}
