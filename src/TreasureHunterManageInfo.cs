/*
 * Keeps the client's view of treasure dungeons and their campaigns, built from a server response.
 * SetInfo empties both lists, then merges the schedule array and the progress array into one
 * TreasureDungeonInfo per dungeon id, and then merges campaigns. Most queries compare stored times
 * with TimeUtil.GetNowTime(), so their answers change as time passes without new data. A dungeon
 * present in only one array keeps NON_DATE_ID in the fields the other array would fill.
 */
using System;
using System.Collections.Generic;

public class TreasureHunterManageInfo
{
	private List<TreasureDungeonInfo> m_infoList = new List<TreasureDungeonInfo>();
	private List<CampaignTreasureHunter> m_campaigns = new List<CampaignTreasureHunter>();

	public class TreasureDungeonInfo
	{
		/// <summary>
		/// Every field starts at this sentinel; with both dates still -1, IsValid is false because
		/// the open date is not below the end date.
		/// </summary>
		public static readonly int NON_DATE_ID = -1;
		
		private int m_dungeonId;
		
		private int m_openDate;
		private int m_endDate;
		
		private int m_openFloor;
		private int m_openNextDate;
		
		public TreasureDungeonInfo(int dungeonId)
		{
			m_dungeonId = dungeonId;
			
			m_openDate = NON_DATE_ID;
			m_endDate = NON_DATE_ID;
			
			m_openFloor = NON_DATE_ID;
			m_openNextDate = NON_DATE_ID;
		}
		
		public void SetDungeonInfo(int open_date, int end_date)
		{
			m_openDate = open_date;
			m_endDate = end_date;
		}
		
		public void SetDataInfo(int floor, int next)
		{
			m_openFloor = floor;
			m_openNextDate = next;
		}
		
		public bool IsExist(int dungeonId)
		{
			return m_dungeonId == dungeonId;
		}
		
		public bool IsValid(int nowTime)
		{
			// The open bound is exclusive and the end bound inclusive: with open 100 and end 200,
			// now 100 gives false, 150 and 200 give true, and 201 gives false.
			return (m_openDate < m_endDate && (m_openDate < nowTime) && !(m_endDate < nowTime));
		}
		
		public int OpenFloor { get { return m_openFloor; } }
		
		public int OpenTime { get { return m_openNextDate; } }
		
		public int DungeonId { get { return m_dungeonId; } }
		public int EndTime { get { return m_endDate; } }
	}
	
	public class OpenCampaignInfo
	{
		public CampaignExtrasId extrasId;
		public int interval;
		public int endDate;
		public OpenCampaignInfo() {}
		
		public OpenCampaignInfo(CampaignTreasureHunter campaign)
		{
			this.extrasId = campaign.extrasId;
			this.interval = campaign.Interval;
			this.endDate = campaign.endDate;
		}
	}
	
	public TreasureHunterManageInfo() {}
	
	public void SetInfo(ResTreasureHunterInfo res)
	{
		// Clearing first stops entries from an earlier response surviving. The two ApplyInfo calls
		// write separate fields, so swapping their order gives the same result.
		Init();
		ApplyInfo(res.info);
		ApplyInfo(res.data);
		
		// Init has already emptied m_campaigns, so the expiry pruning inside ApplyCampaign removes
		// nothing here; it only matters when ApplyCampaign is called on its own.
		ApplyCampaign(res.campaign);
	}

	private void Init()
	{
		if (m_infoList.Count > 0)
			m_infoList.Clear();
		if (m_campaigns.Count > 0)
			m_campaigns.Clear();
	}
	
	public void ApplyInfo(ResTreasureDungeonInfo[] res)
	{
    	foreach(ResTreasureDungeonInfo response in res)
    	{
			ResTreasureDungeonInfo data = response;
    		Predicate<TreasureDungeonInfo> predicate = (TreasureDungeonInfo d) => {
    			return d.IsExist(data.dungeon);
    		};
    		
    		// Find returns the first match or null. Creating an entry only on a miss keeps each
    		// dungeon id to a single entry in the list.
    		TreasureDungeonInfo existInfo = m_infoList.Find(predicate);
    		if (existInfo == null) 
    		{
    			existInfo = new TreasureDungeonInfo(data.dungeon);
    			m_infoList.Add(existInfo);
    		}
    		
    		// Only the date pair is written; floor and next time keep their earlier values or
    		// NON_DATE_ID.
    		existInfo.SetDungeonInfo(data.release, data.expire);
    	}
	}
	
	public void	ApplyInfo(ResTreasureData[] res)
	{
    	foreach(ResTreasureData response in res)
    	{
			ResTreasureData data = response;
    		Predicate<TreasureDungeonInfo> predicate = (TreasureDungeonInfo d) => {
    			return d.IsExist(data.dungeon);
    		};
    		
    		TreasureDungeonInfo existInfo = m_infoList.Find(predicate);
    		if (existInfo == null)
    		{
    			existInfo = new TreasureDungeonInfo(data.dungeon);
    			m_infoList.Add(existInfo);
    		}
    		
    		existInfo.SetDataInfo(data.achieve, data.next_time);
    	}
	}
	
	/// <summary>
	/// This checks only that the id is known. It does not check whether the dungeon is open now,
	/// unlike IsOpen.
	/// </summary>
	public bool IsValid(int dungeonId)
	{
		foreach (TreasureDungeonInfo info in m_infoList)
		{
			if (!info.IsExist(dungeonId))
				continue;
			
			return true;
		}
		return false;
	}
	
