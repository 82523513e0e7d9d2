/*
 * Describes a ranking-band reward: a rankingStart..rankingEnd range, currency and gem counts, a
 * name and unit slots, where a negative unitId marks an empty slot. The units property turns
 * filled slots into ArenaRewardUnit objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaRankingReward
{
	public static int MaxUnits = 4;
	public static int InvalidUnitId = -1;
	public static readonly int InvalidUnitLv = -1;

	public int rankingStart = 1;
	public int rankingEnd = 1;
	public int jewel;
	public int ring;
	public int fp;
	public int gemNormal;
	public int gemRare;
	public int gemSpecial;
	public string name = string.Empty;
	[System.Serializable]
	public class Unit
	{
		public int unitId = InvalidUnitId;
		public int unitLv = InvalidUnitLv;
		public ArenaRankingReward.Unit Clone() { return MemberwiseClone() as ArenaRankingReward.Unit; }
	}
	public Unit[] unit = new Unit[MaxUnits];

	/// <summary>
	/// Fills every slot with an empty Unit (id and level -1), so units and Clone never meet a null
	/// slot on a fresh object.
	/// </summary>
	public ArenaRankingReward()
	{
		for(int loop = 0; loop < MaxUnits; ++loop)
		{
			unit[loop] = new Unit();
		}
	}
	
	/// <summary>
	/// Builds a new array on each read. Slots {12, -1, 7, -1} give two entries, uid 12 and uid 7,
	/// each with its slot's level, uexp 0 and uslv 1.
	/// </summary>
	public ArenaRewardUnit[] units
	{
		get
		{
			List<ArenaRewardUnit> list = new List<ArenaRewardUnit>();
			foreach(var item in unit)
			{
				if(item.unitId >= 0)
				{
					list.Add(new ArenaRewardUnit(item.unitId, item.unitLv));
				}
			}
			return list.ToArray();
		}
	}
	
	/// <summary>
	/// Copies each slot with Unit.Clone into a new array of the same length, so editing the clone's
	/// slots leaves this reward unchanged.
	/// </summary>
	public ArenaRankingReward Clone()
	{
		ArenaRankingReward	clone	= (ArenaRankingReward)MemberwiseClone();
		clone.unit = new Unit[unit.Length];
		for(int loop = 0; loop < unit.Length; ++loop)
		{
			clone.unit[loop] = unit[loop].Clone();
		}
		return	clone;
	}
}

[System.Serializable]
public class ArenaRankingRewardAsset : MonoBehaviour
{
	public List<ArenaRankingReward> arenaRankingRewards = new List<ArenaRankingReward>();

	public static string	GetAssetDir()	{ return "Assets/SourceResources/ArenaData/"; }
	public static string	GetAssetFile()	{ return "ArenaRankingReward_"; }
	public static string	GetTSVDir()		{ return "Assets/../Server/"; }
}
