/*
 * Serializable placement of one map object: its position, a baseline offset, effect and flip
 * flags, the particle action name, the object ID and a layer value. The sorting comparer orders
 * objects by that layer value and by y + baseLine.
 */
using System;

[Serializable]
public class MapObj
{
	/// <summary>X座標</summary>
	public int x = 0;
	/// <summary>Y座標</summary>
	public int y = 0;
	/// <summary>基準Y座標</summary>
	public int baseLine = 0;
	/// <summary>エフェクト化するか</summary>
	public bool isEffect = false;
	/// <summary>左右反転させるか</summary>
	public bool isFlip = false;
	
	/// <summary>パーティクルのステータス名</summary>
	public string action = string.Empty;

	/// <summary>表示されるマップオブジェクトのID</summary>
	public int mapObjId = 0;

	/// <summary>エフェクトを表示させる項目(MAP_OBJ_EFFECT_XXX)</summary>
	public int layer = 0;

	/// <summary>マップリソースのレイヤー項目</summary>
	public enum Layer{ Back, Floor, BackSort, Sort, Front }
	private static string[] layerNames = { "遠景", "中景", "前景", "ソート" };
	public static string[] GetLayerNames(){ return layerNames; }
	
	/// <summary>
	/// A memberwise copy is independent, because the fields are value types plus one immutable
	/// string.
	/// </summary>
	public MapObj Clone(){
		MapObj obj = (MapObj)MemberwiseClone();
		return obj;
	}
}
