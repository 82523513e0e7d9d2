/*
 * Pairs a MapObj with its position in the source list. The nested comparer orders such pairs by
 * layer, then by y + baseLine, then by that position.
 */
using System.Collections.Generic;

/// <summary>ソート用マップオブジェクトクラス</summary>
public class SortMapObj
{
	/// <summary>マップオブジェクト</summary>
	public MapObj mapObj;
	
	/// <summary>リスト内のインデックス値</summary>
	public int index;
	
	public SortMapObj( MapObj mapObj, int index ){
		this.mapObj = mapObj;
		this.index = index;
	}
	
	/// <summary>グループソート用クラス</summary>
	public class Comparer : IComparer<SortMapObj>
	{
		public int Compare( SortMapObj a, SortMapObj b )
		{
			if( a.mapObj.layer == b.mapObj.layer ){
				if( a.mapObj.y + a.mapObj.baseLine == b.mapObj.y + b.mapObj.baseLine ){
					// List.Sort is not stable, so the original index settles ties and keeps the
					// order of equal objects fixed between sorts.
					return a.index - b.index;
				}
				return a.mapObj.y + a.mapObj.baseLine - (b.mapObj.y + b.mapObj.baseLine);
			}
			return a.mapObj.layer - b.mapObj.layer;
		}
	}
}
