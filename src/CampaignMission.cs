/// <summary>
/// Each campaign class copies one server response into an extras id and a start and end time, then
/// adds its own data: quest index arrays, gacha ids, free-gacha counts, a bonus id and amount, or a
/// turn interval. IsValid treats the period as half-open, and the Exist methods scan their arrays
/// linearly. The parameterless constructors leave the arrays null, so the Exist methods need an
/// instance built from a response. CampaignGachaFree can later be refreshed by Apply, and
/// CampaignTreasureHunter can compare itself against a newer response.
/// </summary>
public class CampaignBase
{
	/// <summary>
	/// キャンペーンId
	/// </summary>
	public CampaignExtrasId extrasId;

	/// <summary>
	/// 開始日時
	/// </summary>
	public int startDate;

	/// <summary>
	/// 終了日時
	/// </summary>
	public int endDate;

	/// <summary>
	/// 有効判定
	/// </summary>
	/// <param name="nowTime">判定したい時間</param>
	/// <returns>True:有効</returns>
	public bool IsValid(int nowTime)
	{
		// With start 1000 and end 2000, times 1000 to 1999 are valid, and a campaign whose start
		// is not before its end never is.
		return startDate < endDate && startDate <= nowTime && nowTime < endDate;
	}
}

public class CampaignMix : CampaignBase
{
	public CampaignMix()
	{
	}

	public CampaignMix(ResCampaignMix res)
	{
		// The cast does not check that the int is a defined CampaignExtrasId member.
		extrasId = (CampaignExtrasId)res.extras_id;
		startDate = res.open_date;
		endDate = res.end_date;
	}
}

public class CampaignMission : CampaignBase
{
	/// <summary>
	/// 開催ダンジョンExcelIndex(ノーマル)
	/// </summary>
	public int[] missionNormalIndices;

	/// <summary>
	/// 開催ダンジョンExcelIndex(スペシャル)
	/// </summary>
	public int[] missionSpecialIndices;

	/// <summary>
	/// 開催ダンジョンExcelIndex(Hard)
	/// </summary>
	public int[] missionHardIndices;

	public CampaignMission()
	{
	}

	public CampaignMission(ResCampaignMission res)
	{
		extrasId = (CampaignExtrasId)res.extras_id;
		var normalList = new System.Collections.Generic.List<int>();
		// Each response array is copied into a new array, so later changes to the response do not
		// reach this object.
		foreach(var excelIndex in res.normal_dungeon)
		{
			normalList.Add(excelIndex);
		}
		var specialList = new System.Collections.Generic.List<int>();
		foreach (var excelIndex in res.special_dungeon)
		{
			specialList.Add(excelIndex);
		}
		var hardList = new System.Collections.Generic.List<int>();
		foreach (var excelIndex in res.hard_dungeon)
		{
			hardList.Add(excelIndex);
		}
		missionNormalIndices = normalList.ToArray();
		missionSpecialIndices = specialList.ToArray();
		missionHardIndices = hardList.ToArray();
		startDate = res.open_date;
		endDate = res.end_date;
	}

