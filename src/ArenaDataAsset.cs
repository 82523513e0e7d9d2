/*
 * Component that holds the arena list and supplies fixed project-relative paths for its prefab and
 * for the server TSV. The TSV path leaves Assets for a sibling Server folder.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaDataAsset : MonoBehaviour {
	
	public List<ArenaData> arenaDatas = new List<ArenaData>();

	public ArenaDataAsset() {
	}

	
	
	public static string GetAssetPath()
	{
		return GetAssetDir() + GetAssetName();
	}
	
	public static string GetAssetDir()
	{
		return "Assets/SourceResources/ArenaData/";
	}
	
	public static string GetAssetName()
	{
		return "ArenaData.prefab";
	}
	
	public static string GetTSVPath()
	{
		return "Assets/../Server/" + GetTSVName();
	}
	
	public static string GetTSVName()
	{
		return "ArenaData.tsv";
	}
}
