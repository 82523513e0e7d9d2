/*
 * Loads assets from an AssetBundle; only the name-only overload adds a null-bundle check and a
 * partial-name fallback.
 */
using System;
using UnityEngine;

public static class AssetBundleCompatible
{
	public static UnityEngine.Object Load(AssetBundle assetBundle, string name)
	{
		if (assetBundle == null) return null;
		if (!assetBundle.Contains (name)) {
			string[] assetNames = assetBundle.GetAllAssetNames();
			bool find = false;
			// Lowercased so "Icon" matches a listed path like "assets/icon.png"; the first match
			// wins, and no match returns null.
			string lower = name.ToLower();
			foreach (var assetName in assetNames) {
				if (assetName.Contains(lower)) {
					name = assetName;
					find = true;
					break;
				}
			}
			if (!find) {
				return null;
			}
		}
		return assetBundle.LoadAsset (name);
	}

    public static UnityEngine.Object Load(AssetBundle assetBundle, string name, Type type)
    {
        return assetBundle.LoadAsset(name, type);
    }


    public static UnityEngine.Object[] LoadAll (AssetBundle assetBundle)
    {
        return assetBundle.LoadAllAssets();
    }
}
