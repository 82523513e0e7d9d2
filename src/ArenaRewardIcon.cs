/*
 * Shows one reward in a list slot, either as a unit card (m_CharaIcon) or as a sprite icon
 * (m_HomeIcon), with a title label and a count label. Each public Set...Icon method leaves only
 * one of the two visuals showing. The card path hides the sprite by zeroing its alpha, and the
 * sprite path ejects the card and turns its collider off. Initialize must run first so taps on the
 * card reach the event target. Hide clears both labels and both visuals so a pooled slot can be
 * reused empty.
 */
using UnityEngine;

/// <summary>
/// 報酬一覧で表示するアイコン
/// </summary>
public class ArenaRewardIcon : MonoBehaviour
{
	private const string SPRITE_NAME_JEWEL      = "JewelIcon_1";    // ジュエル
	private const string SPRITE_NAME_JEWEL_MANY = "JewelIcon_2";    // ジュエル
	private const string SPRITE_NAME_JENNY      = "JennyIcon";      // ジェニー
	private const string SPRITE_NAME_FP         = "FPIcon";         // 友情ポイント
	private const string SPRITE_NAME_SP         = "bisuke_jewelhi03"; // ジェム SP
	private const string SPRITE_NAME_RARE       = "bisuke_jewelhi02"; // ジェム レア
	private const string SPRITE_NAME_NORMAL     = "bisuke_jewelhi01"; // ジェム ノーマル

	[SerializeField]
	private UILabel m_RewardLabel;
	[SerializeField]
	private HomeArenaDeckIcon m_CharaIcon;
	[SerializeField]
	private UISprite m_HomeIcon;
	[SerializeField]
	private UILabel m_NumLabel;

	private static readonly Color COLOR_ENABLE = Color.white;
	private static readonly Color COLOR_DISABLE = Color.grey;

	/// <summary>
	/// カード
	/// </summary>
	/// <param name="eventTarget"></param>
	public void Initialize(GameObject eventTarget)
	{
		// The card icon sends its click and press messages to this object, so this must run before
		// any card is shown.
		m_CharaIcon.target = eventTarget;
	}

	/// <summary>
	/// カード
	/// </summary>
	/// <param name="uid"></param>
	/// <param name="lv"></param>
	/// <param name="num"></param>
	public void SetCardIcon(int uid, int lv, int num = 1)
	{
		// Hide the sprite icon first so only the card is visible in this slot.
		EjectHomeIcon();

		string unitName = Go.GetUnit(uid).GetName();
		m_CharaIcon.SetCard(uid, lv);
		// The collider is enabled only while a card is shown; EjectCardIcon turns it off again so
		// an empty card takes no taps.
		if (m_CharaIcon.GetComponent<Collider>() != null)
		{
			m_CharaIcon.GetComponent<Collider>().enabled = true;
		}
		// The title is the Category_Start text filled with the unit name and "1", after the
		// Title_Reward prefix; the real count goes to the number label below.
		SetTitle(HomeArenaEnum.Category_Start, unitName, "1");
		SetNum(num);
	}

	public void SetCardIcon(ArenaRewardUnit unit)
	{
		// ArenaRewardUnit passes no count here, so the amount shown is always 1.
		SetCardIcon(unit.uid, unit.ulv, 1);
	}

	public void SetCardIcon(Arena.SubjectRewardUnit unit)
	{
		SetCardIcon(unit.m_UnitId, unit.m_Lv, unit.m_Num);
	}

	/// <summary>
	/// ジュエル
	/// </summary>
	/// <param name="num"></param>
	public void SetJewelIcon(int num)
	{
		// A count of 1 or less picks the single-jewel sprite and anything larger picks the other:
		// 1 gives SPRITE_NAME_JEWEL, 5 gives SPRITE_NAME_JEWEL_MANY, and 0 or a negative count
		// also gives SPRITE_NAME_JEWEL.
		SetSpriteHome(num <= 1 ? SPRITE_NAME_JEWEL : SPRITE_NAME_JEWEL_MANY);

		SetTitle(HomeArenaEnum.Category_Jewel, num.ToString());
		SetNum(num);
	}

