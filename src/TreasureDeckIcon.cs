/*
 * Sets up a deck-style icon for one bonus id. The base `SetInfo(bonusId)` runs first. The id is
 * then checked as an aura book, a bonus item or a card, and the matching child icons are switched
 * on. The given target is cached so the click and press handlers can forward those events to it by
 * `SendMessage`. `SetDraggablePanel` points each serialized drag-contents entry at a scroll panel,
 * so dragging on the icon scrolls that panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureDeckIcon : SelectableDeckIcon
{
	private GameObject m_cacheSendMsgTarget;

	[SerializeField]
	private List<UIDragPanelContents> m_dragPanelContents = new List<UIDragPanelContents>();

	public void SetInfo(int bonusId, GameObject sendMsgTarget)
	{
		SetInfo(bonusId);

		// The checks run in this order and the first match wins. If no check matches,
		// `SetCategory` is not called and the icons keep whatever visibility they already had.
		if(IsAuraBook(bonusId))
		{
			SetCategory(TreasureDropRewardType.AuraBook);
		}
		else if(IsBonusItem(bonusId))
		{
			SetCategory(TreasureDropRewardType.Other);
		}
		else if(IsCard(bonusId))
		{
			SetCategory(TreasureDropRewardType.Character);
		}	

		m_cacheSendMsgTarget = sendMsgTarget;
	}

	private void SetCategory(TreasureDropRewardType type)
	{
		// `Other` shows both the item icon and the deck icon. `Character` shows only the deck
		// icon, and `AuraBook` shows only the aura book icon.
		itemIcon.gameObject.SetActive(type == TreasureDropRewardType.Other);

		auraBookIcon.gameObject.SetActive(type == TreasureDropRewardType.AuraBook);

		homeDeckIcon.gameObject.SetActive(type == TreasureDropRewardType.Character || type == TreasureDropRewardType.Other);
	}

	public void SetDraggablePanel(UIDraggablePanel draggablePanel)
	{
		foreach(UIDragPanelContents panelContents in m_dragPanelContents)
		{
			panelContents.draggablePanel = draggablePanel;
		}
	}

	private void OnClickAuraBook(GameObject obj)
	{
		// Without a cached target the event is dropped. This happens when `SetInfo` has not run or
		// was given null.
		if(m_cacheSendMsgTarget == null){ return; }

		m_cacheSendMsgTarget.SendMessage("OnClickAuraBook", obj);
	}

	private void OnPressAuraBook(GameObject obj)
	{
		if(m_cacheSendMsgTarget == null){ return; }

		m_cacheSendMsgTarget.SendMessage("OnPressAuraBook", obj);
	}
	
	private void OnClickUnitIcon(GameObject obj)
	{
		if(m_cacheSendMsgTarget == null){ return; }

		m_cacheSendMsgTarget.SendMessage("OnClickUnitIcon", obj);
	}

	private void OnPressUnitIcon(GameObject obj)
	{
		if(m_cacheSendMsgTarget == null){ return; }

		m_cacheSendMsgTarget.SendMessage("OnPressUnitIcon", obj);
	}
}
