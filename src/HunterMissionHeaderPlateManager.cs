/*
 * Styles the shared hunter-mission header from three parallel tables that share the same index.
 * The type overload colours both backgrounds and picks the category sprite by the enum's integer
 * value. The bool overload uses fixed index 4 or 5 and swaps the background sprite instead of its
 * colour.
 */
using UnityEngine;

/// <summary>
/// ハンター任務共通ヘッダー管理クラス
/// </summary>
public class HunterMissionHeaderPlateManager : MonoBehaviour
{
	[SerializeField]
	private UISprite m_backGround;
	[SerializeField]
	private UISprite m_backGround_2;
	[SerializeField]
	private UISprite m_categoryNameSprite;
	private string[] bgSpriteNames = {
		"titlebar_1",
		"titlebar_1",
		"titlebar_1",
		"titlebar_1",
		"houshuu_title",
		"houshuu_title_premium"
	};
	private Color[] bgSpriteColors = {
		new Color(35f / 255f, 184f / 255f, 48f / 255f, 1f),
		new Color(16f / 255f, 136f / 255f, 236f / 255f, 1f),
		new Color(214f / 255f, 52f / 255f, 52f / 255f, 1f),
		new Color(251f / 255f, 226f / 255f, 24f / 255f, 1f),
		new Color(71f / 255f, 202f / 255f, 1f, 1f),
		new Color(230f / 255f, 1f, 0, 1f)
	};
	private string[] categoryNameSpriteNames = {
		"btn_tobatu",
		"btn_bouei",
		"btn_goei",
		"btn_seiyaku",
		"houshu_text01",
		"houshu_text02"
	};

	public void SetType(HunterMissionType type)
	{
		m_backGround.color = bgSpriteColors[(int)type];
		m_backGround_2.color = bgSpriteColors[(int)type];

		m_categoryNameSprite.spriteName = categoryNameSpriteNames[(int)type];
		// Resizes the sprite to match the pixel size of the new artwork.
		m_categoryNameSprite.MakePixelPerfect();
	}

	public void SetType(bool isAchieveReward)
	{
		// false gives index 4 and true gives index 5.
		int index = 4 + (isAchieveReward ? 1 : 0);

		m_backGround.spriteName = bgSpriteNames[index];
		m_categoryNameSprite.spriteName = categoryNameSpriteNames[index];
	}
}
