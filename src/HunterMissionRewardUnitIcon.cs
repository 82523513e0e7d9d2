/*
 * Unit reward icon that displays the unit, forwards presses and clicks to a target object by
 * message, and rebuilds member info from its stored unit data.
 */
using UnityEngine;

/// <summary>
/// ハンター任務ユニット報酬クラス
/// </summary>
public class HunterMissionRewardUnitIcon : MUnit
{
	private GameObject callTarget;
	private HunterMissionRewardItem.Unit unitData;

	public void SetRewardUnit(HunterMissionRewardItem.Unit data)
	{
		this.unitData = data;
		bool canStrMix = GlobalObject.instance.GetUnit(data.unitId).CanStrMix;

		this.SetCharaType(false, data.unitId);
		// Units whose CanStrMix is false get level -1.
		this.level = canStrMix ? data.unitLv : -1;
	}

	public void SetCallTarget(GameObject go)
	{
		this.callTarget = go;
	}

	private void OnPressHxMRewardUnitIcon()
	{
		// The target receives this icon as the message argument.
		callTarget.SendMessage("OnPressUnitDetail", this);
	}

	private void OnClickHxMRewardUnitIcon()
	{
		callTarget.SendMessage("OnClickUnitDetail", this);
	}

	public MemberInfo GetMember()
	{
		MemberInfo info = new MemberInfo(unitData.unitId, unitData.unitLv);
		info.skillLevel = unitData.unitSLv;
		info.abilityLevel = unitData.unitAbLv;

		return info;
	}
}
