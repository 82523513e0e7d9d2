/*
 * One reward tab button that greys out and stops taking presses when disabled and swaps its
 * background sprite when selected. It reports presses to the event target set in Initialize,
 * together with its reward type.
 */
using UnityEngine;

public class ArenaRewardTab : MonoBehaviour
{
	// 定数
	private const string SELECT_SPRITE = "button1_red";
	private const string UNSELECT_SPRITE = "button1";

	// フィールド変数
	[SerializeField]
	private Transform m_SRT;
	[SerializeField]
	private UISprite m_BgSprite;
	[SerializeField]
	private UILabel m_TextLabel;

	private GameObject m_EventTarget;
	private HomeCRL.ArenaRewardType m_Type;

	public void Initialize(GameObject eventTarget, HomeCRL.ArenaRewardType type)
	{
		m_EventTarget = eventTarget;
		m_Type = type;
	}

	public void InitStatus(bool isEnable)
	{
		SetEnable(isEnable);
	}

	private void SetEnable(bool isEnable)
	{
		Color color = isEnable ? Color.white : Color.gray;
		m_BgSprite.color = color;
		m_TextLabel.color = color;
		// Turning the collider off keeps a disabled tab from receiving presses.
		GetComponent<Collider>().enabled = isEnable;
	}

	public void Select(bool isSelect)
	{
		if (isSelect)
		{
			m_BgSprite.spriteName = SELECT_SPRITE;
		}
		else
		{
			m_BgSprite.spriteName = UNSELECT_SPRITE;
		}
	}

	public void SetHilight(GameObject hilight)
	{
		CYSAREX.Utility.SetParentIdentity(m_SRT.gameObject, hilight);
	}

	// イベント
	private void OnPressTab()
	{
		// The message name matches ArenaRewardTabManager.OnPressTab, which receives this tab's
		// type.
		m_EventTarget.SendMessage("OnPressTab", m_Type);
	}
}
