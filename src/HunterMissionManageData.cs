/*
 * Keeps an in-memory record of special-mission progress: HunterMissionManageInfo holds a list of
 * HunterMissionManageData entries, keyed by category and id and found by linear search. Lookups
 * return the first matching entry and fall back to -1, 0 or false when there is none, while
 * updates visit every matching entry. Reward progress is a 32-bit mask: the array overloads turn
 * reward ids into bits, with each id masked to 0–31, and then hand off to the bit overloads.
 * ApplyResponse merges server results, updating an existing entry or adding a new one. Open and
 * close times are plain ints that IsValid compares directly.
 */
using System;
using System.Collections.Generic;

public class HunterMissionManageInfo
{
	/// <summary>
	/// Not deduplicated: Add always appends, so the same category and id can appear twice;
	/// ApplyResponse checks IsExistMission before it adds.
	/// </summary>
	List<HunterMissionManageData> savedata = new List<HunterMissionManageData>();
	
	///////////////////////////////////////////////////
	// カテゴリー情報があるかどうか
	///////////////////////////////////////////////////
	public bool IsExistCategory(int category)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if (!data.IsCheckCategory(category))
				continue;

			return true;
		}

		return false;
	}
	
	///////////////////////////////////////////////////
	// ミッション情報があるかどうか
	///////////////////////////////////////////////////
	public bool IsExistMission(int category, int id)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if( !data.IsCheckMission(category, id) ) 
				continue;

			return true;
		}

		return false;
	}
	
	///////////////////////////////////////////////////
	// 各情報の追加
	///////////////////////////////////////////////////
	// 配列でフラグ登録する
	public void Add(int category, int id, int nowRate, int[] arcIdList)
	{
		int arcBits = 0;
		foreach (int arcId in arcIdList)
		{
			// Bits are summed, e.g. ids {1, 4} give 2 + 16 = 18; an id of 33 is masked to 1, and a
			// repeated id adds its bit twice and carries into the next bit.
			arcBits += 1 << (arcId&0x1f);
		}

		Add (category, id, nowRate, arcBits);
	}

	// ビットでフラグ登録する
	public void Add(int category, int id, int nowRate, int arcBits)
	{
		HunterMissionManageData data = new HunterMissionManageData(category, id, nowRate, arcBits);
		savedata.Add(data);
	}

	// 開始時間、終了時間も追加する場合
	public void Add(int category, int id, int nowRate, int arcBits, int openDate, int closeDate)
	{
		// Like the four-argument Add, but this one also sets the open and close times; the shorter
		// overloads leave both at -1, which IsValid treats as not valid.
		HunterMissionManageData data = new HunterMissionManageData(category, id, nowRate, arcBits, openDate, closeDate);
		savedata.Add(data);
	}

	/// <summary>
	/// Changes the times of every matching entry; if no entry matches, nothing happens and no entry
	/// is added.
	/// </summary>
	public void SetTime(int category, int id, int openDate, int closeDate)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if( !data.IsCheckMission(category, id) ) 
				continue;

			data.SetDate(openDate, closeDate);
		}
	}
	
	///////////////////////////////////////////////////
	// 現在の達成率を更新する
	///////////////////////////////////////////////////
	public void UpdateRate(int category, int id, int nowRate)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if( !data.IsCheckMission(category, id) ) 
				continue;

			// UpdateNowRate only ever raises the rate, so a lower or negative value leaves the
			// stored rate unchanged.
			data.UpdateNowRate(nowRate);
		}
	}

	///////////////////////////////////////////////////
	// 現在の達成率を取得する
	///////////////////////////////////////////////////
	public int GetMissionNowRate(int category, int id)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if( !data.IsCheckMission(category, id) ) 
				continue;

			return data.GetNowRate();
		}
		
		// -1 marks a mission with no entry, which sets it apart from a real rate of 0.
		return -1;
	}

	///////////////////////////////////////////////////
	// 達成率報酬の獲得済みかを調べる
	///////////////////////////////////////////////////
	public bool IsCheckRewardClear(int category, int id, int rewardIndex)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if (!data.IsCheckMission(category, id))
				continue;
			
			// Only the first match is consulted; IsRewardClear shows how the index maps to a bit.
			return data.IsRewardClear(rewardIndex);
		}
		
		return false;
	}

	///////////////////////////////////////////////////
	// 達成率報酬を配列で獲得状況を更新する
	///////////////////////////////////////////////////
	public void UpdateClearReward(int category, int id, int[] arcIdList)
	{
		int arcBits = 0;
		foreach (int arcId in arcIdList)
		{
			// Same id-to-bit summing as the array overload of Add.
			arcBits += 1 << (arcId&0x1f);
		}
		
		UpdateClearReward(category, id, arcBits);
	}

	///////////////////////////////////////////////////
	// 達成率報酬をビットで獲得状況を更新する
	///////////////////////////////////////////////////
	public void UpdateClearReward(int category, int id, int arcBits)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if( !data.IsCheckMission(category, id) ) 
				continue;

			// SetRewardClear replaces the mask instead of OR-ing into it, and it ignores values of
			// zero or below.
			data.SetRewardClear(arcBits);
		}
	}

	///////////////////////////////////////////////////
	// 達成率報酬をビットで取得
	///////////////////////////////////////////////////
	public int GetClearRewardBits(int category, int id)
	{
		foreach (HunterMissionManageData data in savedata)
		{
			if( !data.IsCheckMission(category, id) ) 
				continue;

			return data.GetAchieveRewardClearBits();
		}
		
		// 0 is returned both when no entry exists and when no reward is claimed; callers cannot
		// tell the two apart.
		return 0;
	}


	//////////////////////////////////////////////////////////////////
	// API更新情報を書き込む
	//////////////////////////////////////////////////////////////////
	public void SetHxMClearData(int category, int dungeonId, int mapIndex, int[] rewardClearIds)
	{
		int rewardClearBits = 0;
		foreach(int arcId in rewardClearIds)
		{
			rewardClearBits  += 1 << (arcId&0x1f);
		}
		
		ApplyResponse(category, dungeonId, mapIndex, rewardClearBits);
	}

	///////////////////////////////////////////////////
	// 特殊ミッションAPIパックした中身を適応する
	///////////////////////////////////////////////////
	public void ApplyResponse(int category, int dungeonId, int mapIndex, int rewardClearIds)
	{
		// mapIndex is stored as the rate. For a known mission the rate can only rise (stored 3
		// with mapIndex 2 stays 3) and a positive mask is overwritten; an unknown mission is added
		// with the values as given and no open or close time.
		if (IsExistMission (category, dungeonId)) 
		{
			UpdateRate(category, dungeonId, mapIndex);
			UpdateClearReward(category, dungeonId, rewardClearIds); // 報酬獲得対象外は加味していないので、Clear前提ですし
		}
		else 
		{
			Add(category, dungeonId, mapIndex, rewardClearIds);
		}
	}

	///////////////////////////////////////////////////
	// 特殊ミッションの存続時間を取得する
	///////////////////////////////////////////////////
	public int GetMissionLimit(int category, int dungeonId)
	{
		foreach (HunterMissionManageData data in savedata) 
		{
			if( !data.IsCheckMission(category, dungeonId) ) 
				continue;
			
			// Returns the close time as stored, which is -1 if it was never set; -1 is also
			// returned when no entry matches.
			return data.GetMissionLimitTime();
		}
		
		return -1;
	}

	///////////////////////////////////////////////////
    // 特殊ミッションの有効性を確認する
	///////////////////////////////////////////////////
	public bool IsValidMission(int category, int dungeonId, int nowTime)
	{
		foreach( HunterMissionManageData data in savedata )
		{
			if( !data.IsCheckMission( category, dungeonId ) )
				continue;
			return data.IsValid(nowTime);
		}
		return false;
	}
}

