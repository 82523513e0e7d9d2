/*
 * ScriptableObject holding an achievement reward list, with helpers that derive global reward ids
 * and build editor asset paths. Clone gives the copy its own clone of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HunterMissionRewardAchieveAsset : ScriptableObject
{
	///////////////////////////////////////////////////
	public HunterMissionRewardAchieveList		reward			= new HunterMissionRewardAchieveList();
	public HunterMissionRewardAchieveAsset Clone()
	{
		HunterMissionRewardAchieveAsset	asset = (HunterMissionRewardAchieveAsset)MemberwiseClone();
		asset.reward		= reward.Clone();
		return asset;
	}

	public int[] GetAchieveRewardIDList(List<int> stageList, int type)
	{
		List<int> achieveIdList = new List<int>(reward.GetIDList());
		for (int i = 0; i < achieveIdList.Count; i++)
		{
			// Offset is type × 1000 plus the first stage × 10000; e.g. local id 3, type 2 and
			// stage 5 give 3 + 2000 + 50000 = 52003. stageList needs at least one entry whenever
			// the list has ids.
			achieveIdList[i] += (type * 1000) + (stageList[0] * 10000);
		}
		
		return achieveIdList.ToArray();
	}

	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	///////////////////////////////////////////////////
	public static string GetAssetDir()		{ return "Assets/SourceResources/HunterMissionData/";}
	public static string GetAssetBinDir()	{ return "Assets/ImportAssets/HunterMissionDataBin/";}

	public static string GetPrefix()							{ return "AchieveReward_";}
	public static string GetToLower()							{ return ".asset";}
	/// <summary>
	/// e.g. rewardId 7 gives AchieveReward_7, and GetAssetPath turns that into
	/// Assets/SourceResources/HunterMissionData/AchieveReward_7.asset.
	/// </summary>
	public static string GetAssetName(int rewardId)				{ return GetPrefix() + rewardId;}
	public static string GetAssetPath(int rewardId)				{ return GetAssetPath(GetAssetName(rewardId));}
	public static string GetAssetPath(string name)				{ return GetAssetDir() + name + GetToLower();}
	public static string GetTsvDir()							{ return "HxMAchieveReward/"; }
}
