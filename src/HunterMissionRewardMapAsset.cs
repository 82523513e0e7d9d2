/*
 * ScriptableObject holding a map reward list, with helpers that derive global reward ids and build
 * editor asset paths. Clone gives the copy its own clone of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HunterMissionRewardMapAsset : ScriptableObject
{
	///////////////////////////////////////////////////
	public HunterMissionRewardMapList		reward			= new HunterMissionRewardMapList();
	public HunterMissionRewardMapAsset Clone()
	{
		HunterMissionRewardMapAsset	asset		= (HunterMissionRewardMapAsset)MemberwiseClone();
		asset.reward		= reward.Clone();
		return asset;
	}

	public int[] GetMapRewardIDList(List<int> stageList, int type)
	{
		List<int> mapIdList = new List<int>(reward.GetIDList());
		for (int i = 0; i < mapIdList.Count; i++)
		{
			// Offset is type × 1000 plus the first stage × 10000; e.g. local id 1, type 0 and
			// stage 4 give 40001. stageList needs at least one entry whenever the list has ids.
			mapIdList[i] += (type * 1000) + (stageList[0] * 10000);
		}
		
		return mapIdList.ToArray();
	}

	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	public static string GetAssetDir()		{ return "Assets/SourceResources/HunterMissionData/";}
	public static string GetAssetBinDir()	{ return "Assets/ImportAssets/HunterMissionDataBin/";}

	public static string GetPrefix()							{ return "MapReward_";}
	public static string GetToLower()							{ return ".asset";}
	/// <summary>
	/// e.g. rewardId 7 gives MapReward_7, and GetAssetPath turns that into
	/// Assets/SourceResources/HunterMissionData/MapReward_7.asset.
	/// </summary>
	public static string GetAssetName(int rewardId)				{ return GetPrefix() + rewardId;}
	public static string GetAssetPath(int rewardId)				{ return GetAssetPath(GetAssetName(rewardId));}
	public static string GetAssetPath(string name)				{ return GetAssetDir() + name + GetToLower();}
	public static string GetTsvDir()							{ return "HxMMapReward/"; }
}
