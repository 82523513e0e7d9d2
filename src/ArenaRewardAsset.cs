/*
 * Defines a floor-tagged reward (currency, gems, name, title, four unit slots), the
 * ArenaRewardUnit form built from filled slots, and an asset holding the reward list with static
 * path parts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaRewardUnit
{
	public int uid;
	public int ulv;
	public int uexp;
	public int uslv;

	public ArenaRewardUnit()
	{}

	/// <summary>
	/// Starts a unit at level 1 with uexp 0 and uslv 1.
	/// </summary>
	public ArenaRewardUnit(int unitId)
	{
		uid		= unitId;
		ulv		= 1;
		uexp	= 0;
		uslv	= 1;
	}

	public ArenaRewardUnit(int unitId,int lv)
	{
		uid		= unitId;
		ulv		= lv;
		uexp	= 0;
		uslv	= 1;
	}
}

[System.Serializable]
public class ArenaReward
{
	public int floor;
	public int jewel;
	public int ring;
	public int fp;
	public int gemNormal;
	public int gemRare;
	public int gemSpecial;
	public string	name	= string.Empty;
	public string	title	= string.Empty;
	
	public int unitId0 = -1;
	public int unitId1 = -1;
	public int unitId2 = -1;
	public int unitId3 = -1;

	[System.Serializable]
	public class Unit
	{
		public int unitId = -1;
		public int unitLv = -1;
		public ArenaReward.Unit Clone() { return MemberwiseClone() as ArenaReward.Unit; }
	}
	public Unit[] unit = new Unit[4];

	/// <summary>
	/// Fills all four slots with a Unit whose id and level are -1, which GetUnits treats as empty.
	/// </summary>
	public ArenaReward()
	{
		for(int loop = 0; loop < 4; ++loop)
		{
			unit[loop] = new Unit();
		}
	}
	
	/// <summary>
	/// Skips slots with a negative unitId. Slots {5, -1, -1, 9} with levels {3, -1, -1, 1} give uid
	/// 5 at level 3 and uid 9 at level 1.
	/// </summary>
	public ArenaRewardUnit[] GetUnits()
	{
		var list = new List<ArenaRewardUnit>();
		foreach(var item in unit)
		{
			if(item.unitId >= 0)
			{
				list.Add(new ArenaRewardUnit(item.unitId, item.unitLv));
			}
		}
		return list.ToArray();
	}
	
	/// <summary>
	/// Rebuilds the slot array from per-slot clones, so the copy's units change without touching
	/// this reward.
	/// </summary>
	public ArenaReward Clone()
	{
		ArenaReward	clone	= (ArenaReward)MemberwiseClone();
		clone.unit = new Unit[unit.Length];
		for(int loop = 0; loop < unit.Length; ++loop)
		{
			clone.unit[loop] = unit[loop].Clone();
		}
		return	clone;
	}
}

[System.Serializable]
public class ArenaRewardAsset : MonoBehaviour
{
	public List<ArenaReward> arenaRewards = new List<ArenaReward>();

	public static string	GetAssetDir()	{ return "Assets/SourceResources/ArenaData/"; }
	public static string	GetAssetFile()	{ return "ArenaReward_"; }
	public static string	GetTSVDir()		{ return "Assets/../Server/"; }
}