public class HunterMissionManageData
{
	private int		dungeonType;
	private int		dungeonId;
	private int		dungeonNowRate;
	private	int		achieveRewardClearBits;
	/// <summary>
	/// Both dates stay -1 until SetDate runs; IsValid cannot pass with both at -1 because it
	/// requires open &lt; close.
	/// </summary>
	private int		dungeonOpenDate		= -1;
	private int		dungeonCloseDate	= -1;

	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	public HunterMissionManageData() {}
	public HunterMissionManageData(int category, int id, int nowRate, int arcBits)
	{SetData(category, id, nowRate, arcBits);}
	public HunterMissionManageData(int category, int id, int nowRate, int arcBits, int openDate, int endDate)
	{SetData(category, id, nowRate, arcBits); SetDate(openDate, endDate);}
	private void SetData(int category, int id, int nowRate, int arcBits)
	{
		dungeonType				= category;
		dungeonId				= id;
		dungeonNowRate			= nowRate;
		achieveRewardClearBits	= arcBits;
	}
	///////////////////////////////////////////////////
	// 特殊ミッションの開始時間、終了時間を追加
	///////////////////////////////////////////////////
	public void SetDate(int openDate, int endDate)
	{
		dungeonOpenDate		= openDate;
		dungeonCloseDate	= endDate;
	}

