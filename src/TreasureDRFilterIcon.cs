/*
 * Filter button for drop reward categories. SetInfo picks the marker sprite for the type and
 * remembers a target. A press sends OnPressTreasureDropRewardFilter with this icon, so the
 * receiver can read ButtonType.
 */
using UnityEngine;

public class TreasureDRFilterIcon : MonoBehaviour {

	public static readonly float ICON_DISTANCE = 70f;

	[SerializeField] private UISprite m_IconSprite = null;
	private MonoBehaviour m_sendMsgTarget = null;

	private TreasureDropRewardType m_buttonType;

	public void SetInfo(TreasureDropRewardType type, MonoBehaviour sendMsgTarget) {
		m_IconSprite.spriteName = GetIconName(type);
		m_buttonType = type;
		m_sendMsgTarget = sendMsgTarget;
	}

	private string GetIconName(TreasureDropRewardType type) {
		switch(type) {
			case TreasureDropRewardType.Character:
				return "MissionMarker_chara";
			case TreasureDropRewardType.AuraBook:
				return "MissionMarker_commonSense";
			default:
				return "MissionMarker_etc";
		}
	}

	private void OnPressFilter() {
		if(m_sendMsgTarget == null) {
			return;
		}

		m_sendMsgTarget.SendMessage("OnPressTreasureDropRewardFilter", this);
	}

	public void SetEnabled(bool isEnabled) {
		// Disabled filters are tinted gray rather than hidden.
		m_IconSprite.color = (isEnabled == true) ? Color.white : Color.gray;
	}

	public TreasureDropRewardType ButtonType {
		get {
			return m_buttonType;
		}
	}
}
