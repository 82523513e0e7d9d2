/*
 * Panel that shows how many friend summons remain and slides in or out through its tween.
 */
using UnityEngine;

public class SummonFriendConfirmPanel : MonoBehaviour
{
	[SerializeField]
	Tween m_Tween;

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_RemainFriendsLabel;
	[SerializeField]
	UILabel m_ExplanationLabel;

	public void SetOn( int remainFriends )
	{
		// The localized template has its {0} filled with remainFriends.
		m_RemainFriendsLabel.text = string.Format(
			GlobalObject.instance.homeStringList.GetString(BattleStringEnum.Mes_SummonFriend_Remaining)
			, remainFriends
		);
		m_Tween.isOn = true;
	}

	public void SetOff()
	{
		m_Tween.isOn = false;
	}


	#region Property
	public Tween tween{
		get{ return m_Tween; }
	}
	#endregion
}
