/*
 * Tracks jewel purchase bonus campaigns from two server responses. JewelBonusInfo keeps one
 * JewelCampaignData per campaign id: a first-purchase id and a regular id, which differ between
 * Android and other platforms. Set with campaign shop data records each campaign's open and close
 * times. Set with purchase bonus info rebuilds each campaign's bonus sets; either Set call creates
 * missing campaign entries, so they can run in either order. Queries walk campaign, bonus list and
 * bonus set in turn, matching bonus type and jewel index and checking the time window.
 */
using UnityEngine;
using System.Collections.Generic;

public class JewelBonusItemData
{
	public int				bonusId;
	public int				bonusCount;

	public JewelBonusItemData()
	{
	}

	public JewelBonusItemData( ResPurchaseBonusItem bonus )
	{
		bonusId = bonus.bonusId;
		bonusCount = bonus.amount;
	}
}

public class JewelBonusUnitData
{
	public int				unitId;
	public int				unitLv;			// Lv
	public int				unitSLv;		// スキルLv
	public int				unitALv;		// アビリティLv
	public int				amount;

	public JewelBonusUnitData()
	{
		
	}

	public JewelBonusUnitData( ResPurchaseBonusUnit bonus )
	{
		unitId = bonus.bonusId;
		unitLv = bonus.ulv;
		unitSLv = bonus.uslv;
		unitALv = bonus.ualv;
		amount = bonus.amount;
	}
}

public class JewelBonusSetData
{
	public int								jewelIndex;
	public int								purchaseCount;
	public List<JewelBonusItemData>			itemList;
	public List<JewelBonusUnitData>			unitList;

	public JewelBonusSetData()
	{
		itemList = new List<JewelBonusItemData>();
		unitList = new List<JewelBonusUnitData>();
	}

	/// <summary>
	/// Converts each item and unit entry of the response into local data, keeping response order.
	/// </summary>
	public JewelBonusSetData( ResPurchaseBonus bonus )
	{
	    jewelIndex = bonus.index;
		purchaseCount = bonus.count;
		itemList = new List<JewelBonusItemData>();
		unitList = new List<JewelBonusUnitData>();
		
		foreach( ResPurchaseBonusItem temp in bonus.list )
		{
			itemList.Add(new JewelBonusItemData(temp));
		}
		foreach( ResPurchaseBonusUnit temp in bonus.ulist )
		{
			unitList.Add(new JewelBonusUnitData(temp));
		}
	}

	public bool isValidIndex( int index ) { return ( jewelIndex == index ) ? true : false; }
}

public class JewelBonusData
{
	public JewelBonusType				 bonusType;
	public List<JewelBonusSetData>		 bonuses;

	public JewelBonusData()
	{
		bonuses = new List<JewelBonusSetData>();
	}

	/// <summary>
	/// First reads info.bonus; any other type reads info.rbonus.
	/// </summary>
	public JewelBonusData( ResPurchaseBonusInfo info, JewelBonusType type )
	{
		bonusType = type;
		bonuses = new List<JewelBonusSetData>();
		bonuses.Clear();
		
		ResPurchaseBonus[] target;
		if( type == JewelBonusType.First )
			target = info.bonus;
		else
			target = info.rbonus;

		foreach( ResPurchaseBonus temp in target )
		{
			bonuses.Add( new JewelBonusSetData( temp ) );
		}
	}

	/// <summary>
	/// Returns the first set whose jewelIndex matches, or null when none does.
	/// </summary>
	public JewelBonusSetData GetBonusData( int index )
	{
	    foreach( JewelBonusSetData data in bonuses )
	    {
			if (!data.isValidIndex(index)) continue;
			return data;
	    }

		return null;
	}

	public bool IsValid(JewelBonusType type)
	{
		return (bonusType == type) ? true : false;
	}

	public bool IsValidIndex( int index )
	{
		foreach( JewelBonusSetData data in bonuses )
		{
			if (!data.isValidIndex(index)) continue;
			return true;
		}

		return false;
	}

	/// <summary>
	/// For First, a matching set counts only when its purchaseCount is 0, and the first matching
	/// set decides; for other types any matching set counts. No match gives false.
	/// </summary>
	public bool isValidBonus( int index )
	{
		if( bonusType == JewelBonusType.First )
		{
			foreach( JewelBonusSetData data in bonuses )
			{
				if (!data.isValidIndex(index)) continue;
				return ( data.purchaseCount == 0 ) ? true : false;
			}
		}
		else
		{
			foreach( JewelBonusSetData data in bonuses )
			{
				if (!data.isValidIndex(index)) continue;
				return true;
			}
		}

	    return false;
	}
}

