/*
 * Drives a panel for choosing a sort key and order, or a set of filter bits, and then hands the
 * result to a caller. InitResource builds the sort buttons and filter icon grids once. An
 * Initialize overload then binds the buttons to either a SortType list or a BiscuitGemFilter list,
 * copies the caller's DataHomeSortFilter into m_EditData and sets up the view. Button presses edit
 * only that copy, and OnPressDecide passes it to the stored callback. Tabs come from the pooled
 * buttons of the nested SortTabManager; CreateUnitTab shows Sort and Filter tabs after Initialize
 * has hidden them, and a tab press switches between the sort and filter views.
 */
using UnityEngine;
using CYSAREX;
using Filter;

using SortArg = SortUnit.SortArg;
using SortType = SortUnit.SortArg.SortType;
using TabType = SortUnit.SortArg.TabType;

/// <summary>
/// Keeps the ascending and descending buttons exclusive: for a given order flag one is selected and
/// the other unselected.
/// </summary>
public class HomeSortOrderManager : MonoBehaviour
{
    [SerializeField]
    private HomeSortOrderButton m_OrderAscending;
    [SerializeField]
    private HomeSortOrderButton m_OrderDescending;

    public void Initialize()
    {
        m_OrderAscending.SetId(HomeSortOrderButton.Order.Ascending);
        m_OrderDescending.SetId(HomeSortOrderButton.Order.Descending);
    }

    public void SetSelect(bool isReverse)
    {
        if (isReverse)
        {
            m_OrderAscending.UnSelect();
            m_OrderDescending.Select();
        }
        else
        {
            m_OrderAscending.Select();
            m_OrderDescending.UnSelect();
        }
    }
}

public class HomeSortPanel : MonoBehaviour
{
    /// <summary>
    /// Counts of type, attribute, rarity and double filter icons; DataHomeSortFilter builds its
    /// full masks from these, so changing one changes both the grid and what counts as unfiltered.
    /// </summary>
    public const int MAX_TYPE = 9;
    public const int MAX_ATTR = 7;
    public const int MAX_RARE = 6;
    /// <summary>
    /// With 0, no double icons are created and every double loop below is empty.
    /// </summary>
    public const int MAX_DOUBLE = 0;
    private const int MAX_TAB = 2;
    /// <summary>
    /// Tab layout: up to ROW_ITEM tabs per row, SPACE_X apart horizontally and SPACE_Y vertically,
    /// used by CulcTabLayout.
    /// </summary>
    private const int ROW_ITEM = 5;
    private const float SPACE_X = 190f;
    private const float PADDING_X = 7.5f;
    private const float SPACE_Y = 55f;
    private const float PADDING_Y = 12.5f;

    /// <summary>
    /// Sized to the larger of the sort and gem filter button counts, since both Initialize
    /// overloads share this array.
    /// </summary>
    private static readonly int MAX_SORT_BUTTON = Mathf.Max(FilterArg.MAX_FILTER_BUTTON, SortArg.MAX_SORT_BUTTON);
    private bool IsInit { get; set; }

    [SerializeField]
    private GameObject m_TypeFilterRoot;
    [SerializeField]
    private GameObject m_AttrFilterRoot;
    [SerializeField]
    private GameObject m_RareFilterRoot;
    [SerializeField]
    private GameObject m_DoubleFilterRoot;
    [SerializeField]
    private GameObject m_SortRoot;
    [SerializeField]
    private GameObject m_FilterRootButton;
    [SerializeField]
    private GameObject m_SortRootButton;

    [SerializeField]
    private HomeSortOrderManager m_SortOrderManager;

    [SerializeField]
    private HomeFilterTypeIcon m_FilterTypePrefab;
    [SerializeField]
    private HomeFilterAttrIcon m_FilterAttrPrefab;
    [SerializeField]
    private HomeFilterRareIcon m_FilterRarePrefab;
    [SerializeField]
    private HomeFilterDoubleIcon m_FilterDoublePrefab;
    [SerializeField]
    private HomeSortButton m_SortButtonPrefab;
    /// <summary>
    /// Created in InitResource; the private indexer reads it, so touching a button before
    /// InitResource throws on the null array.
    /// </summary>
    private HomeSortButton[] m_SortButtonList;

