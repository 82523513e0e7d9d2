/*
 * Holds one map row of 11 int chips; Clone copies their values into a new row.
 */
using System;

/// <summary>マップの行クラス</summary>
[Serializable]
public class MapLine
{
	/// <summary>行の列の配列</summary>
	public int[] chips = new int[11];
	
	public MapLine Clone(){
		MapLine copy = new MapLine();
		// The loop is bounded by the new row's length, which is always 11.
		for( int i = 0; i < copy.chips.Length; i++ ){
			copy.chips[i] = chips[i];
		}
		return copy;
	}
}