	///////////////////////////////////////////////////
	// カテゴリー情報を確認する
	///////////////////////////////////////////////////
	public bool IsCheckCategory(int category)
	{
		if( dungeonType != category )
			return false;
		
		return true;
	}
	
	///////////////////////////////////////////////////
	// ミッション情報を確認する
	///////////////////////////////////////////////////
	public bool IsCheckMission(int category, int id)
	{
		if( dungeonType != category )
			return false;

		if( dungeonId != id )
			return false;
		
		return true;
	}
	
	///////////////////////////////////////////////////
	// 現在の達成率を更新する
	///////////////////////////////////////////////////
	public void UpdateNowRate(int nowRate)
	{
		// Negative rates are rejected, and a rate is only stored if it is higher; e.g. with 5
		// stored, 3 keeps 5 and 7 stores 7.
		if (nowRate < 0)
		{
			return;
		}

		if (dungeonNowRate >= nowRate)
		{
			return;
		}
		dungeonNowRate = nowRate;
	}

	///////////////////////////////////////////////////
	// 現在の達成率を取得する
	///////////////////////////////////////////////////
	public int GetNowRate()
	{
		return dungeonNowRate;
	}

	///////////////////////////////////////////////////
	// 達成率報酬をビットで取得
	///////////////////////////////////////////////////
	public int GetAchieveRewardClearBits()
	{
		return achieveRewardClearBits;
	}

	///////////////////////////////////////////////////
	// 達成率報酬がクリア済みかどうか
	///////////////////////////////////////////////////
	public bool IsRewardClear(int index)
	{
		if (index < 0)
		{
			return false;
		}

		// C# masks the shift count to its low five bits, so index 32 tests the same bit as index
		// 0; e.g. with bits 18, index 4 gives flag 16, which is set, so the result is true.
		int flag = 1 << index;
		return ((achieveRewardClearBits &flag) == flag);
	}
	///////////////////////////////////////////////////
	// 達成率報酬をビットで更新
	///////////////////////////////////////////////////
	public void SetRewardClear(int bits)
	{
		// A mask with bit 31 set is negative, so it is ignored just like 0.
		if (bits <= 0)
		{
			return;
		}

		achieveRewardClearBits = bits;
	}

	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	public TimeSpan GetOpenLimitTime()
	{
		DateTime nowTime	= TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
		DateTime openTime	= TimeUtil.GetDateTimeUTC(dungeonOpenDate);
		// Open time minus now, both converted with TimeUtil.GetDateTimeUTC; the result is positive
		// before opening and negative after it.
		TimeSpan limitTime	= openTime - nowTime;

		return limitTime;
	}

	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	public int GetMissionLimitTime()
	{
		return dungeonCloseDate;
	}

	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	public bool IsValid(int nowTime)
	{
		// Half-open window, valid only when open is before close; e.g. open 100 and close 200 give
		// true for times 100 to 199 and false at 200.
		return dungeonOpenDate < dungeonCloseDate && (nowTime >= dungeonOpenDate && nowTime < dungeonCloseDate);
	}
}