    private HomeFilterTypeIcon[] m_FilterTypeButtonList = new HomeFilterTypeIcon[MAX_TYPE];
    private HomeFilterAttrIcon[] m_FilterAttrButtonList = new HomeFilterAttrIcon[MAX_ATTR];
    private HomeFilterRareIcon[] m_FilterRareButtonList = new HomeFilterRareIcon[MAX_RARE];
    private HomeFilterDoubleIcon[] m_FilterDoubleButtonList = new HomeFilterDoubleIcon[MAX_DOUBLE];

    private System.Action<DataHomeSortFilter> m_DecideCallback;
    private int m_NumSortButton;
    private int m_NumItem;
    /// <summary>
    /// Working copy of the caller's DataHomeSortFilter; every press edits this copy, and the caller
    /// only sees it through m_DecideCallback.
    /// </summary>
    private DataHomeSortFilter m_EditData;
    /// <summary>
    /// Index of the selected tab, reset to 0 by ResetTab.
    /// </summary>
    private int m_SelectIndex;

    [SerializeField]
    private Tween m_Tween;
    [SerializeField]
    private TweenAlpha m_TweenChangeTab;
    [SerializeField]
    private UIPanel m_Panel;
    [SerializeField]
    private SortTabManager m_SortTabManager;

    /// <summary>
    /// Runs once per panel because IsInit is set on the first call; each later Initialize reuses
    /// the same instances.
    /// </summary>
    public void InitResource()
    {
        if (IsInit)
            return;

        IsInit = true;

        m_SortButtonList = new HomeSortButton[MAX_SORT_BUTTON];
        {
            var numXItem = 4;

            // Fills slots 0 to SortArg.MAX_SORT_BUTTON-1 in a grid of four columns, 120 apart and
            // 80 down per row, centred on m_SortRoot.
            for (var i = 0; i < SortArg.MAX_SORT_BUTTON; ++i)
            {
                this[i] = Instantiate(m_SortButtonPrefab) as HomeSortButton;

                CYSAREX.Utility.SetParentIdentity(
                    m_SortRoot,
                    this[i].gameObject
                );

                // x = -180 + column*120, giving columns at -180, -60, 60 and 180; button 5 lands
                // at (-60, -80).
                var positionX = (numXItem - 1) * -0.5f * 120 +
                    (i % numXItem) * 120;
                var positionY = (i / numXItem) * -80;

                this[i].transform.localPosition = new Vector3(
                    positionX, positionY, 0
                );
            }
        }

        {
            var numXItem = 7;
            const float CellWidthType = 70;
            const float CellHeightType = 65;

            for (var i = 0; i < MAX_TYPE; ++i)
            {
                m_FilterTypeButtonList[i] = Instantiate(
                    m_FilterTypePrefab) as HomeFilterTypeIcon;

                CYSAREX.Utility.SetParentIdentity(
                    m_TypeFilterRoot,
                    m_FilterTypeButtonList[i].gameObject
                );

                // Seven columns 70 apart start at x = -210; the nine type icons fill one row of
                // seven and put two more at -210 and -140 one row down, at y = -65.
                var positionX = (numXItem - 1) * -0.5f * CellWidthType +
                    (i % numXItem) * CellWidthType;
                var positionY = (i / numXItem) * -CellHeightType;

                m_FilterTypeButtonList[i].transform.localPosition = new Vector3(
                    positionX, positionY, 0
                );
            }
        }

        {
            // All attribute icons share one row, so x runs from -210 to 210 in steps of 70.
            var numXItem = MAX_ATTR;
            const float CellWidthAttr = 70;
            const float CellHeightAttr = 65;

            for (var i = 0; i < MAX_ATTR; ++i)
            {
                m_FilterAttrButtonList[i] = Instantiate(
                    m_FilterAttrPrefab) as HomeFilterAttrIcon;

                CYSAREX.Utility.SetParentIdentity(
                    m_AttrFilterRoot,
                    m_FilterAttrButtonList[i].gameObject
                );

                var positionX = (numXItem - 1) * -0.5f * CellWidthAttr +
                    (i % numXItem) * CellWidthAttr;
                var positionY = (i / numXItem) * -CellHeightAttr;

                m_FilterAttrButtonList[i].transform.localPosition = new Vector3(
                    positionX, positionY, 0
                );
            }
        }

        {
            // The six rarity icons form one row from -175 to 175.
            var numXItem = MAX_RARE;
            const float CellWidthRare = 70;
            const float CellHeightRare = 60;

            for (var i = 0; i < MAX_RARE; ++i)
            {
                m_FilterRareButtonList[i] = Instantiate(
                    m_FilterRarePrefab) as HomeFilterRareIcon;

                CYSAREX.Utility.SetParentIdentity(
                    m_RareFilterRoot,
                    m_FilterRareButtonList[i].gameObject
                );

                var positionX = (numXItem - 1) * -0.5f * CellWidthRare +
                    (i % numXItem) * CellWidthRare;
                var positionY = (i / numXItem) * -CellHeightRare;

                m_FilterRareButtonList[i].transform.localPosition = new Vector3(
                    positionX, positionY, 0
                );
            }
        }

        {
            var numXItem = MAX_DOUBLE;
            const float CellWidthDouble = 70;
            const float CellHeightDouble = 65;

            for (var i = 0; i < MAX_DOUBLE; ++i)
            {
                m_FilterDoubleButtonList[i] = Instantiate(
                    m_FilterDoublePrefab) as HomeFilterDoubleIcon;

                CYSAREX.Utility.SetParentIdentity(
                    m_DoubleFilterRoot,
                    m_FilterDoubleButtonList[i].gameObject
                );

                var positionX = (numXItem - 1) * -0.5f * CellWidthDouble +
                    (i % numXItem) * CellWidthDouble;
                var positionY = (i / numXItem) * -CellHeightDouble;

                m_FilterDoubleButtonList[i].transform.localPosition = new Vector3(
                    positionX, positionY, 0
                );
            }
        }

        // The order buttons get their ids here and the tab pool is made with MAX_TAB slots;
        // CreateUnitTab depends on that pool.
        m_SortOrderManager.Initialize();
        m_SortTabManager.Initialize(MAX_TAB);
    }

