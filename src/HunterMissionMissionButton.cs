/*
 * Plain mission button that adds nothing to the base mission setup and takes its height from the
 * panel object's vertical scale.
 */
using UnityEngine;

/// <summary>
/// 通常のボタンの設定.
/// </summary>
public class HunterMissionMissionButton : HunterMissionMissionButtonBase
{
	public override void SetMissionData(HunterMissionData data, int nowMapCount)
	{
		base.SetMissionData(data, nowMapCount);
	}

	protected override float OnButtonHeightSize()
	{
		return m_panelFieldSizeObject.transform.localScale.y;
	}
}
