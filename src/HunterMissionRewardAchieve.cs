/*
 * A reward entry with an attached set of conditions. Clone copies the entry, then replaces the
 * inherited reward and conditionalList with their own clones, so the copy's nested data is
 * separate.
 */
using System;
using UnityEngine;

[Serializable]
public class HunterMissionRewardAchieve : HunterMissionRewardBase
{
	///////////////////////////////////////////////////
	// 条件を満たしていれば報酬を付与する
	///////////////////////////////////////////////////
	public HunterMissionConditionalData		conditionalList 	= new HunterMissionConditionalData();
	public HunterMissionRewardAchieve()
	{
		conditionalList = new HunterMissionConditionalData();
	}
	public HunterMissionRewardAchieve Clone()
	{
		HunterMissionRewardAchieve ach = (HunterMissionRewardAchieve)MemberwiseClone();
		ach.reward			= reward.Clone();
		ach.conditionalList = conditionalList.Clone();
		return ach;
	}
}