    /// <summary>
    /// When shown, the order buttons are refreshed from the order flag in m_EditData.
    /// </summary>
    void SetEnableSortButton(bool enable, bool reverse = false)
    {
        m_SortRootButton.SetActive(enable);
        if (enable)
        {
            SetOrderMask(m_EditData.CurrentOrderReverse);
        }
    }

    void SetOrderMask(bool reverse)
    {
        m_SortOrderManager.SetSelect(reverse);
    }

    /// <summary>
    /// Disables sort buttons from index to the end; 0 disables all of them, while m_NumItem leaves
    /// the bound ones alone.
    /// </summary>
    void ClearSortType(int index = 0)
    {
        for (; index < SortArg.MAX_SORT_BUTTON; ++index)
        {
            this[index].SetEnable(false);
        }
    }

    void SetEnableFilterButton(bool enable)
    {
        m_FilterRootButton.SetActive(enable);
    }

    void ClearFilterIcon()
    {
        foreach (var i in m_FilterTypeButtonList)
            i.SetEnable(false);

        foreach (var i in m_FilterAttrButtonList)
            i.SetEnable(false);

        foreach (var i in m_FilterRareButtonList)
            i.SetEnable(false);

        foreach (var i in m_FilterDoubleButtonList)
            i.SetEnable(false);
    }

    /// <summary>
    /// sortList must not be longer than the button array, or the indexer throws. Buttons past the
    /// list are disabled, the filter icons are hidden, the order buttons are shown, and the button
    /// matching current.CurrentSelect is selected.
    /// </summary>
    public void Initialize(
        SortArg.SortType[] sortList,
        DataHomeSortFilter current,
        System.Action<DataHomeSortFilter> decideCallback
    )
    {
        InitResource();
        m_NumItem = sortList.Length;
        for (var i = 0; i < m_NumItem; ++i)
        {
            // These strings match handler names in this class; keep them in step when a handler is
            // renamed.
            this[i].SetEvent(sortList[i], gameObject, "OnPressSortUnit");
        }
        m_EditData = current;
        SetDecideCallback(decideCallback);
        ResetTab();
        ClearSortType(m_NumItem);
        ClearFilterIcon();
        SetEnableFilterButton(false);
        SetEnableSortButton(true, m_EditData.CurrentOrderReverse);
        MaskSortType((SortArg.SortType)current.CurrentSelect);
    }