	/// <summary>
	/// 通常クエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="index">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistNormalIndex(int index)
	{
		// The first match returns true, and an empty array always gives false.
		foreach (var id in missionNormalIndices)
		{
			if (id == index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// スペシャルクエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="index">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistSpecialIndex(int index)
	{
		foreach (var id in missionSpecialIndices)
		{
			if (id == index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ハードクエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="index">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistHardIndex(int index)
	{
		foreach (var id in missionHardIndices)
		{
			if (id == index)
			{
				return true;
			}
		}
		return false;
	}
}

public class CampaignGacha : CampaignBase
{
	/// <summary>
	/// ガチャのid
	/// </summary>
	public int[] gachasIds;

	public CampaignGacha()
	{
	}

	public CampaignGacha(ResCampaignGacha res)
	{
		extrasId = (CampaignExtrasId)res.extras_id;
		var list = new System.Collections.Generic.List<int>();
		// The ids are copied into a new array, as in CampaignMission.
		foreach (var excelIndex in res.gachas_id)
		{
			list.Add(excelIndex);
		}
		gachasIds = list.ToArray();
		startDate = res.open_date;
		endDate = res.end_date;
	}

	/// <summary>
	/// ガチャIDが含まれているか
	/// </summary>
	/// <param name="id">チェックしたいガチャID</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistGachaId(int id)
	{
		foreach (var value in gachasIds)
		{
			if (value == id)
			{
				return true;
			}
		}
		return false;
	}
}

public class CampaignGachaFree : CampaignBase
{
	/// <summary>
	/// キャンペーンid
	/// </summary>
	public int campaign_id;
	/// <summary>
	/// 無料ガチャ報酬表示
	/// </summary>
	public int mean;
	/// <summary>
	/// 無料ガチャ回数
	/// </summary>
	public int count;

	public CampaignGachaFree()
	{
	}

	public CampaignGachaFree(ResCampaignGachaFree res)
	{
		// This response type uses open and close rather than open_date and end_date for the
		// period.
		extrasId = (CampaignExtrasId)res.extrasId;
		campaign_id = res.campaign_id;
		startDate = res.open;
		endDate = res.close;
		count = res.count;
		mean = res.mean;
	}

	public void Apply(ResBonusGachaFree campaign)
	{
		// A response for a different campaign_id is ignored, and the dates and extras id are never
		// changed here.
		if (campaign.campaign_id != campaign_id)
		{
			return;
		}
		this.mean = campaign.mean;
		// The response field is counts, stored into count.
		this.count = campaign.counts;
	}
}

public class CampaignGachaOmake : CampaignBase
{
	public int bonusId;
	public int amount;

	public CampaignGachaOmake()
	{
	}

	public CampaignGachaOmake(ResCampaignGachaOmake res)
	{
		extrasId = (CampaignExtrasId)res.extrasId;
		startDate = res.open;
		endDate = res.close;
		bonusId = res.id;
		amount = res.amount;
	}
}

public class CampaignBisucuitShop : CampaignBase
{
	public CampaignBisucuitShop()
	{
	}

	public CampaignBisucuitShop(ResCampaignSale res)
	{
		extrasId = (CampaignExtrasId)res.extras_id;
		startDate = res.open_date;
		endDate = res.end_date;
	}
}

public class CampaignHunterMission : CampaignBase
{
	/// <summary>
	/// 討伐クエストExcelIndex
	/// </summary>
	public int[] missionSubdueIndices;
	/// <summary>
	/// 期間限定クエストExcelIndex
	/// </summary>
	public int[] missionLimitedIndices;
	/// <summary>
	/// 防衛クエストExcelIndex
	/// </summary>
	public int[] missionDefenseIndices;
	/// <summary>
	/// 護衛クエストExcelIndex
	/// </summary>
	public int[] missionBodyGuardIndices;

	public CampaignHunterMission()
	{
	}

	public CampaignHunterMission(ResCampaignHxM res)
	{
		extrasId = (CampaignExtrasId)res.extras_id;
		startDate = res.open_date;
		endDate = res.end_date;
		// Unlike CampaignMission, these arrays are kept by reference, so changes to the response
		// arrays show up here.
		missionSubdueIndices = res.subdue;
		missionLimitedIndices = res.limited;
		missionDefenseIndices = res.defense;
		missionBodyGuardIndices = res.bodyguard;
	}

	public bool ExistExtrasId(int id)
	{
		// Compares after casting, so any int, defined member or not, can match.
		return extrasId == (CampaignExtrasId)id;
	}

	/// <summary>
	/// 討伐クエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="id">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistSubdue(int id)
	{
		// All four Exist methods here scan linearly and return false on an empty array.
		foreach (var value in missionSubdueIndices)
		{
			if (value == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 期間限定クエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="id">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistLimited(int id)
	{
		foreach (var value in missionLimitedIndices)
		{
			if (value == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 防衛クエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="id">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistDefense(int id)
	{
		foreach (var value in missionDefenseIndices)
		{
			if (value == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 護衛クエストExcelIndexが含まれているか
	/// </summary>
	/// <param name="id">チェックしたいExcelIndex</param>
	/// <returns>True:対象データ含む</returns>
	public bool ExistBodyGuard(int id)
	{
		foreach (var value in missionBodyGuardIndices)
		{
			if (value == id)
			{
				return true;
			}
		}
		return false;
	}
}

public class CampaignTreasureHunter : CampaignBase
{
	
	/// <summary>
	/// ターン数
	/// </summary>
	private int m_interval;
	
	public CampaignTreasureHunter()
	{
	}

	public CampaignTreasureHunter(ResTreasureCampaignInfo res)
	{
		extrasId = (CampaignExtrasId)res.extras_id;
		m_interval = res.interval;
		startDate = res.open;
		endDate = res.close;
	}

	public bool ExistExtrasId(int extrasId)
	{
		return this.extrasId == (CampaignExtrasId)extrasId;
	}

	public bool IsValidCampaign(ResTreasureCampaignInfo res)
	{
		// True only when all four fields equal the response, so any differing field means this
		// copy no longer matches that response.
		return (int)extrasId == res.extras_id && m_interval == res.interval &&
			startDate == res.open && endDate == res.close;
	}

	public int Interval
	{
		get
		{
			return m_interval;
		}
	}
}
