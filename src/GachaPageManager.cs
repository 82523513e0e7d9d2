/*
 * Owns the three gacha pages, created in the fixed order Scout, Rare, Event, and decides which of
 * them the FlickView shows. Reloading refreshes every page's news and bonus data, and when the set
 * of enabled pages changes it rebuilds the active list, moves pages between display and cache
 * roots, renews the FlickView and lines up the markers. Update runs each frame, positioning shown
 * pages from the FlickView's display index and calling every page's OnUpdate, which can invoke the
 * callback set through SetPageReload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaPageManager
{
    /// <summary>
    /// Preferred starting page, clamped by ResetPage to the shown pages: with three shown it is the
    /// middle one, with one shown it becomes 0.
    /// </summary>
    private const int DEFAULT_INDEX = 1;
    private const float OFFSET_MARKER = 64f;

    public enum GachaType
    {
        Scout = 0,
        Rare,
        Event
    }

    public int m_defaultIndex;

    private FlickView m_flickView = null;
    private Transform m_pageRoot = null;
    private Transform m_markerRoot = null;
    private float[] m_pageSelect = null;

    /// <summary>
    /// All pages in creation order; the indexer, SetPageReload, ClearCaches and the OnUpdate calls
    /// use this list, while layout uses only m_activePageList, the enabled subset in the same
    /// order.
    /// </summary>
    private List<GachaPageBase> m_pageList = new List<GachaPageBase>();
	private List<GachaPageBase> m_activePageList = new List<GachaPageBase>();

    public GachaPageBase this[int index]
    {
        get
        {
            return m_pageList[index];
        }
        set
        {
            m_pageList[index] = value;
        }
    }

    public GachaPageManager()
    {
    }

    public static GachaPageManager Create(GameObject eventTarget,
        FlickView flickView, Transform cacheRoot, Transform pageRoot, Transform markerRoot,
		List<GameObject> pagePrefab, GameObject markerPrefab)
    {
        GachaPageManager manager = new GachaPageManager();

        manager.AddPage(new PageScout(cacheRoot));
        manager.AddPage(new PageRare(cacheRoot));
        manager.AddPage(new PageEvent(cacheRoot));

        for (int i = 0; i < manager.m_pageList.Count; ++i)
        {
        	// With fewer prefabs than pages the last prefab is reused: with two prefabs the Event
        	// page also gets pagePrefab[1]. An empty list makes the index -1 and throws.
        	if (i < pagePrefab.Count) {
           		manager[i].SetPage(eventTarget, pagePrefab[i]);
			}
			else {
           		manager[i].SetPage(eventTarget, pagePrefab[pagePrefab.Count-1]);
			}
            manager[i].SetMarker(eventTarget, markerPrefab, i);
        }

        // These fields must be set before Reloading, which renews the FlickView and reparents
        // pages under these roots.
        manager.m_flickView = flickView;
        manager.m_pageRoot = pageRoot;
        manager.m_markerRoot = markerRoot;
        manager.m_defaultIndex = DEFAULT_INDEX;

        manager.Reloading();

        return manager;
    }
    /// <summary>
    /// フリックビュー初期及びインデックス値を設定する.
    /// </summary>
    public void ResetPage()
    {
        m_flickView.dispIndex = m_flickView.index =
            Mathf.Clamp(m_defaultIndex, 0, m_flickView.count - 1);
    }

    public void SetPageReload(Action function)
    {
        foreach (GachaPageBase page in m_pageList)
        {
            page.ReloadFunction = function;
        }
    }
    /// <summary>
    /// ボタンを全てのガチャを一括で切り替える.
    /// </summary>
    /// <param name="isEnable">true:有効、false:無効.</param>
    public void ButtonSetEnabledAll(bool isEnable)
    {
        foreach (GachaPageBase page in m_pageList)
        {
            page.EnableButton(isEnable);
        }
    }

    private void AddPage(GachaPageBase page)
    {
        m_pageList.Add(page);
    }

    public void Update()
    {
        // The index wraps within the active page count, so a negative flick index wraps around.
        int index = WrapIndex(m_activePageList.Count);
        for (int i = 0; i < m_activePageList.Count; ++i)
        {
            bool isSelect = (i == index);
            // Moves SelectScale 20% of the way to its target each frame: rising from 0 it goes
            // 0.2, 0.36, 0.488.
            m_activePageList[i].SelectScale = Mathf.Lerp(m_activePageList[i].SelectScale, (isSelect) ? 1.0f : 0.0f, 0.2f);
            m_activePageList[i].UpdateMarkerSpriteName(isSelect);

            // ページを移動
            float posX = Mathf.Repeat(i - m_flickView.dispIndex, m_flickView.count);
            if (posX > m_flickView.count - 0.99f)
            {
                posX -= m_flickView.count;
            }

            float posY = Mathf.Lerp(0f, 0f, m_activePageList[i].SelectScale);
            m_activePageList[i].SetPagePosition(new Vector3(posX * 640f, posY));

            // ページを拡大
            float scale = Mathf.Lerp(1.0f, 1.0f, m_activePageList[i].SelectScale);
            m_activePageList[i].SetPageScale(new Vector3(scale, scale, 1f));
        }

        // Every page runs OnUpdate, shown or not, so a hidden page can still call the reload
        // callback when its campaign starts.
        foreach (GachaPageBase page in m_pageList)
        {
            page.OnUpdate();
        }
    }

    public GachaPageBase GetCurrentPage()
    {
        // Indexes the active page list, so the result matches the page shown at that position.
        if (m_activePageList.Count == 0)
        {
            return m_pageList[WrapIndex(m_pageList.Count)];
        }
        return m_activePageList[WrapIndex(m_activePageList.Count)];
    }

    /// <summary>
    /// Turns the FlickView index into a position in [0, count), wrapping negatives: index -1 with
    /// count 3 gives 2. Returns -1 when count is 0.
    /// </summary>
    private int WrapIndex(int count)
    {
        if (count <= 0)
        {
            return -1;
        }
        int index = m_flickView.index % count;
        return (index < 0) ? index + count : index;
    }

    public void Reloading()
    {
        // News and bonus data are refreshed on every call, even when the layout below is kept.
        foreach (GachaPageBase page in m_pageList)
        {
            page.NewsReloading();
            page.BonusReloading();
        }

        // IsReload also sets each page's IsEnable, so the loop below sees current validity.
        if (IsReload() == false)
        {
            return;
        }

        m_activePageList.Clear();

        for (int i = 0; i < m_pageList.Count; ++i)
        {
            if (m_pageList[i].IsEnable)
            {
                m_activePageList.Add(m_pageList[i]);
                m_pageList[i].Enable(m_pageRoot, m_markerRoot);
            }
            else
            {
                m_pageList[i].Disable();
            }
        }

        m_flickView.Renew(m_activePageList.Count);

        ResetPage();

        int pageCount = m_activePageList.Count;
        // Markers are centred on the marker root: with three pages x starts at 64 * 2 * -0.5 = -64
        // and steps to 0 and 64; a single page sits at 0. Every marker keeps z = -1.
        Vector3 pos = new Vector3(OFFSET_MARKER * ((float)pageCount - 1f) * -0.5f, 0f, -1f);

        for (int i = 0; i < pageCount; ++i)
        {
            m_activePageList[i].SetMarkerPosition(pos);
            pos.x += OFFSET_MARKER;
        }
    }

    public void MarkerReset()
    {
        for (int i = 0; i < m_pageList.Count; ++i)
        {
            if (m_pageList[i].IsEnable)
            {
            }
        }
    }
    public void ClearCaches()
    {
        foreach (GachaPageBase page in m_pageList)
        {
            page.ClearCache();
        }
    }
    /// <summary>
    /// Toggles only the button component's enabled flag, unlike ButtonSetEnabledAll, which calls
    /// Enable or Disable on each page.
    /// </summary>
    public void ActiveButton(bool isActive)
	{
		foreach (GachaPageBase page in m_pageList) {
			page.GachaPageData.GachaButton.enabled = isActive;
		}
	}

    /// <summary>
    /// Builds one bit mask from the IDs of shown pages and one from pages whose CheckValid is now
    /// true, and asks for a reload only when they differ. On the first call no page is shown, so
    /// mask 0 differs from Scout|Rare = 3 and the layout is built; an Event campaign starting later
    /// turns 3 into 7.
    /// </summary>
    private bool IsReload()
    {
        int bitFlag = 0;
        for(int i=0;i<m_activePageList.Count;i++)
        {
            bitFlag |= m_activePageList[i].ID;
        }

        int enableBit = 0;
        for(int i=0;i<m_pageList.Count;i++)
        {
            m_pageList[i].IsEnable = m_pageList[i].CheckValid();

            if(m_pageList[i].IsEnable )
            {
                enableBit |= m_pageList[i].ID;
            }
        }

        if(bitFlag == enableBit)
        {
            return false;
        }
        return true;
    }
}
