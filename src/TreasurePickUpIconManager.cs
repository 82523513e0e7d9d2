/*
 * Lays out reward icons in a grid of five per row from a pool of 35 pre-made icons. Create
 * destroys any existing icons and refills the cache under the cache root. SetRewards stores the
 * bonus ids, moves cached icons under the parent root, fills each with a bonus id offset by the
 * current row, and positions them. IconUpdate later re-fills the same icons for a new row offset
 * when the repeat count changes, letting a limited set of icons step through a longer reward list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasurePickUpIconManager : MonoBehaviour
{
    [SerializeField] private Transform m_iconParentRoot;
    [SerializeField] private Transform m_iconCacheRoot;
    [SerializeField] private TreasureDeckIcon m_iconPrefab;

    private static readonly int CREATE_CACHE_ICON_NUM = 35;
    private static readonly int ICON_WIDTH_NUM = 5;
    private static readonly float ICON_FIELD_WIDTH = 500;
    /// <summary>
    /// Row offset of the first displayed icon. Each step shifts the bonus index by ICON_WIDTH_NUM.
    /// </summary>
    private int m_cacheRepeatCount;

    private List<TreasureDeckIcon> m_iconCacheList = new List<TreasureDeckIcon>();
    private List<TreasureDeckIcon> m_iconList = new List<TreasureDeckIcon>();
    private List<int> m_rewardList = new List<int>();

    public void IconUpdate(int repeatCount)
    {
        if (repeatCount == m_cacheRepeatCount)
            return;
        m_cacheRepeatCount = repeatCount;
        UpdateIcon(m_rewardList, m_cacheRepeatCount);
    }

    private void UpdateIcon(List<int> bonuses, int repeatCount)
    {
        for (int index = 0; index < m_iconList.Count; ++index)
        {
            // Example: repeatCount 2 and index 3 give 2 * 5 + 3 = 13. An index past the end of the
            // list yields bonus id 0.
            int calcRewardIndex = repeatCount * ICON_WIDTH_NUM + index;
            TreasureDeckIcon icon = m_iconList[index];
            int calcBonusId = bonuses.Count <= calcRewardIndex ? 0 : bonuses[calcRewardIndex];
            icon.SetInfo(calcBonusId);
        }
    }

    public void Create()
    {
        CacheIconDestroy();
        CreateIcon();
    }

    private void CacheIconDestroy()
    {
        foreach(TreasureDeckIcon icon in m_iconCacheList)
        {
            if (icon == null) { continue; }
            // Destroy is called on the icon's GameObject so the whole object is removed.
            Object.Destroy(icon.gameObject);
        }
        m_iconCacheList.Clear();

        foreach (TreasureDeckIcon icon in m_iconList)
        {
            if (icon == null) { continue; }
            Object.Destroy(icon.gameObject);
        }
        m_iconList.Clear();
    }

    private void CreateIcon()
    {
        for (int index = 0; index < CREATE_CACHE_ICON_NUM; ++index)
        {
            TreasureDeckIcon icon = ConversionNGUITools.AddChild(m_iconCacheRoot.gameObject, m_iconPrefab.gameObject).GetComponent<TreasureDeckIcon>();
            m_iconCacheList.Add(icon);
        }
    }

    public void SetRewards(List<int> bonuses, int repeatCount )
    {
        m_rewardList.Clear();
        m_rewardList.AddRange(bonuses);
        m_cacheRepeatCount = repeatCount;
        SetIcon(bonuses, repeatCount);
    }

    private void SetIcon(List<int> bonuses, int repeatCount)
    {
        ResetIconList();
        for (int index = 0; index < m_rewardList.Count; ++index)
        {
            // Once the cache runs out, the remaining rewards get no icon, so no more icons are
            // shown than the cache held.
            if (m_iconCacheList.Count <= 0) { continue; }
            TreasureDeckIcon icon = m_iconCacheList[0];
            m_iconCacheList.RemoveAt(0);
            icon.transform.parent = m_iconParentRoot;
            int calcRewardIndex = repeatCount * ICON_WIDTH_NUM + index;
            int calcBonusId = bonuses.Count <= calcRewardIndex ? 0 : bonuses[calcRewardIndex];
            icon.SetInfo(calcBonusId, CYSAREX.Singleton<HomeManagerTreasureHunter>.Instance.gameObject);
            m_iconList.Add(icon);
        }
        SortRewardIcon();
    }

    private void ResetIconList()
    {
        while(m_iconList.Count > 0)
        {
            TreasureDeckIcon icon = m_iconList[0];
            m_iconList.RemoveAt(0);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.parent = m_iconCacheRoot;
            m_iconCacheList.Add(icon);
        }
        m_iconList.Clear();
    }

    private void SortRewardIcon()
    {
        for (int index = 0; index < m_iconList.Count; ++index)
        {
            TreasureDeckIcon icon = m_iconList[index];
            int horizon = index % ICON_WIDTH_NUM;
            int vertical = index / ICON_WIDTH_NUM;
            // 500 / 4 = 125, so the fifth column sits at x = 500 and rows step down by the same
            // 125.
            float fieldInterval = ICON_FIELD_WIDTH / (ICON_WIDTH_NUM - 1);
            icon.transform.localPosition = new Vector3( horizon * fieldInterval, -( vertical * fieldInterval ), -1 );
        }
    }

    /// <summary>
    /// True when cached and shown icons together number at least 35.
    /// </summary>
    public bool IsValidButton { get { return m_iconCacheList.Count + m_iconList.Count >= CREATE_CACHE_ICON_NUM; } }
    /// <summary>
    /// Integer division, so 12 rewards give 2 full rows.
    /// </summary>
    public int IconDrawLine { get { return m_rewardList.Count / ICON_WIDTH_NUM; } }
    public static float IconDrawDistance { get { return ICON_FIELD_WIDTH / (ICON_WIDTH_NUM - 1); } }
    public Transform IconParentRoot { get { return m_iconParentRoot; } }
    /// <summary>
    /// True when there are more rewards than shown icons, so some rewards are reachable only by
    /// changing the row offset through IconUpdate.
    /// </summary>
    public bool IsLoop { get { return m_iconList.Count < m_rewardList.Count; } }
}
