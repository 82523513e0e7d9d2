/*
 * Fills the top part of the dungeon info page: the title, an end-time and floor-count label, up to
 * three pooled pickup item icons, and pickup unit textures. `SetInfo` queues the unit ids.
 * `OnUpdate`, called repeatedly, waits while a load is in flight, runs any pending unload, starts
 * the next texture load, and calls `ApplyUnit` once every id is loaded. A version counter stops a
 * load that finishes after the list was replaced from moving the index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class TreasureDungeonInfoManager : TreasureFactoryBase<TreasurePickUpIcon>
{
	[SerializeField]
	private Transform m_pickUpItemIconRoot = null;

    /// <summary>
    /// タイトルLabel
    /// </summary>
    [SerializeField]
    UILabel m_titleLabel = null;

    /// <summary>
    /// 期間Label
    /// </summary>
    [SerializeField]
    UILabel m_dateLabel = null;

	[SerializeField]
	private TreasurePickUpUnitManager m_unitManager = null;

	[SerializeField]
	private GameObject m_treasureListButtonRoot = null;

	private int m_loadIndex = 0;

	private bool m_isLoad = false;

	/// <summary>
	/// `ReloadUnit` bumps this counter. A load's callback advances `m_loadIndex` only if the
	/// version it captured still matches.
	/// </summary>
	private int m_loadVersion = 0;

	/// <summary>
	/// Set when a loaded list is replaced or the tween goes out. The next idle `OnUpdate` unloads
	/// all character textures and unused assets, and does nothing else that call.
	/// </summary>
	private bool m_isClear = false;

	private List<int> m_loadIdList = new List<int>();

	private static readonly int CACHE_ICON_NUM = 3;

	private static readonly float ICON_DISTANCE = 120f;

	private GlobalObject _go = null;

	private List<int> m_pickUpList = new List<int>();

	public GlobalObject go
	{
		get 
		{
			if(_go == null)
			{
				_go = GlobalObject.instance;
			}

			return _go;
		}
	}

	public void Disable()
	{
        m_titleLabel.text = string.Empty;

		// With no open dungeon, the date label shows the closed notice instead of an end time.
		m_dateLabel.text = go.homeStringList.GetString(HomeTreasureHunterEnum.Label_TreasureHunterCloseInfo);

		Init();

		m_unitManager.Disable();

		m_treasureListButtonRoot.SetActive(false);
    }
	
	public void OnUpdate()
	{
		if(m_isLoad){ return; }

		if(m_isClear)
		{
			go.UnloadCharaTextureAll();

			Resources.UnloadUnusedAssets();

			m_isClear = false;

			return;
		}

		if(m_loadIdList.Count <= 0){ return; }

		// The index has passed the last id, so every texture is loaded. The list is cleared so
		// later calls return early, and the units are drawn.
		if(m_loadIdList.Count <= m_loadIndex)
		{
			m_loadIdList.Clear();

			ApplyUnit();

			return;
		}
		
		int id = m_loadIdList[m_loadIndex];

		int version = m_loadVersion;

		// This flag blocks further loads until the callback clears it, so textures load strictly
		// one at a time.
		m_isLoad = true;

		// The coroutine runs on the `HomeManager` singleton, not on this component.
		CYSAREX.Singleton<HomeManager>.Instance.StartCoroutine(
			go.AddCharaTextureCorouitne(id, () =>
		{
			if(version == m_loadVersion){ m_loadIndex++; }
			
			m_isLoad = false;
		}));
	}

	public void SetInfo(TreasureHunter.IDungeonData info, List<int> topicList, List<int> topicUnitList)
	{
        // The end time is the stored UTC time shifted by `GlobalObject.LOCALE_TIME` hours. It is
        // formatted with the ja-JP culture, so `ddd` gives the Japanese weekday abbreviation.
        TreasureHunter.DungeonData dungeonData = (TreasureHunter.DungeonData)info;

		// タイトル
		m_titleLabel.text = dungeonData.title;
        
		// 期限
        DateTime endTime = TimeUtil.GetDateTimeUTC(go.GetEndTimeTreasureHunter(go.dungeonIndex)).AddHours(GlobalObject.LOCALE_TIME);

		// フロア数
		m_dateLabel.text = string.Format(
			go.homeStringList.GetString(HomeTreasureHunterEnum.Label_PageTopDungeonInfoFormat), 
			endTime.ToString("yyyy/MM/dd(ddd) H:mm", new CultureInfo("ja-JP")), 
			go.GetNumTreasureHunterFloor(go.dungeonIndex));

		// ユニット差分
		ReloadUnit(topicUnitList);

		// Clearing units on tween-out is hooked only when there are units to load; otherwise any
		// previous callback is removed.
		if(m_loadIdList.Count > 0)
		{
			m_unitManager.SetUnit(topicUnitList);

			GetComponent<Tween>().callWhenTweenOut = ClearUnit;
		}
		else
		{
			GetComponent<Tween>().callWhenTweenOut = null;
		}

		// ピックアップアイテム
		if(!IsCreated)
		{
			Create(CACHE_ICON_NUM);
		}
		else
		{	
			Init();
		}

		m_pickUpList.Clear();
		
		// Duplicates are removed while keeping the order each id is first seen.
		foreach(int pickUp in topicList)
		{
			if(m_pickUpList.Contains(pickUp)){ continue; }

			m_pickUpList.Add(pickUp);
		}

		if(m_pickUpList.Count > 0)
		{
			SetIcon(m_pickUpList);
		}

		m_treasureListButtonRoot.SetActive(true);
	}
    
	private void ReloadUnit(List<int> pickUpUnitList)
	{
		if(m_loadIdList.Count > 0)
		{
			// A non-empty previous list means textures may be resident, so an unload is scheduled.
			m_isClear = true;
		}

		m_loadIdList.Clear();

		foreach(int id in pickUpUnitList)
		{
			// Ids of zero or less and repeated ids are skipped, so each positive unit id is loaded
			// once.
			if(id <= 0){ continue; }

			if(m_loadIdList.Contains(id)){ continue; }

			m_loadIdList.Add(id);
		}

		m_loadIndex = 0;

		m_loadVersion++;
	}

	private void SetIcon(List<int> pickUpList)
	{
		// The row is centred using the visible count, capped at 3. With 3 icons the offset is 240,
		// giving x values -120, 0 and 120. With 2 icons it is 120, giving -60 and 60. With 1 icon
		// x is 0.
		float offset = (Mathf.Clamp(pickUpList.Count, 0, CACHE_ICON_NUM) - 1) * ICON_DISTANCE;

		for(int i = 0; i < pickUpList.Count; i++)
		{
			// Once `m_cacheObjList` is empty, the remaining ids get no icon.
			if(m_cacheObjList.Count <= 0){ continue; }

			TreasurePickUpIcon icon = m_cacheObjList[0];

			m_cacheObjList.RemoveAt(0);

			// Icons taken from `m_cacheObjList` are reparented under the item root and tracked in
			// `m_objectList`.
			icon.transform.parent = m_pickUpItemIconRoot;

			icon.transform.localPosition = new Vector3(-(offset / 2f) + ICON_DISTANCE * i, 0, 0f);
			
			icon.SetIcon(pickUpList[i]);

			m_objectList.Add(icon);
		}
	}

	public void ApplyUnit()
	{
		m_unitManager.DrawUnit();
	}

	public void ClearUnit()
	{
		m_isClear = true;

		m_unitManager.ClearUnit();
	}
}