public class JewelCampaignData
{
	public int					 extrasId;
	public int					 open_time;
	public int					 close_time;

	public List<JewelBonusData>	 	jewelBonusList;

	public JewelCampaignData()
	{
		jewelBonusList = new List<JewelBonusData>();
	}

	public JewelCampaignData( int extrasId )
	{
		this.extrasId = extrasId;
		jewelBonusList = new List<JewelBonusData>();
	}

	/// <summary>
	/// Marks every time as unset; IsValid treats values of 0 or less as having no window.
	/// </summary>
	public void Init()
	{
		extrasId = -1;
		open_time = -1;
		close_time = -1;
		jewelBonusList = new List<JewelBonusData>();
	}

	/// <summary>
	/// Widens the window across calls by keeping the earliest open date and the latest end date; an
	/// unset time takes the response value as is. With open 100 and close 200, a response of 50 to
	/// 300 gives 50 to 300, while 150 to 180 changes nothing.
	/// </summary>
	public void SetCampaignData( ResCampaignShop res )
	{
		extrasId = res.extras_id;
		if(( open_time <= 0 ) || ( open_time > res.open_date ))
			open_time = res.open_date;
		
		if(( close_time <= 0 ) || ( close_time < res.end_date ))
			close_time = res.end_date;
	}

	/// <summary>
	/// extrasId equals at most one of the two campaign ids, so at most one bonus list is added, and
	/// none when the matching response array is empty.
	/// </summary>
	public void SetBonusData( ResPurchaseBonusInfo info )
	{
		jewelBonusList.Clear();

		// 初回購入
		if(( extrasId == JewelBonusInfo.GetJewelFirstBonusCampaignId )
		   && ( info.bonus.Length > 0 ))
		{
			JewelBonusData bonusData = new JewelBonusData( info, JewelBonusType.First );
			jewelBonusList.Add( bonusData );
		}
		// 通常
		if(( extrasId == JewelBonusInfo.GetJewelRegularBonusCampaignId )
		   && ( info.rbonus.Length > 0 ))
		{
			JewelBonusData bonusData = new JewelBonusData( info, JewelBonusType.Regular );
			jewelBonusList.Add( bonusData );
		}
	}

	/// <summary>
	/// The loop does not stop at a hit, so the last matching list wins; null when none matches.
	/// </summary>
	public JewelBonusSetData GetBonusData(JewelBonusType type, int index)
	{
		JewelBonusSetData data = null;
	    foreach( JewelBonusData temp in jewelBonusList )
	    {
			if (!temp.IsValid(type)) continue;

			if (!temp.IsValidIndex(index)) continue;
			data = temp.GetBonusData( index );
	    }

		return data;
	}

	public bool IsValidJewelIndex( int index )
	{
		foreach( JewelBonusData temp in jewelBonusList )
		{
			if (!temp.IsValidIndex(index)) continue;
			return true;
		}

	    return false;
	}

	/// <summary>
	/// Needs both times set and open before close, and both ends are inclusive: with open 100 and
	/// close 200, nowTime 100 and 200 pass and 201 fails.
	/// </summary>
	public bool IsValid( int nowTime )
	{
		if(( open_time <= 0 ) || ( close_time <= 0 ))
			return false;

		if(( open_time < close_time ) && ( open_time <= nowTime ) && ( nowTime <= close_time ))
		{
			return true;
		}
	    return false;
	}

	/// <summary>
	/// The last list holding gemIndex decides the bonus check, and a passing check counts only
	/// inside the open window.
	/// </summary>
	public bool IsValid( int gemIndex, int nowTime )
	{
		if(( open_time <= 0 ) || ( close_time <= 0 ))
			return false;

		bool isOpen = (( open_time < close_time ) && ( open_time <= nowTime ) && ( nowTime <= close_time ))
					  	? true : false;
	    bool isValid = false;
		foreach( JewelBonusData temp in jewelBonusList )
		{
			if (!temp.IsValidIndex(gemIndex)) continue;
			isValid = temp.isValidBonus( gemIndex );
		}

		return ( !isOpen ) ? false : isValid;
	}

