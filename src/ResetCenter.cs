/*
 * Static helpers that clear saved state. Most of them fetch GlobalObject.instance, return with no
 * effect when it is null, clear one part of playerInfo and save it. ResetAll and ResetAccount also
 * destroy the GlobalObject and load the Boot scene.
 */
using UnityEngine;
using CYSAREX;

public static class ResetCenter
{
	/// <summary>
	/// Full wipe: the asset bundle cache, player info and battle milestone, then every PlayerPrefs
	/// key, then a restart through Boot.
	/// </summary>
	public static void ResetAll()
	{
		ResetDownload();
		ResetPlayerInfo();
		ResetBattleMilestone();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();

		var go = GlobalObject.instance;
		Object.Destroy(go.gameObject);
		Application.LoadLevel("Boot");
	}

	/// <summary>
	/// Unlike ResetAll, this keeps downloaded bundles and the other PlayerPrefs keys and only saves
	/// them.
	/// </summary>
	public static void ResetAccount()
	{
		ResetBattleMilestone();
		ResetPlayerInfo();
		PlayerPrefs.Save();

		var go = GlobalObject.instance;
		Object.Destroy(go.gameObject);
		Application.LoadLevel("Boot");
	}

	public static void ResetPlayerInfo()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.Reset();
		go.playerInfo.Save();
	}
	
	public static void ResetNewunits()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.newUnits.Clear();
		go.playerInfo.Save();
	}
	/// <summary>
	/// Replaces the known set with ids 1 through 3999; the loop stops before 4000.
	/// </summary>
	public static void SetKnownIds()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.knownIds.Clear();
		for(var i = 1; i < 4000; i++)
		{
			go.playerInfo.knownIds.Add(i);
		}
		go.playerInfo.Save();
	}
	public static void ResetKnownIds()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.knownIds.Clear();
		go.playerInfo.Save();
	}
	public static void ResetFavoriteUnits()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.favoriteUnits.Clear();
		go.playerInfo.Save();
	}
	public static void ResetFavoriteFriends()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.favoriteFriends.Clear();
		go.playerInfo.Save();
	}
	public static void ResetStageClearInfo()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		go.playerInfo.stageClearInfos.Clear();
		go.playerInfo.Save();
	}
	/// <summary>
	/// Milestones are cleared only for the current save slot.
	/// </summary>
	public static void ResetBattleMilestone()
	{
		var go = GlobalObject.instance;
		if (go == null) { return; }
		BattleMilestone.Reset(go.playerInfo.saveSlot);
	}
	/// <summary>
	/// Needs no GlobalObject; it only clears the asset bundle cache.
	/// </summary>
	public static void ResetDownload()
	{
		LocalFile.AssetBundleCtl.DestroyAllCache();
	}
}
