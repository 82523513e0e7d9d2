using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class GlobalObject : MonoBehaviour
{
	/// <summary>
	/// IDリストのバンドル (&IDList) のテキストをすべて読み込む。
	/// 各テキストは IdListPath + アセット名 で LoadTextList から引ける
	/// </summary>
	IEnumerator LoadIdListsCoroutine()
	{
		string bundleName = GetMultiFileAssetBundleName(IdListPath) + ".unity3d";
		AssetBundle assetBundle = null;
		yield return StartCoroutine(LoadAssetBundleCoroutine(bundleName, (AssetBundle x) => assetBundle = x));

		if( assetBundle == null )
			yield break;

		foreach( UnityEngine.Object obj in AssetBundleCompatible.LoadAll(assetBundle) ) {
			TextAsset textAsset = obj as TextAsset;
			if( textAsset == null )
				continue;
			// SeList is read from Resources in Awake; the bundle copy does not replace it.
			idListTexts[IdListPath + textAsset.name] = textAsset.GetTextUTF8().Replace("\r", string.Empty);
		}

		LocalFileDestroyMemoryCache(bundleName, true);
	}

	/// <summary>
	/// プレートの切り抜き範囲を読み込む。1行は "カードID,x,y,幅,高さ" (ピクセル)。
	/// リストが無いときは空のままで、SetPlateUV が画像全体を使う
	/// </summary>
	void LoadPlateTrimming()
	{
		TrimmingPlate.Clear();
		if( !idListTexts.ContainsKey(IdListPath + "PlateTrimming") )
			return;

		foreach( string line in LoadTextList(IdListPath + "PlateTrimming") ) {
			string[] fields = line.Replace("\t", string.Empty).Replace(" ", string.Empty).Split(',');
			if( fields.Length < 5 )
				continue;
			int key;
			float x, y, width, height;
			if( !int.TryParse(fields[0], out key) || !float.TryParse(fields[1], out x) || !float.TryParse(fields[2], out y)
				|| !float.TryParse(fields[3], out width) || !float.TryParse(fields[4], out height) )
				continue;
			if( TrimmingPlate.ContainsKey(key) )
				continue;
			TrimmingPlate.Add(key, new Rect(x, y, width, height));
		}
	}

	/// <summary>
	/// ユニットのアイコン画像を読み込み、unitTextureCombiner のアトラスに詰める
	/// </summary>
	IEnumerator LoadIconsImageCoroutine(Action callback)
	{
		yield return StartCoroutine(LoadIconsImageCoroutine(TextureNamesType.Icon, unitTextureCombiner));
		callback();
	}

	/// <summary>
	/// オーラブックのアイコン画像を読み込み、auraBookTextureCombiner のアトラスに詰める
	/// </summary>
	IEnumerator LoadAuraBookIconsImageCoroutine(Action callback)
	{
		// AuraBookIconBase reads every aura book icon as a 100 x 100 cell.
		auraBookTextureCombiner.unitWidth = 100;
		yield return StartCoroutine(LoadIconsImageCoroutine(TextureNamesType.AuraBookIcon, auraBookTextureCombiner));
		callback();
	}

	IEnumerator LoadIconsImageCoroutine(TextureNamesType type, TextureCombiner combiner)
	{
		foreach( KeyValuePair<int, string> pair in TextureNames[(int)type] ) {
			Texture2D texture = null;
			yield return StartCoroutine(LoadTextureCoroutine(pair.Value, (Texture2D x) => texture = x));
			if( texture != null ) {
				combiner.Add(pair.Key, texture);
			}
			// The pixels are copied into the atlas, so the loaded texture goes with its bundle.
			LocalFileDestroyMemoryCache(pair.Value, true);
		}
	}
}
