/*
 * Reward item icon: the sprite comes from the reward type id via HomeCRL, and the label shows the
 * amount.
 */
using UnityEngine;

/// <summary>
/// ハンター任務報酬アイコンクラス
/// </summary>
public class HunterMissionRewardItemIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite m_iconBaseSprite;
	[SerializeField]
	private UISprite m_iconObjSprite;
	[SerializeField]
	private UILabel m_valueLabel;

	public void SetIconData(int rewardId, int value)
	{
		m_iconObjSprite.spriteName = HomeCRL.GetBonusSpriteName(rewardId);
		m_valueLabel.text = value.ToString();
	}
}
