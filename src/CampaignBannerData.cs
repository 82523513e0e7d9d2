/*
 * Keeps the home-screen campaign banners built from a server response and loads their textures one
 * entry at a time. SetCampaign rebuilds the list only on the first call or once the daily rollover
 * time has passed since the stored update time, dropping banners whose page is not a
 * BannerTransitMode name. Loading shares the cursor m_LoadId: GetUrl and SetBannerTexture act on
 * the entry at that index, and CheckLoadComplete moves it past loaded entries or removes entries
 * that have failed twice.
 */
using System.Collections.Generic;

using UnityEngine;

public class CampaignBannerData
{
	public class Contents
	{
		/// <summary>
		/// Only the banner-based constructor can create instances outside this class.
		/// </summary>
		private Contents()
		{
		}
		public Contents(ResHomeBanner banner, BannerTransitMode eventId)
		{
			Url = banner.url;
			Info = banner.info;
			OpenUtc = banner.open;
			CloseUtc = banner.close;
			EventId = eventId;
			Text = banner.text;
			Summary = banner.summary;
			StoreUrl = banner.store;
		}

		public string Url { get; set; }
		public string Info { get; set; }
		public int OpenUtc { get; set; }
		public int CloseUtc { get; set; }
		public BannerTransitMode EventId { get; set; }
		public string Text { get; set; }
		public Texture2D BannerTexture { get; set; }
		public string Summary { get; set; }
		public string StoreUrl { get; set; }
		private int Retry { get; set; }

		public bool IsValid(int utc)
		{
			// The window is half-open: with open 100 and close 200, utc 100 is valid and utc 200
			// is not, and any window with open >= close is never valid.
			return OpenUtc < CloseUtc && OpenUtc <= utc && utc < CloseUtc;
		}

		public bool IsValidLoad()
		{
			// Retry grows by one on each failed CheckLoadComplete, so an entry stays loadable for
			// two checks without a texture.
			return Retry < 2;
		}

		public bool CheckLoadComplete()
		{
			if(BannerTexture != null)
			{
				return true;
			}
			Retry++;
			return false;
		}

		public void Unload()
		{
			if(BannerTexture == null)
			{
				return;
			}
			Object.Destroy(BannerTexture);
			// Clearing the reference lets a repeated Unload return early.
			BannerTexture = null;
		}
	}

	private ResHomeBanner m_BannerInfo;
	private List<Contents> m_CampaignList = new List<Contents>();
	/// <summary>
	/// Index of the entry now loading, so GetUrl and SetBannerTexture need it to be below the list
	/// count, which holds while CheckLoadComplete returns false.
	/// </summary>
	private int m_LoadId;
	/// <summary>
	/// The value -1 means nothing is loaded yet and makes CheckUpdate return true.
	/// </summary>
	private int m_Utc = -1;

	public void SetBannerTexture(Texture2D texture)
	{
		m_CampaignList[m_LoadId].BannerTexture = texture;
	}

	public string GetUrl()
	{
		return m_CampaignList[m_LoadId].Url;
	}

	public bool CheckLoadComplete()
	{
		// A removed entry does not advance the index, because the next entry shifts into its slot
		// and is checked on the same pass.
		while (m_LoadId < m_CampaignList.Count)
		{
			if (!m_CampaignList[m_LoadId].IsValidLoad())
			{
				m_CampaignList.RemoveAt(m_LoadId);
				continue;
			}
			if (!m_CampaignList[m_LoadId].CheckLoadComplete())
			{
				return false;
			}
			m_LoadId++;
		}
		return true;
	}

	public void SetCampaign(ResCampaignHomeBanner res, int rolloverHour, int rolloverMinute)
	{
		if(CheckUpdate(res.update, rolloverHour, rolloverMinute))
		{
			// Old textures are destroyed before the list is cleared and refilled.
			Unload();
			SetCampaign(res);
		}
	}

	private void SetCampaign(ResCampaignHomeBanner res)
	{
		m_LoadId = 0;
		// The update time is stored even when banners is null, so the next rollover check compares
		// against this response.
		m_Utc = res.update;
		if (res.banners == null)
		{
			return;
		}
		// The names list filters pages first, since Enum.Parse throws on a string that is not a
		// member name.
		var typeList = new List<string>(System.Enum.GetNames(typeof(BannerTransitMode)));
		foreach (var banner in res.banners)
		{
			if (!typeList.Contains(banner.page))
			{
				continue;
			}
			var eventId = (BannerTransitMode)System.Enum.Parse(typeof(BannerTransitMode), banner.page);
			m_CampaignList.Add(new Contents(banner, eventId));
		}
	}

	private void Unload()
	{
		foreach (var contents in m_CampaignList)
		{
			contents.Unload();
		}
		m_CampaignList.Clear();
		// Asks Unity to free assets that nothing references any longer.
		Resources.UnloadUnusedAssets();
	}

	private bool CheckUpdate(int utc, int rolloverHour, int rolloverMinute)
	{
		if(m_Utc < 0)
		{
			return true;
		}
		var prevDate = GetUpdateDate(m_Utc, rolloverHour, rolloverMinute);
		var nowDate = GetUpdateDate(utc, rolloverHour, rolloverMinute);

		return IsRollOver(nowDate, prevDate);
	}

	/// <summary>
	/// Returns the latest rollover point strictly before utc: with rollover 05:00, 10:00 on day 3
	/// gives day 3 05:00, while 04:00 or exactly 05:00 on day 3 gives day 2 05:00.
	/// </summary>
	private System.DateTime GetUpdateDate(int utc, int rolloverHour, int rolloverMinute)
	{
		var nowDate = TimeUtil.GetDateTimeUTC(utc);
		var updateDate =
			new System.DateTime
			(nowDate.Year,
				nowDate.Month,
				nowDate.Day,
				rolloverHour,
				rolloverMinute,
				0);
		if(nowDate > updateDate)
		{
			return updateDate;
		}
		else
		{
			return updateDate.AddDays(-1);
		}
	}

	private bool IsRollOver(System.DateTime now, System.DateTime prev)
	{
		// The check is one day or more, so the gap between the two rollover points must be at
		// least 24 hours. For example, prev = day 1 at 05:00 and now = day 2 at 05:00 gives
		// exactly 24h, which returns true.
		return (now - prev).TotalSeconds >= System.TimeSpan.FromDays(1).TotalSeconds;
	}

	public List<Contents> GetCampaignBanner()
	{
		// The live list is returned, so a later SetCampaign that clears it also empties any held
		// reference.
		return m_CampaignList;
	}
}
