/*
 * Serves as the prefab for one reward icon. Its serialized category decides which child widget
 * `SetInfo` fills. A character id goes to the deck icon, an aura book id to the aura book icon,
 * and anything else to a sprite. The cached target receives click and press events forwarded by
 * `SendMessage`. `IsValidCategory` is how a reward panel picks the right prefab for its category.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureDropRewardIcon : MonoBehaviour
{
	[SerializeField]
	private TreasureDropRewardType m_iconRewardType;
	[SerializeField]
	private HomeDeckIcon m_characterIcon = null;
	[SerializeField]
	private AuraBookIcon m_auraBookIcon = null;
	[SerializeField]
	private UISprite m_itemIcon = null;
	
	private MonoBehaviour m_cacheSendMsgTarget = null;

	[SerializeField]
	private List<UIDragPanelContents> m_dragPanelContents = new List<UIDragPanelContents>();

	public void SetInfo(int rewardId, MonoBehaviour sendMsgTarget)
	{
		// The branch is picked by the prefab's own category, not by the id. An id of the wrong
		// kind is still treated as this prefab's kind.
		switch(m_iconRewardType)
		{
		case TreasureDropRewardType.Character:
			SetCard(rewardId);
			break;
		case TreasureDropRewardType.AuraBook:
			SetAuraBook(rewardId);
			break;
		default:
			// Ids in this branch are offset by 10000 before lookup; for example 10005 looks up
			// bonus sprite 5. The manager routes ids from 10000 to 19999 to the `Other` panel.
			SetItemIcon(HomeCRL.GetBonusSpriteName(rewardId - 10000));
			break;
		}

		m_cacheSendMsgTarget = sendMsgTarget;
    }

	protected void SetCard(int cardId)
    {
		m_characterIcon.SetCharaType ( false , cardId );
        m_characterIcon.ShowBg();
    }

	protected void SetAuraBook(int auraBookId)
    {
        m_auraBookIcon.AuraBookId = auraBookId;
    }

	protected void SetItemIcon(string spriteName)
    {
        m_itemIcon.spriteName = spriteName;

        // Alpha is forced to 1 so the sprite shows even if the prefab left it transparent.
        m_itemIcon.alpha = 1.0f;

		m_itemIcon.MakePixelPerfect();
    }

	public void SetDraggablePanel(UIDraggablePanel draggablePanel)
	{
		// Drag contents on the icon are pointed at the owning panel, so a drag that starts on an
		// icon scrolls the list.
		foreach(UIDragPanelContents panelContents in m_dragPanelContents)
		{
			panelContents.draggablePanel = draggablePanel;
		}
	}

	private void OnClickAuraBook(GameObject obj)
	{
		// With no target the event is dropped, so an icon used before `SetInfo` ignores taps.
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

	public bool IsValidCategory(TreasureDropRewardType type)
	{
		return m_iconRewardType == type;
	}
}
