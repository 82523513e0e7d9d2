/*
 * Serializable set of point values with defaults that can be copied with Clone.
 */
using UnityEngine;

[System.Serializable]
public class LimitedAuraParamData
{
	/// <summary>LimitedArenaでWin時の獲得点数</summary>
	public int limitPointArenaWin = 5;

	/// <summary>LimitedArenaでLose時の獲得点数</summary>
	public int limitPointArenaLose = 1;

	/// <summary>同属性合成時に獲得できるプリンキャッシュの基準点数</summary>
	public int limitPointMixSameUnit = 500;

	/// <summary>コピー</summary>
	public LimitedAuraParamData Clone(){
		// A memberwise copy is complete, because every field is an int.
		LimitedAuraParamData data = (LimitedAuraParamData)MemberwiseClone();
		return data;
	}
}