	/// <summary>
	/// Same as the two-argument check, but only lists of the given type are considered.
	/// </summary>
	public bool IsValid(int gemIndex, int nowTime, JewelBonusType type)
	{
		if (( open_time <= 0 ) || ( close_time <= 0 ))
			return false;

		var isOpen = (( open_time < close_time ) && ( open_time <= nowTime ) && ( nowTime <= close_time ))
					  	? true : false;
		bool isValid = false;
		foreach (var temp in jewelBonusList)
		{
			if (!temp.IsValid(type)) continue;
			if (!temp.IsValidIndex(gemIndex)) continue;
			isValid = temp.isValidBonus(gemIndex);
		}
		return isOpen && isValid;
	}
}

public class JewelBonusInfo
{
	/// <summary>
	/// Android and other platforms use different ids; SetBonusData and both Set methods compare
	/// extrasId against these.
	/// </summary>
	static public int GetJewelFirstBonusCampaignId
	{
		get
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return 1501;
			}
			else
			{
				return 1601;
			}
		}
	}
	
	static public int GetJewelRegularBonusCampaignId
	{
		get
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return 1502;
			}
			else
			{
				return 1602;
			}
		}
	}

	private List<JewelCampaignData>	 bonusData = new List<JewelCampaignData>();

	/// <summary>
	/// Replaces the list, dropping all campaign data held so far.
	/// </summary>
	public void Init()
	{
		bonusData = new List<JewelCampaignData>();
	}

	public void Start()
	{
		Init();
	}

	/// <summary>
	/// Finds or creates the entries for both ids, then rebuilds each one's bonus lists from the
	/// same response; each entry takes only the array that matches its own id.
	/// </summary>
	public void Set( ResPurchaseBonusInfo res )
	{
		var first = bonusData.Find( (JewelCampaignData data) =>
			{
				return ( data.extrasId == GetJewelFirstBonusCampaignId ) ? true : false;
			});
		var regular = bonusData.Find( (JewelCampaignData data) =>
			{
				return ( data.extrasId == GetJewelRegularBonusCampaignId ) ? true : false;
			});

		if( first == null )
		{
			first = new JewelCampaignData( GetJewelFirstBonusCampaignId );
			bonusData.Add( first );
		}
		if( regular == null )
		{
			regular = new JewelCampaignData( GetJewelRegularBonusCampaignId );
			bonusData.Add( regular );
		}

		first.SetBonusData( res );
		regular.SetBonusData( res );
	}

	/// <summary>
	/// Entries with other ids are skipped; a newly created entry gets its id and times from
	/// SetCampaignData.
	/// </summary>
	public void Set( ResCampaignShop[] res )
	{
		foreach( var campaign in res )
		{
			if(( campaign.extras_id != GetJewelFirstBonusCampaignId )
			   	&& ( campaign.extras_id != GetJewelRegularBonusCampaignId ))
			   	continue;

			var data = campaign;
			JewelCampaignData campaignData = bonusData.Find( (JewelCampaignData bdata) =>
			{
				return ( bdata.extrasId == data.extras_id ) ? true : false;
			});

			if( campaignData == null )
			{
				campaignData = new JewelCampaignData();
				bonusData.Add( campaignData );
			}

			campaignData.SetCampaignData( campaign );
		}
	}

	/// <summary>
	/// Takes the first campaign with a match; when none has one, it returns an empty set with index
	/// 0, count 0 and empty lists instead of null.
	/// </summary>
	public JewelBonusSetData GetItemData( JewelBonusType type, int index )
	{
		JewelBonusSetData data = null;

		foreach( JewelCampaignData campaign in bonusData )
		{
			data = campaign.GetBonusData( type, index );
			if( data == null ) continue;

			break;
		}

		if( data == null ) data = new JewelBonusSetData();
		return data;
	}

	public bool isValid( int nowTime )
	{
		foreach( JewelCampaignData temp in bonusData )
		{
			if (!temp.IsValid(nowTime)) continue;
			return true;
		}

		return false;
	}

	/// <summary>
	/// A campaign passes only if it holds the index, has a valid bonus for it and is inside its
	/// time window.
	/// </summary>
	public bool isValid( int jewelIndex, int nowTime )
	{
		foreach( JewelCampaignData temp in bonusData )
		{
			if( !temp.IsValidJewelIndex( jewelIndex )) continue;
			if( !temp.IsValid( jewelIndex, nowTime )) continue;
			if( !temp.IsValid( nowTime )) continue;
			return true;
		}
		return false;
	}

	public bool isOpenJewelBonus( JewelBonusType type, int index )
	{
		foreach( JewelCampaignData temp in bonusData )
		{
			if( !temp.IsValidJewelIndex( index )) continue;
			if (!temp.IsValid(index, TimeUtil.GetNowTime(), type)) continue;
			return true;
		}

		return false;
	}
}
