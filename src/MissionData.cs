/*
 * Defines special-mission dungeon data: HunterMissionData extends DungeonDataBase with reward
 * lists, limit data and display settings, HunterMissionList groups missions under a type number,
 * and HunterMissionInfo holds those groups. Lookups go by type first, then by dungeon id within
 * that group, and give null when either is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class HunterMissionData : DungeonDataBase
{
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	[HideInInspector]public int							eventType;
	[HideInInspector]public int							difficultRank;
	[HideInInspector]public DungeonLimitedList			limitedData			= new DungeonLimitedList();
	[HideInInspector]public HunterMissionRewardMapList		mapReward		= new HunterMissionRewardMapList();
	[HideInInspector]public HunterMissionRewardAchieveList	achieveReward	= new HunterMissionRewardAchieveList();
	[HideInInspector]public int							cardId				= -1;
	[HideInInspector]public Vector2						cardPos				= new Vector2(500.0f, -550.0f);
	[HideInInspector]public string						bannerName				= string.Empty;


	public HunterMissionData()
	{
		stageList	= new List<int>();
	}

	public HunterMissionData Clone()
	{
		// Memberwise copy, then fresh copies of the stage list and the three nested lists, so
		// edits on the clone stay separate. A null nested list on the source is first replaced
		// with an empty one, so Clone also changes this instance.
		HunterMissionData mission	= (HunterMissionData)MemberwiseClone();
		mission.stageList	= new List<int>( stageList );

		if( limitedData == null ) limitedData = new DungeonLimitedList();
		mission.limitedData	= limitedData.Clone();

		if( mapReward == null ) mapReward = new HunterMissionRewardMapList();
		mission.mapReward	= mapReward.Clone();

		if( achieveReward == null ) achieveReward = new HunterMissionRewardAchieveList();
		mission.achieveReward	= achieveReward.Clone();

		// bannerName must not be null here, since Clone is called on it.
		mission.bannerName = (string)bannerName.Clone();

		return mission;
	}

}

[Serializable]
public class HunterMissionList
{
	public int						type;
	public List<HunterMissionData>	dungeonList	= new List<HunterMissionData>();
	public HunterMissionList() { }

	public HunterMissionData this[int index]
	{
		// Passes straight to dungeonList, so an index out of range throws.
		get { return dungeonList[index]; }
	}
}

public partial class HunterMissionInfo
{
	public Vector2							navigatorPos;
	public List<HunterMissionList>			dungeons		= new List<HunterMissionList>();
	public int								navigator		= 37;
	public List<string>						navigatorTexts	= new List<string>();

	public HunterMissionList Find(HunterMissionType type)
	{
		// Returns the first group whose type equals the enum's number, or null.
		return dungeons.Find((HunterMissionList dungeon)=>{return dungeon.type == (int)type;});
	}

	public StageInfo GetStageInfo(HunterMissionType type, int dungeonId)
	{
		// Resolves a stage id and loads it through GlobalObject.instance.LoadStageInfo.
		int stageId = GetStageId(type, dungeonId);
		return GlobalObject.instance.LoadStageInfo(stageId);
	}

	public HunterMissionData GetDungeonData( HunterMissionType type, int dungeonId )
	{
		HunterMissionList dungeonList = Find(type);
		if( dungeonList == null ) return null;
		HunterMissionData dungeon = dungeonList.dungeonList.Find((HunterMissionData _dungeon)=>{return _dungeon.id == dungeonId;});
		return dungeon;
	}
	public DungeonLimitedList GetDungeonLimited( HunterMissionType type, int dungeonId )
	{
		HunterMissionData	dungeon = GetDungeonData( type,dungeonId );
		// Never returns null: a missing mission and missing limit data both yield a new empty
		// list, and that list is not stored.
		if( dungeon == null ) return new DungeonLimitedList();
		if( dungeon.limitedData == null ) return new DungeonLimitedList();
		return dungeon.limitedData;
	}

	public static string		GetAssetDir()		{ return "Assets/SourceResources/HunterMissionData/";}
	public static string		GetAssetBinDir()	{ return "Assets/ImportAssets/HunterMissionDataBin/";}
	public static string		GetAssetPath()		{ return GetAssetDir() + "Dungeons.asset";}
	public static string		GetBinName()		{ return "HunterMissionDataBin/Dungeons";}
}
