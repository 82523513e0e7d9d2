/*
 * Holds one ArenaParamData on a MonoBehaviour and supplies its paths. The save path is directory
 * plus file name, "Assets/ImportAssets/ArenaDataBin/" + "ArenaParamData.bytes", while the load
 * path is a separate literal.
 */
using UnityEngine;

[System.Serializable]
public class ArenaParamAsset : MonoBehaviour
{
	public	ArenaParamData	arenaParamData = new ArenaParamData();

	public static string	GetAssetPath()	{ return GetAssetDir() + GetAssetName(); }
	public static string	GetAssetDir()	{ return "Assets/SourceResources/ArenaData/"; }
	public static string	GetAssetName()	{ return "ArenaParamData.prefab"; }

	public	static string	GetBinSavePath()	{ return GetBinDir()  + GetBinName(); }
	public	static string	GetBinLoadPath()	{ return "ArenaDataBin/ArenaParamData"; }
	public	static string	GetBinDir()			{ return "Assets/ImportAssets/ArenaDataBin/"; }
	public	static string	GetBinName()		{ return "ArenaParamData.bytes"; }
}
