/*
 * Keeps the unit menu buttons set up in the inspector visible or hidden and stacked in a column.
 * Reload decides each button's visibility by its type, then OnSort places the visible buttons in
 * array order, 105 units apart downward. The indexer returns the first button for any index out of
 * range, so every loop over MAX_MENU relies on it.
 */
using UnityEngine;
using System;
using CYSAREX;

public class UnitMenuManager : MonoBehaviour
{
    [Serializable]
    public class UnitMenuButton
    {
        public MenuType m_Type;
        public GameObject m_Root;
        public Tween m_Tween;

        public UnitMenuButton(MenuType menuType) { m_Type = menuType; }

        public bool IsEnable()
        {
            return m_Root.activeSelf;
        }
    }

    public enum MenuType
    {
        EditDeck,
        StrMix,
        NenMix,
        EvoMix,
        Sell,
        UnitView,
        AuraBook,
        Max
    }

    public const int MAX_MENU = (int)MenuType.Max;
    public const float POS_BASE_Y  =   0f;
    public const float POS_SEPARATOR_Y = -105f;
    
    [SerializeField]
    private UnitMenuButton[] m_UnitMenu;

    /**
     * Reload
     */
    public void Reload()
    {
        // Runs MAX_MENU (7) times through the indexer; if the array is shorter, the missing
        // indices all return element 0.
        for(int i = 0; i < MAX_MENU; ++i)
        {
            Reload(this[i]);
        }
        OnSort();
    }

    /**
     * Reload
     */
    private void Reload(UnitMenuButton button)
    {
        switch(button.m_Type)
        {
        case MenuType.AuraBook: //オーラ図鑑
            bool isAuraBookEnable =
                (TutorialController.isReady && !TutorialController.instance.isTutorial);

            OnActive(button.m_Root, true);
            break;

        case MenuType.NenMix:   //　念ミックス
            bool isMixEnable =
                (TutorialController.isReady && !TutorialController.instance.isTutorial);
            OnActive(button.m_Root, true);
            break;

        case MenuType.Sell: // 売却.
            // Sell shows only once the tutorial controller is ready and no tutorial is running; &&
            // skips reading instance when it is not ready.
            bool isSellEnable =
                (TutorialController.isReady && !TutorialController.instance.isTutorial);

            OnActive(button.m_Root, isSellEnable);
            break;

        // Every other type, including the cases above, is activated.
        default:
            OnActive(button.m_Root, true);
            break;
        }
    }

    /**
     * OnSort
     */
    public void OnSort()
    {
        int order = 0;
        foreach (UnitMenuButton menu in m_UnitMenu)
        {
            if(!menu.IsEnable())
            {
                continue;
            }

            // order grows only for visible buttons: the third visible one goes to 0 + -105 × 2 =
            // -210, whatever its MenuType.
            menu.m_Tween.WriteOrgPositionY(POS_BASE_Y + POS_SEPARATOR_Y * order++);
        }
    }

    /**
     * SetCollider
     */
    public void SetCollider(bool isEnable)
    {
        for(int i = 0; i < MAX_MENU; ++i)
        {
            this[i].m_Root.GetComponent<Collider>().enabled = isEnable;
        }
    }

    /**
     * OnActive
     */
    private void OnActive(GameObject buttonRoot, bool isActive)
    {
        // Calls SetActive only when the state actually changes.
        if(buttonRoot.activeSelf != isActive)
        {
            buttonRoot.SetActive(isActive);
        }
    }

    public UnitMenuButton this[int indexer]
    {
        get
        {
            // Out-of-range indices read element 0 instead of throwing; the setter has no such
            // check, so a bad index there throws.
            if (m_UnitMenu.Length <= indexer || indexer < 0)
            {
                return m_UnitMenu[0];            
            }

            return m_UnitMenu[indexer];
        }
        set
        {
            m_UnitMenu[indexer] = value;
        }
    }

}