    /// <summary>
    /// Same flow for the gem shop filter list, but the order buttons are hidden and CurrentSelect
    /// is read as a BiscuitGemFilter.
    /// </summary>
    public void Initialize(
        BiscuitGemFilter[] filterList,
        DataHomeSortFilter current,
        System.Action<DataHomeSortFilter> decideCallback
    )
    {
        InitResource();
        ResetTab();

        m_EditData = current;
        m_NumItem = filterList.Length;
        for (var i = 0; i < m_NumItem; ++i)
        {
            this[i].SetEvent(filterList[i], gameObject, "OnPressFilterGemShop");
        }
        SetDecideCallback(decideCallback);
        ClearSortType(m_NumItem);
        ClearFilterIcon();
        SetEnableFilterButton(false);
        SetEnableSortButton(false, false);
        MaskSortType((BiscuitGemFilter)current.CurrentSelect);
    }

    /// <summary>
    /// Replaces the type, attribute and rarity masks on the working copy only; the double mask is
    /// kept and no icon is redrawn.
    /// </summary>
    public void SetFilterBit(int bitType, int bitAttr, int bitRare)
    {
        m_EditData.BitType = bitType;
        m_EditData.BitAttr = bitAttr;
        m_EditData.BitRare = bitRare;
    }

    /// <summary>
    /// Rebinds every filter icon and sets its selected state from m_EditData; used after ClearAll
    /// or SelectAll changes all masks at once.
    /// </summary>
    void MaskFilterButton()
    {
        for (var i = 0; i < m_FilterTypeButtonList.Length; ++i)
        {
            // Icon i maps to bit i+1, matching DataHomeSortFilter, where bit 0 is never used.
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterTypeButtonList[i],
                bitOn,
                "OnPressFilterType",
                m_EditData.BitType
            );
        }
        for (var i = 0; i < m_FilterAttrButtonList.Length; ++i)
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterAttrButtonList[i],
                bitOn,
                "OnPressFilterAttr",
                m_EditData.BitAttr
            );
        }
        for (var i = 0; i < m_FilterRareButtonList.Length; ++i)
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterRareButtonList[i],
                bitOn,
                "OnPressFilterRare",
                m_EditData.BitRare
            );
        }
        for (var i = 1; i < m_FilterDoubleButtonList.Length; ++i) //前半ダブル無視
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterDoubleButtonList[i],
                bitOn,
                "OnPressFilterDouble",
                m_EditData.BitDouble
            );
        }
    }

    /// <summary>
    /// Selected when bit index of bitMask is set: with mask 6 (bits 1 and 2), index 2 selects and
    /// index 3 unselects.
    /// </summary>
    void MaskFilterButton(HomeFilterIcon filterIcon, int index, string funcName, int bitMask)
    {
        filterIcon.SetEvent(index, gameObject, funcName);
        if ((bitMask & (1 << index)) > 0)
            filterIcon.Select();
        else
            filterIcon.UnSelect();
    }

    /// <summary>
    /// Switches the view for the Sort or Filter tab; any other value changes nothing, but the
    /// tab-change tween still replays.
    /// </summary>
    void OnChangeTab(SortUnit.SortArg.TabType tab)
    {
        switch (tab)
        {
            case TabType.Sort:
                {
                    OnViewToUnit();
                }
                break;
            case TabType.Filter:
                {
                    OnViewToUnitFilter();
                }
                break;
            default:
                break;
        }
        m_TweenChangeTab.ResetStart();
        m_TweenChangeTab.Reset();
        m_TweenChangeTab.Play(true);
    }

    /// <summary>
    /// Sort view: hides the filter icons, enables the first m_NumItem sort buttons, shows the order
    /// buttons and reselects CurrentSelect as a SortType.
    /// </summary>
    void OnViewToUnit()
    {
        ClearFilterIcon();
        for (var i = 0; i < m_NumItem; ++i)
        {
            this[i].SetEnable(true);
        }
        SetEnableFilterButton(false);
        SetEnableSortButton(true, m_EditData.CurrentOrderReverse);
        MaskSortType((SortType)(m_EditData.CurrentSelect));
    }

    /// <summary>
    /// Filter view: disables every sort button and the order buttons, shows the filter controls,
    /// and binds and marks each icon the same way as MaskFilterButton().
    /// </summary>
    void OnViewToUnitFilter()
    {
        ClearSortType(0);
        ClearFilterIcon();
        SetEnableFilterButton(true);
        SetEnableSortButton(false, false);
        for (var i = 0; i < m_FilterTypeButtonList.Length; ++i)
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterTypeButtonList[i],
                bitOn,
                "OnPressFilterType",
                m_EditData.BitType
            );
        }
        for (var i = 0; i < m_FilterAttrButtonList.Length; ++i)
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterAttrButtonList[i],
                bitOn,
                "OnPressFilterAttr",
                m_EditData.BitAttr
           );
        }
        for (var i = 0; i < m_FilterRareButtonList.Length; ++i)
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterRareButtonList[i],
                bitOn,
                "OnPressFilterRare",
                m_EditData.BitRare
            );
        }
        for (var i = 1; i < m_FilterDoubleButtonList.Length; ++i) //前半ダブル無視
        {
            var bitOn = i + 1;
            MaskFilterButton(
                m_FilterDoubleButtonList[i],
                bitOn,
                "OnPressFilterDouble",
                m_EditData.BitDouble
            );
        }
    }

    /// <summary>
    /// Only buttons in use are checked, at most the array length; those whose type matches are
    /// selected and the rest unselected.
    /// </summary>
    public void MaskSortType(SortArg.SortType sortType)
    {
        var max = Mathf.Min(m_NumItem, MAX_SORT_BUTTON);
        for (var i = 0; i < max; ++i)
        {
            if (this[i].CheckType(sortType))
                this[i].Select();
            else
                this[i].UnSelect();
        }
    }

    /// <summary>
    /// Same as the SortType overload, comparing against a BiscuitGemFilter.
    /// </summary>
    public void MaskSortType(BiscuitGemFilter filterType)
    {
        var max = Mathf.Min(m_NumItem, MAX_SORT_BUTTON);
        for (var i = 0; i < max; ++i)
        {
            if (this[i].CheckType(filterType))
                this[i].Select();
            else
                this[i].UnSelect();
        }
    }

    void SetDecideCallback(System.Action<DataHomeSortFilter> callback)
    {
        m_DecideCallback = callback;
    }

    public void Enable(System.Action callback)
    {
        SetEnable(true);
        m_Tween.isOn = true;
        m_Tween.callWhenTweenIn = callback;
    }

    /// <summary>
    /// The object is deactivated only after the tween out, right after callback runs; callback is
    /// called without a null check, so it must not be null.
    /// </summary>
    public void Disable(System.Action callback)
    {
        m_Tween.isOn = false;
        m_Tween.callWhenTweenOut = () =>
        {
            callback();
            SetEnable(false);
        };
    }

    public void SetEnable(bool isEnable)
    {
        gameObject.SetActive(isEnable);
    }

    public bool IsEnable()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Pressing the order that is already active does nothing; otherwise the working copy and both
    /// order buttons are updated.
    /// </summary>
    private void OnPressOrder(GameObject gobj)
    {
        var order = gobj.GetComponent<HomeSortOrderButton>();
        var isReverse = order.IsReverse();
        if (isReverse == m_EditData.CurrentOrderReverse)
        {
            return;
        }

        m_EditData.CurrentOrderReverse = isReverse;
        SetOrderMask(isReverse);
    }

    /// <summary>
    /// Pressing the selected sort key again is ignored, so a second press cannot unselect it.
    /// </summary>
    private void OnPressSortUnit(GameObject gobj)
    {
        var button = gobj.GetComponent<HomeSortButton>();
        int current = (int)button.SortType;
        if (current == m_EditData.CurrentSelect)
            return;

        m_EditData.CurrentSelect = current;
        MaskSortType(button.SortType);
    }

    private void OnPressFilterGemShop(GameObject gobj)
    {
        var button = gobj.GetComponent<HomeSortButton>();
        int current = (int)button.BiscuitGemFilter;
        if (current == m_EditData.CurrentSelect)
            return;

        m_EditData.CurrentSelect = current;
        MaskSortType(button.BiscuitGemFilter);
    }

    /// <summary>
    /// Toggles the bit for icon.Type: with BitType 6, Type 2 gives mask 4, which is set, so BitType
    /// becomes 2 and the icon is unselected; a second press restores 6.
    /// </summary>
    void OnPressFilterType(GameObject gobj)
    {
        var icon = gobj.GetComponent<HomeFilterTypeIcon>();
        var bitType = (1 << icon.Type);
        if ((m_EditData.BitType & bitType) > 0)
        {
            m_EditData.BitType &= ~bitType;
            icon.UnSelect();
        }
        else
        {
            m_EditData.BitType |= bitType;
            icon.Select();
        }
    }

    void OnPressFilterAttr(GameObject gobj)
    {
        var icon = gobj.GetComponent<HomeFilterAttrIcon>();
        var bitAttr = (1 << icon.Attr);
        if ((m_EditData.BitAttr & bitAttr) > 0)
        {
            m_EditData.BitAttr &= ~bitAttr;
            icon.UnSelect();
        }
        else
        {
            m_EditData.BitAttr |= bitAttr;
            icon.Select();
        }
    }

    void OnPressFilterRare(GameObject gobj)
    {
        var icon = gobj.GetComponent<HomeFilterRareIcon>();
        var bitRare = (1 << icon.Rare);
        if ((m_EditData.BitRare & bitRare) > 0)
        {
            m_EditData.BitRare &= ~bitRare;
            icon.UnSelect();
        }
        else
        {
            m_EditData.BitRare |= bitRare;
            icon.Select();
        }
    }

    void OnPressFilterDouble(GameObject obj)
    {
        var icon = obj.GetComponent<HomeFilterDoubleIcon>();
        var bit = (1 << icon.DoubleType);
        if ((m_EditData.BitDouble & bit) > 0)
        {
            m_EditData.BitDouble &= ~bit;
            icon.UnSelect();
        }
        else
        {
            m_EditData.BitDouble |= bit;
            icon.Select();
        }
    }

    /// <summary>
    /// Hands the caller a copy of the working state; nothing happens when no callback was given.
    /// </summary>
    void OnPressDecide()
    {
        if (null != m_DecideCallback)
            m_DecideCallback(m_EditData);
    }

    /// <summary>
    /// Zeroes all four masks, which IsFilterType, IsFilterAttr and IsFilterRare then report as
    /// filtered, and redraws the icons; sort key and order are kept.
    /// </summary>
    void OnPressClearAll()
    {
        m_EditData.ClearAll();
        MaskFilterButton();
    }

    void OnPressSelectAll()
    {
        m_EditData.SelectAll();
        MaskFilterButton();
    }

    /// <summary>
    /// Private access to m_SortButtonList; the setter is used only while InitResource creates the
    /// buttons.
    /// </summary>
    HomeSortButton this[int index]
    {
        get
        {
            return m_SortButtonList[index];
        }
        set
        {
            m_SortButtonList[index] = value;
        }
    }

    /// <summary>
    /// Pools tab buttons under m_CacheRoot and moves the used ones under m_TabRoot. SetItem fills
    /// slots from 0 upward, which is why SetCollider and SetSelect stop at the first unused slot.
    /// </summary>
    [System.Serializable]
    public class SortTabManager
    {
        DataObjectPoolList<HomeSortTabButton> m_TabPoolList;
        [SerializeField]
        HomeSortTabButton m_TabInstance;
        [SerializeField]
        GameObject m_TabRoot;
        [SerializeField]
        UIPanel m_UIPanel;
        [SerializeField]
        GameObject m_CacheRoot;
        [SerializeField]
        Transform m_SRT;

        public SortTabManager()
        {

        }

        /// <summary>
        /// Must run before any other member, since every slot lookup goes through m_TabPoolList.
        /// </summary>
        public void Initialize(int numPool)
        {
            m_TabPoolList = new DataObjectPoolList<HomeSortTabButton>(m_CacheRoot, m_TabInstance, numPool);
        }

        /// <summary>
        /// Activates one slot per entry in tabType, in list order, and releases the rest up to
        /// MAX_TAB.
        /// </summary>
        public void SetItem(GameObject eventTarget, System.Collections.Generic.List<TabType> tabType)
        {
            var length = tabType.Count;
            for (int i = 0; i < length; ++i)
            {
                OnActive(eventTarget, tabType[i], i);
            }
            for (int i = length; i < MAX_TAB; ++i)
            {
                OnDeactive(i);
            }
        }

        public void SetCollider(bool isEnable)
        {
            for (var i = 0; i < MAX_TAB; ++i)
            {
                var instance = this[i];
                if (instance.IsUse == false)
                    break;
                this[i].SetCollider(isEnable);
            }
        }

        public void SetSelect(int selectNo)
        {
            for (var i = 0; i < MAX_TAB; ++i)
            {
                var instance = this[i];
                if (instance.IsUse == false)
                    break;
                this[i].UnSelect();
            }
            // All used slots are unselected first, so only selectNo ends up selected.
            var select = this[selectNo];
            select.Select();
        }

        public void OnActive(bool isActive)
        {
            m_UIPanel.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// A slot already in use returns early and keeps its earlier event target and tab type.
        /// </summary>
        void OnActive(GameObject eventTarget, TabType eventType, int slot)
        {
            var instance = m_TabPoolList.FindSlot(slot);
            if (instance.IsUse)
                return;
            instance.IsUse = true;
            CYSAREX.Utility.SetParentIdentity(
                m_TabRoot,
                instance.gameObject
            );
            instance.SetEvent(eventType, eventTarget, "OnPressSortTab");
        }

        void OnDeactive(int slot)
        {
            var instance = m_TabPoolList.FindSlot(slot);
            if (instance.IsUse == false)
                return;
            instance.IsUse = false;
            // Moving the tab back under m_CacheRoot takes it out of the visible tab root.
            instance.transform.parent = m_CacheRoot.transform;
        }

        public HomeSortTabButton this[int slot]
        {
            get
            {
                return m_TabPoolList.FindSlot(slot);
            }
        }
    }

    /// <summary>
    /// Replaces the tab pool with a new two-slot pool.
    /// </summary>
    void CreateTokkouTabManager()
    {
        m_SortTabManager.Initialize(2);
    }

    /// <summary>
    /// Sort and Filter take slots 0 and 1; SetItem must come before CulcTabLayout, which positions
    /// slots by index, and tab 0 is selected before the tab panel is shown.
    /// </summary>
    public void CreateUnitTab()
    {
        var list = new System.Collections.Generic.List<SortArg.TabType>
        {
            SortArg.TabType.Sort,
            SortArg.TabType.Filter,
        };
        m_SortTabManager.SetItem(gameObject, list);
        CulcTabLayout(list.Count);
        SetSelectItem(0);

        m_SortTabManager.OnActive(true);
    }

    /// <summary>
    /// Called by both Initialize overloads, so after Initialize the tab panel stays hidden until
    /// CreateUnitTab runs.
    /// </summary>
    void ResetTab()
    {
        m_SelectIndex = 0;
        m_SortTabManager.OnActive(false);
    }

    /// <summary>
    /// Centres up to ROW_ITEM tabs per row, with rows going down from the top. For 2 tabs: numX 2,
    /// numY 1, start (-95, 0), so tabs sit at x -95 and 95. For 7 tabs: start (-380, 55); the first
    /// five sit at y 55 and the last two at x -380 and -190, y 0.
    /// </summary>
    void CulcTabLayout(int numItem)
    {
        Vector2 beginPosition;

        var numX = Mathf.Min(numItem, ROW_ITEM);
        var numY = Mathf.CeilToInt(numItem / (float)ROW_ITEM);
        beginPosition.x = (numX - 1) * (SPACE_X / 2) * -1;
        beginPosition.y = (numY - 1) * SPACE_Y;

        for (var i = 0; i < numItem; ++i)
        {
            // i / ROW_ITEM is already integer division, so row is i div 5 and column is i mod 5.
            var row = Mathf.FloorToInt((float)(i / ROW_ITEM));
            var column = i - row * ROW_ITEM;
            m_SortTabManager[i].SetPosition(
                beginPosition.x + column * SPACE_X,
                beginPosition.y - row * SPACE_Y
            );
        }
    }

    void SetSelectTab(int index)
    {
        m_SortTabManager.SetSelect(index);
    }

    /// <summary>
    /// m_SelectIndex is kept within 0..MAX_TAB.
    /// </summary>
    void SetSelectItem(int index)
    {
        m_SelectIndex = Mathf.Clamp(index, 0, MAX_TAB);
        SetSelectTab(index);
    }

    void SetTabCollider(bool isEnable)
    {
        m_SortTabManager.SetCollider(isEnable);
    }

    void OnPressSortTab(GameObject gobj)
    {
        var tab = gobj.GetComponent<HomeSortTabButton>();
        UpdateSelectItem(tab.SeqId);
    }

    /// <summary>
    /// Presses on the current tab are ignored; ResetTab and CreateUnitTab both leave index 0
    /// selected, so pressing tab 0 right after setup changes nothing. The index is cast straight to
    /// TabType, so slot order in CreateUnitTab must agree with the enum values.
    /// </summary>
    void UpdateSelectItem(int index)
    {
        if (m_SelectIndex == index)
            return;
        SetSelectItem(index);
        OnChangeTab((SortArg.TabType)index);
    }
}
