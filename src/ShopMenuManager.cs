/*
 * Shows or hides each shop menu button according to its type and to global shop and tutorial
 * state, then stacks the visible buttons in a column. Reload runs both steps, and OnSort can be
 * called alone after visibility changes.
 */
using UnityEngine;

public class ShopMenuManager : MonoBehaviour
{
	public const int MAX_MENU = 7;

	public const float POS_BASE_Y = 0f;

	public const float POS_SEPARATOR_Y = -105f;

	[SerializeField]
	private ShopMenuButton[] m_ShopMenu;

	[SerializeField]
	private UISprite m_CampaignSale;

	[SerializeField]
	private UISprite m_CampaignShop;

	public void Reload()
	{
		// Expects m_ShopMenu to hold at least MAX_MENU buttons.
		for (int i = 0; i < MAX_MENU; i++)
		{
			Reload(this[i]);
		}
		OnSort();
	}

	private void Reload(ShopMenuButton button)
	{
		switch (button.m_Type)
		{
		case MenuType.Jewel:
			// The jewel button keeps its visibility; only its campaign badge follows the jewel
			// bonus state.
			m_CampaignShop.enabled = GlobalObject.instance.IsValidJewelBonus();
			break;
		case MenuType.AuraBook:
		{
			// Stays hidden until the tutorial controller is ready and no tutorial is running.
			bool isActive2 = TutorialController.isReady && !TutorialController.instance.isTutorial;
			OnActive(button.m_Root, isActive2);
			break;
		}
		case MenuType.ArenaTicket:
			OnActive(button.m_Root, GlobalObject.instance.IsOpenArenaShop);
			break;
		case MenuType.Gem:
		{
			bool isActive = TutorialController.isReady && !TutorialController.instance.isTutorial;
			m_CampaignSale.enabled = GlobalObject.instance.IsOpenSale;
			OnActive(button.m_Root, isActive);
			break;
		}
		default:
			OnActive(button.m_Root, true);
			break;
		}
	}

	public void OnSort()
	{
		int num = 0;
		ShopMenuButton[] shopMenu = m_ShopMenu;
		foreach (ShopMenuButton shopMenuButton in shopMenu)
		{
			if (shopMenuButton.IsEnable())
			{
				// Visible buttons are spaced 105 units down from y 0, so the third visible button
				// goes to -210, whatever its place in the array.
				shopMenuButton.m_Tween.WriteOrgPositionY((float)num * POS_SEPARATOR_Y + POS_BASE_Y);
				num++;
			}
		}
	}

	public void SetCollider(bool isEnable)
	{
		for (int i = 0; i < MAX_MENU; i++)
		{
			this[i].m_Root.GetComponent<Collider>().enabled = isEnable;
		}
	}

	private void OnActive(GameObject buttonRoot, bool isActive)
	{
		// SetActive is called only on an actual change.
		if (buttonRoot.activeSelf != isActive)
		{
			buttonRoot.SetActive(isActive);
		}
	}

	public ShopMenuButton this[int indexer]
	{
		get
		{
			return m_ShopMenu[indexer];
		}
		set
		{
			m_ShopMenu[indexer] = value;
		}
	}

	public enum MenuType
	{
		Jewel,
		Aura,
		UnitList,
		FriendList,
		AuraBook,
		ArenaTicket,
		Gem,
		Max
	}

	[System.Serializable]
	public class ShopMenuButton
	{
		public MenuType m_Type;

		public GameObject m_Root;

		public Tween m_Tween;

		public ShopMenuButton(MenuType menuType)
		{
			m_Type = menuType;
		}

		public bool IsEnable()
		{
			return m_Root.activeSelf;
		}
	}
}
