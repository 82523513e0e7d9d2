/*
 * Reward switch button whose background and label sprites come from two parallel tables selected
 * by type.
 */
using UnityEngine;

/// <summary>
/// ハンター任務切り替えボタン管理クラス
/// </summary>
public class HunterMissionRewardChangeButton : MonoBehaviour
{
	private static readonly string[] bgSpriteNames = {
		"button1_yellow",
		"button1",
	};
	private static readonly string[] fontSpriteNames = {
		"houshu_text02",
		"houshu_text01",
	};

	[SerializeField]
	private UISprite m_backGround;
	[SerializeField]
	private UISprite m_fontSprite;

	private int m_nowRewardType;

	public void SetNowRewardType(int type)
	{
		m_nowRewardType = type;

		SetSprite(m_nowRewardType);
	}

	private void SetSprite(int type)
	{
		// Only 0 and 1 are valid, because any other type falls outside both tables.
		m_backGround.spriteName = bgSpriteNames[type];
		m_fontSprite.spriteName = fontSpriteNames[type];
	}
}
