/*
 * One slot in the bonus dialog, showing either a character icon or an item sprite plus a text
 * line. Each setter does nothing when its widget is not assigned. Enabled switches all three parts
 * together. SetDrawType then hides the icon that does not match, so Enabled(true) followed by
 * SetDrawType leaves one icon and the label visible.
 */
using UnityEngine;

public class JewelBonusIcon : MonoBehaviour
{
	public enum DrawType
	{
		Unit,
		Item,
	}

	/// <summary>
	/// キャラアイコン.
	/// </summary>
	[SerializeField]
	private MUnit m_charaIcon;
	/// <summary>
	/// アイテムアイコン.
	/// </summary>
	[SerializeField]
	private UISprite m_itemIcon;
	/// <summary>
	/// 説明ラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_infoLabel;
	
	public int CharaType
	{
		set
		{
			if (null == m_charaIcon)
			{
				return;
			}
			// SetCharaType is skipped when the icon already shows this character.
			if (m_charaIcon.charaType == value)
			{
				return;
			}
			m_charaIcon.SetCharaType(false, value);
		}
	}
	public int Level
	{
		set
		{
			if (null == m_charaIcon)
			{
				return;
			}
			m_charaIcon.level = value;
		}
	}
	public int ItemType
	{
		set
		{
			if (null == m_itemIcon)
			{
				return;
			}
			m_itemIcon.spriteName = HomeCRL.GetBonusSpriteName(value);
		}
	}
	public string Info
	{
		set
		{
			if (null == m_infoLabel)
			{
				return;
			}
			m_infoLabel.text = value;
		}
	}

	public void Enabled(bool _enabled)
	{
		m_charaIcon.gameObject.SetActive(_enabled);
		m_itemIcon.gameObject.SetActive(_enabled);
		m_infoLabel.gameObject.SetActive(_enabled);
	}

	public void SetDrawType(DrawType type)
	{
		m_charaIcon.gameObject.SetActive(DrawType.Unit == type);
		m_itemIcon.gameObject.SetActive(DrawType.Item == type);
	}
}
