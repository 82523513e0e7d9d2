/*
 * Holds a map background: the shear settings for shadows, an attribute grid, map objects and
 * environment effects. Clone gives a copy that shares no grid, list or element with the original.
 * GetSortedMapObjList picks out the sortable objects and orders them for drawing, and static
 * helpers build the asset and binary names from a background ID. MapBgData is a MonoBehaviour that
 * holds one MapBgInfo.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>背景情報クラス</summary>
[System.Serializable]
public class MapBgInfo
{
	/// <summary>影を斜め投影する為のX座標のスライド値</summary>
	public int shearShadowSlide = 0;

	/// <summary>マップ属性</summary>
	public MapArray attr = new MapArray();
	
	/// <summary>マップオブジェクトのリスト</summary>
	public List< MapObj > mapObjList = new List<MapObj>();
	
	/// <summary>演出エフェクト情報リスト</summary>
	public List< EnvEff > envEffList = new List<EnvEff>();
	
	/// <summary>影を斜め投影する為の影の高さ</summary>
	public int shearShadowHeight = 128;

	/// <summary>影のアルファ値</summary>
	public int shearShadowAlpha = 192;

	/// <summary>影のアルファ値</summary>
	public int shearShadowHeadAlpha = 255;

	public MapBgInfo Clone(){
		// The memberwise copy brings over the int fields. The grid and both lists are then
		// replaced, so the copy shares no objects with the original.
		MapBgInfo info = (MapBgInfo)MemberwiseClone();
		info.attr = attr.Clone();

		info.mapObjList = new List<MapObj>();
		foreach( var obj in mapObjList ){
			info.mapObjList.Add( obj.Clone() );
		}
		info.envEffList = new List<EnvEff>();
		foreach( var obj in envEffList ){
			info.envEffList.Add( obj.Clone() );
		}

		return info;
	}

	/// <summary>ソートされたマップオブジェクトのリストを取得する</summary>
	public List< SortMapObj > GetSortedMapObjList(){
		List< SortMapObj > sortedObjList = new List<SortMapObj>();
		for( int i = 0; i < mapObjList.Count; i++ ){
			// Only objects on the BackSort and Sort layers are kept. The stored index is the
			// object's position in mapObjList, which the comparer uses to break ties.
			if( mapObjList[i].layer == (int)MapObj.Layer.BackSort
				|| mapObjList[i].layer == (int)MapObj.Layer.Sort
				){
				sortedObjList.Add( new SortMapObj( mapObjList[i], i ) );
			}
		}
		// The order goes by layer first, then by y + baseLine, then by original index. For
		// example, y 3 with baseLine 2 comes before y 1 with baseLine 5, because 5 < 6.
		sortedObjList.Sort(new SortMapObj.Comparer());
		return sortedObjList;
	}

	
#region アセット名の取得
	public static string GetAssetDir()
	{
		return "Assets/SourceResources/MapBgData/";
	}
	public static string GetAssetBinDir()
	{
		// The & is a literal part of the folder name, and GetBinName repeats it.
		return "Assets/ImportAssets/&MapBgDataBin/";
	}
	public static string GetAssetName( int mapBgId )
	{
		return "MapBg_" + mapBgId;
	}
	public static string GetAssetPath( int mapBgId )
	{
		return GetAssetPath( GetAssetName( mapBgId ) );
	}
	public static string GetAssetPath( string name )
	{
		return GetAssetDir() + name + ".prefab";
	}
	public static string GetBinName( int mapBgId )
	{
		// For ID 5 this gives "&MapBgDataBin/MapBg_5", with no extension.
		return "&MapBgDataBin/" + GetAssetName( mapBgId );
	}
#endregion

}

/// <summary>背景情報アセットクラス</summary>
[System.Serializable]
public class MapBgData : MonoBehaviour
{
	/// <summary>背景情報</summary>
	public MapBgInfo mapBgInfo;
}
