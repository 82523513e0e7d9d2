/*
 * Map reward button whose height is its background's vertical local scale.
 */
using UnityEngine;

/// <summary>
/// ハンター任務 マップボタンクラス
/// </summary>
public class HunterMissionMapRewardButton : HunterMissionRewardButtonBase
{
	protected override float OnGetButtonHeightSize()
	{
		return m_backGround.transform.localScale.y;
	}
}
