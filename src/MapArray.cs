/*
 * Stores an 11×11 int grid as 11 MapLine rows. The indexer takes (x, y) and reads row y, then
 * column x.
 */
using System;

[Serializable]
public class MapArray
{
	/// <summary>行の配列</summary>
	public MapLine[] lines = new MapLine[11];
	
	public MapArray()
	{
		for( int indexY = 0; indexY < lines.Length; indexY++ ){
			lines[indexY] = new MapLine();
		}
	}

	public MapArray Clone(){
		MapArray copy = new MapArray();
		for( int i = 0; i < lines.Length; i++ ){
			copy.lines[i] = lines[i].Clone();
		}
		return copy;
	}
	
	public int this[int x, int y]
	{
		get {
			return lines[y].chips[x];
		}
		set {
			lines[y].chips[x] = value;
		}
	}
	
	/// <summary>
	/// 二次元配列取得
	/// </summary>
	public int[,] ToArray()
	{
		// The size is fixed at 11. The result is indexed [x, y], the transpose of the row-first
		// storage.
		int[,] array = new int[11,11];
		for( int y = 0; y < 11; y++ ){
			for( int x = 0; x < 11; x++ ){
				array[x,y] = lines[y].chips[x];
			}
		}
		return array;
	}
}
