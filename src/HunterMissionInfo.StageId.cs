/*
 * Returns the first stage id of a hunter mission's dungeon, or -1 when the data or its stage list
 * is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class HunterMissionInfo
{
	/// <summary>
	/// ハンターミッションのステージID。1ミッション1ステージなので stageList の先頭。ミッションが無ければ -1
	/// </summary>
	public int GetStageId(HunterMissionType type, int dungeonId)
	{
		HunterMissionData dungeon = GetDungeonData(type, dungeonId);
		if( dungeon == null || dungeon.stageList == null || dungeon.stageList.Count == 0 )
			return -1;
		return dungeon.stageList[0];
	}
}
