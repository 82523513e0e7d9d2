/*
 * Gathers one arena's data, rewards, point rows, ranking rewards and subject bonus into ArenaList,
 * keeps a list of these on a MonoBehaviour asset, and copies that list into ArenaListBin. The
 * asset path and the binary save path are each a directory joined to a file name. The binary load
 * path is a separate literal with no directory or extension.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaList
{
	public ArenaData				arenaData;
	public List<ArenaReward>		arenaRewards		= new List<ArenaReward>();
	public List<ArenaPoint>			arenaPoints			= new List<ArenaPoint>();
	public List<ArenaRankingReward>	arenaRankingReward	= new List<ArenaRankingReward>();
	public Arena.SubjectBonus		arenaSubjectBonus	= new Arena.SubjectBonus();
}

[System.Serializable]
public class ArenaListBin
{
	public	List<ArenaList>		arenaLists	= new List<ArenaList>();
	public	ArenaListBin(){}
	/// <summary>
	/// Adds the asset's entries by reference, so the bin and the asset share the same ArenaList
	/// objects. A null asset leaves the list empty.
	/// </summary>
	public	ArenaListBin(ArenaListAsset asset)
	{
		if(asset != null)
		{
			foreach(ArenaList arenaList in asset.arenaLists)
			{
				arenaLists.Add(arenaList);
			}
		}
	}
}

[System.Serializable]
public class ArenaListAsset : MonoBehaviour
{
	public List<ArenaList>	arenaLists	= new List<ArenaList>();

	public static string	GetAssetPath()	{ return GetAssetDir() + GetAssetName(); }
	public static string	GetAssetDir()	{ return "Assets/SourceResources/ArenaData/"; }
	public static string	GetAssetName()	{ return "ArenaList.prefab"; }

	public	static string	GetBinSavePath()	{ return GetBinDir()  + GetBinName(); }
	public	static string	GetBinLoadPath()	{ return "ArenaDataBin/ArenaList"; }
	public	static string	GetBinDir()			{ return "Assets/ImportAssets/ArenaDataBin/"; }
	public	static string	GetBinName()		{ return "ArenaList.bytes"; }
}
