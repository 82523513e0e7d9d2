/*
 * Wraps a LimitedAuraParamData in a MonoBehaviour so it can be saved as a prefab. Static helpers
 * build the paths for that prefab, for a .bytes binary and for a TSV file.
 */
using UnityEngine;

/// <summary>LimitedAuraパラメータアセットクラス</summary>
[System.Serializable]
public class LimitedAuraParamAsset : MonoBehaviour
{
	/// <summary>LimitedAuraパラメータ</summary>
	public LimitedAuraParamData limitedAuraParamData = new LimitedAuraParamData();

////////////////////////////////////////////////// 取得系メソッド //////////////////////////////////////////////////

	// Asset
	// Assets
	// +-SourceResources
	//   +-LimitedAura
	//     +-LimitedAuraParamData.prefab
	
	// Import
	// Assets
	// +-ImportAssets
	//   +-LimitedAura
	//     +-LimitedAuraParamData.bytes
	
#region アセット名の取得
	public static string GetAssetDir()
	{
		return "Assets/SourceResources/LimitedAura/";
	}
	public static string GetAssetName()
	{
		return "LimitedAuraParamData.prefab";
	}
	public static string GetAssetPath()
	{
		return LimitedAuraParamAsset.GetAssetDir() + LimitedAuraParamAsset.GetAssetName();
	}
#endregion

#region バイナリ名の取得
	public static string GetBinDir()
	{
		return "Assets/ImportAssets/LimitedAura/";
	}
	public static string GetBinName()
	{
		return "LimitedAuraParamData.bytes";
	}
	public static string GetBinSavePath()
	{
		return LimitedAuraParamAsset.GetBinDir() + LimitedAuraParamAsset.GetBinName();
	}
	/// <summary>
	/// Unlike GetBinSavePath, this path has no Assets prefix and no file extension.
	/// </summary>
	public static string GetBinLoadPath()
	{
		return "LimitedAura/LimitedAuraParamData";
	}
#endregion

#region TSV名の取得
	public static string GetTSVName()
	{
		return "LimitedAuraParamData.tsv";
	}
	public static string GetTSVPath()
	{
		// The path climbs out of Assets to a Server folder beside it, relative to the current
		// working directory.
		return "Assets/../Server/" + LimitedAuraParamAsset.GetTSVName();
	}
#endregion

////////////////////////////////////////////////// 取得系メソッド //////////////////////////////////////////////////
	
}