	public bool IsOpen()
	{
		foreach (TreasureDungeonInfo info in m_infoList)
		{
			if (!info.IsValid(TimeUtil.GetNowTime()))
				continue;
			
			return true;
		}
		return false;
	}
	
	public int[] GetOpenDungeonIds()
	{
		List<int> idList = new List<int>();
		
		foreach (TreasureDungeonInfo info in m_infoList)
		{
			if (!info.IsValid(TimeUtil.GetNowTime()))
				continue;

			// Duplicate ids are skipped here as well, although ApplyInfo already keeps ids unique.
			if (idList.Contains(info.DungeonId))
				continue;

			idList.Add(info.DungeonId);
		}
		
		return idList.ToArray();
	}
	
	public int GetFloor(int dungeonId)
	{
		foreach (TreasureDungeonInfo info in m_infoList)
		{
			if (!info.IsExist(dungeonId))
				continue;
			
			return info.OpenFloor;
		}
		
		// Unknown ids give -1, the same value as an entry whose floor was never set. GetNextDate
		// and GetEndDate return 0 for unknown ids instead.
		return -1;
	}
	
	public int GetNextDate(int dungeonId)
	{
		foreach (TreasureDungeonInfo info in m_infoList)
		{
			if (!info.IsExist(dungeonId))
				continue;
			
			return info.OpenTime;
		}
		
		return 0;
	}
	
	public int GetEndDate(int dungeonId)
	{
		foreach (TreasureDungeonInfo info in m_infoList)
		{
			if (!info.IsExist(dungeonId))
				continue;
			
			return info.EndTime;
		}
		
		return 0;
	}
	
	public void ApplyCampaign(ResTreasureCampaignInfo[] res)
	{
		InitCampaign();
		AddCampaign(res);
	}
	
	private void InitCampaign()
	{
		// Expired campaigns are gathered first and removed afterwards, because removing from a
		// List during its own foreach throws InvalidOperationException.
		List<CampaignTreasureHunter> removeItems = new List<CampaignTreasureHunter>();
		
		foreach (CampaignTreasureHunter campaign in m_campaigns)
		{
			if (campaign.IsValid(TimeUtil.GetNowTime()))
				continue;
			removeItems.Add(campaign);
		}

		foreach (CampaignTreasureHunter campaign in removeItems)
			m_campaigns.Remove(campaign);
	}
	
	private void AddCampaign(ResTreasureCampaignInfo[] res)
	{
		foreach (ResTreasureCampaignInfo resInfo in res)
		{
			ResTreasureCampaignInfo info = resInfo;
			Predicate<CampaignTreasureHunter> existCampaignList = (CampaignTreasureHunter camp) => {
				return camp.ExistExtrasId(info.extras_id);
			};
			
			List<CampaignTreasureHunter> campaignList = m_campaigns.FindAll(existCampaignList);
			
			// A new extras id is always added. For a known id, every stored campaign is asked
			// IsValidCampaign(info), not only those with that id. The response entry is added only
			// if none accepts it, so several entries can share one extras id.
			if (campaignList.Count <= 0)
			{
				CampaignTreasureHunter campaign = new CampaignTreasureHunter(info);
				m_campaigns.Add(campaign);
			} else {
				bool isValid = false;
				foreach (CampaignTreasureHunter campaign in m_campaigns)
				{
					if (!campaign.IsValidCampaign(info))
						continue;
					
					isValid = true;
					break;
				}
				
				if (isValid)
					continue;

				m_campaigns.Add(new CampaignTreasureHunter(info));
			}
		}
	}
	
	public CampaignExtrasId[] GetCampaignsId()
	{
		Predicate<CampaignTreasureHunter> validCampaigns = (CampaignTreasureHunter camp) => {
			return camp.IsValid(TimeUtil.GetNowTime());
		};

		List<CampaignTreasureHunter> campaignList = m_campaigns.FindAll(validCampaigns);

		List<CampaignExtrasId> extrasIdList = new List<CampaignExtrasId>();
		foreach (CampaignTreasureHunter camp in campaignList)
		{
			// Several campaigns may share an extras id, so each id is returned only once, in
			// first-seen order.
			if (extrasIdList.Contains(camp.extrasId))
				continue;
			
			extrasIdList.Add(camp.extrasId);
		}
		return extrasIdList.ToArray();
	}
	
	/// <summary>
	/// Every entry with the id is returned whatever its time window, so expired ones appear until
	/// ApplyCampaign prunes them.
	/// </summary>
	public List<OpenCampaignInfo> GetCampaignInfo(int campaignId)
	{
		Predicate<CampaignTreasureHunter> validCampaigns = (CampaignTreasureHunter camp) => {
			return camp.ExistExtrasId(campaignId);
		};
		
		List<CampaignTreasureHunter> campaignList = m_campaigns.FindAll(validCampaigns);
		
		List<OpenCampaignInfo> result = new List<OpenCampaignInfo>();
		foreach (CampaignTreasureHunter campaign in campaignList)
		{
			result.Add(new OpenCampaignInfo(campaign));
		}
		
		return result;
	}
	
	public bool IsValidCampaign()
	{
		// The current time is read once so every campaign is judged against the same instant.
		int nowTime = TimeUtil.GetNowTime();
		Predicate<CampaignTreasureHunter> validCampaigns = (CampaignTreasureHunter camp) => {
			return camp.IsValid(nowTime);
		};
		
		List<CampaignTreasureHunter> campaignList = m_campaigns.FindAll(validCampaigns);
		
		return campaignList.Count > 0;
	}
}
