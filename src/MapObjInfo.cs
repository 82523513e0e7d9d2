/*
 * Holds one object's baseline after its position has been applied.
 */
using UnityEngine;

/// <summary>マップオブジェクト情報クラス</summary>
public class MapObjInfo
{
	/// <summary>位置情報反映後の基準Y座標</summary>
	public int baseLine = 0;

	public MapObjInfo( int baseLine ){
		this.baseLine = baseLine;
	}
}
