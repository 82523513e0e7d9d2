/*
 * Shows one of three icons for a bonus id: a card, an aura book or an item sprite. It hides the
 * other two and enables only the matching collider. SetEventTarget points the button messages of
 * the card and aura book icons at a chosen object.
 */
using UnityEngine;

public class SelectableDeckIcon : MonoBehaviour
{
	[SerializeField]
	protected UISprite itemIcon;

	[SerializeField]
	protected AuraBookIcon auraBookIcon;

	[SerializeField]
	protected HomeDeckIcon homeDeckIcon;

	public void SetInfo(int bonusId)
	{
		// Aura books are tested first, because their ids above 20000 would also pass the bonus
		// item test.
		if (IsAuraBook(bonusId))
		{
			SetAuraBook(bonusId);
		}
		else if (IsBonusItem(bonusId))
		{
			// Ids from 10000 to 20000 map to bonus sprites by offset, so 10003 uses sprite 3.
			SetItemIcon(HomeCRL.GetBonusSpriteName(bonusId - 10000));
		}
		else if (IsCard(bonusId))
		{
			SetCard(bonusId);
		}
		else
		{
			// Ids of 0 and below, and ids from 5000 to 9999, fall back to bonus sprite 9.
			SetItemIcon(HomeCRL.GetBonusSpriteName(9));
		}
	}

	public bool IsAuraBook(int bonusId)
	{
		return bonusId > 20000;
	}

	public bool IsBonusItem(int bonusId)
	{
		return bonusId >= 10000;
	}

	public bool IsCard(int bonusId)
	{
		return bonusId > 0 && bonusId < 5000;
	}

	protected void SetCard(int cardId)
	{
		EjectItemIcon();
		EjectAuraBookIcon();
		homeDeckIcon.SetCharaType(false, cardId);
		homeDeckIcon.ShowBg();
		SetCardCollider(true);
	}

	protected void SetAuraBook(int auraBookId)
	{
		EjectCardIcon();
		EjectItemIcon();
		auraBookIcon.AuraBookId = auraBookId;
		SetAuraBookCollider(true);
	}

	protected void SetItemIcon(string spriteName)
	{
		EjectCardIcon();
		EjectAuraBookIcon();
		itemIcon.spriteName = spriteName;
		itemIcon.alpha = 1f;
	}

	protected void EjectCardIcon()
	{
		homeDeckIcon.ClearCharaType();
		homeDeckIcon.HideBg();
		SetCardCollider(false);
	}

	protected void SetCardCollider(bool enable)
	{
		if (homeDeckIcon.GetComponent<Collider>() != null)
		{
			homeDeckIcon.GetComponent<Collider>().enabled = enable;
		}
	}

	protected void EjectAuraBookIcon()
	{
		// -1 marks the aura book icon as empty.
		auraBookIcon.AuraBookId = -1;
		auraBookIcon.HideBg();
		SetAuraBookCollider(false);
	}

	protected void SetAuraBookCollider(bool enable)
	{
		if (auraBookIcon.GetComponent<Collider>() != null)
		{
			auraBookIcon.GetComponent<Collider>().enabled = enable;
		}
	}

	protected void EjectItemIcon()
	{
		itemIcon.alpha = 0f;
	}

	public void SetEventTarget(GameObject gobj)
	{
		UIButtonMessage[] components = homeDeckIcon.GetComponents<UIButtonMessage>();
		foreach (UIButtonMessage uIButtonMessage in components)
		{
			uIButtonMessage.target = gobj;
		}
		UIButtonMessage[] components2 = auraBookIcon.GetComponents<UIButtonMessage>();
		foreach (UIButtonMessage uIButtonMessage2 in components2)
		{
			uIButtonMessage2.target = gobj;
		}
	}
}