	/// <summary>
	/// ジェム SP
	/// </summary>
	/// <param name="num"></param>
	public void SetSpecialGemIcon(int num)
	{
		SetSpriteHome(SPRITE_NAME_SP);

		SetTitle(HomeArenaEnum.Category_SpGem, num.ToString());
		SetNum(num);
	}

	/// <summary>
	/// ジェム レア
	/// </summary>
	/// <param name="num"></param>
	public void SetRareGemIcon(int num)
	{
		SetSpriteHome(SPRITE_NAME_RARE);

		SetTitle(HomeArenaEnum.Category_RareGem, num.ToString());
		SetNum(num);
	}

	/// <summary>
	/// ジェム ノーマル
	/// </summary>
	/// <param name="num"></param>
	public void SetNormalGemIcon(int num)
	{
		SetSpriteHome(SPRITE_NAME_NORMAL);

		SetTitle(HomeArenaEnum.Category_NorGem, num.ToString());
		SetNum(num);
	}

	/// <summary>
	/// 友情ポイント
	/// </summary>
	/// <param name="num"></param>
	public void SetFpIcon(int num)
	{
		SetSpriteHome(SPRITE_NAME_FP);

		SetTitle(HomeArenaEnum.Category_FP, num.ToString());
		SetNum(num);
	}

	/// <summary>
	/// ジェニー
	/// </summary>
	/// <param name="num"></param>
	public void SetJennyIcon(int num)
	{
		SetSpriteHome(SPRITE_NAME_JENNY);
		
		SetTitle(HomeArenaEnum.Category_Jenny, num.ToString());
		SetNum(num);
	}

	private void SetTitle(HomeArenaEnum enumValue, int amount)
	{
		if (m_RewardLabel == null)
		{
			return;
		}
		string formatText = Go.homeStringList.GetString(enumValue);
		m_RewardLabel.text = string.Format(formatText, amount);
	}

	private void SetTitle(HomeArenaEnum enumValue, params string[] args)
	{
		if (m_RewardLabel == null)
		{
			return;
		}
		string formatText = Go.homeStringList.GetString(enumValue);
		// Every title is the Title_Reward text followed by the category text with args filled in;
		// SetJewelIcon(300), for example, formats the jewel category string with "300".
		m_RewardLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_Reward) + string.Format(formatText, args);
	}

	private void SetNum(int num)
	{
		if (m_NumLabel == null)
		{
			return;
		}
		m_NumLabel.text = num.ToString();
	}

	// グローバル取得
	private GlobalObject Go
	{
		get { return GlobalObject.instance; }
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide()
	{
		// Clears both labels and both visuals, leaving the slot blank until a later Set call.
		ResetString();
		EjectCardIcon();
		EjectHomeIcon();
	}

	private void SetSpriteHome(string spriteName)
	{
		// Alpha 1 undoes EjectHomeIcon, which hides the sprite through alpha instead of
		// deactivating it.
		m_HomeIcon.alpha = 1f;
		m_HomeIcon.spriteName = spriteName;

		// Ejecting the card also disables its collider, so a hidden card cannot be tapped while
		// the sprite is shown.
		EjectCardIcon();
	}

	private void ResetString()
	{
		if (m_RewardLabel != null)
		{
			m_RewardLabel.text = string.Empty;
		}

		if (m_NumLabel != null)
		{
			m_NumLabel.text = string.Empty;
		}
	}

	private void EjectCardIcon()
	{
		m_CharaIcon.Eject();
		if (m_CharaIcon.GetComponent<Collider>() != null)
		{
			m_CharaIcon.GetComponent<Collider>().enabled = false;
		}
	}

	public void SetEnableCard(bool enable)
	{
		m_CharaIcon.isEnabled = enable;
	}

	public void SetEnableIcon(bool enable)
	{
		// Only the tint changes, white when enabled and grey when not; the sprite name is left as
		// it is.
		var color = enable ? COLOR_ENABLE : COLOR_DISABLE;
		m_HomeIcon.color = m_HomeIcon.color.SetRGB(color);
	}

	private void EjectHomeIcon()
	{
		m_HomeIcon.alpha = 0f;
	}
}
