/*
 * Plate variant that adds no info display of its own. It relays OnPress(bool) to a configured
 * target, sending the configured press method name on true and the release method name on false.
 * Nothing is sent when no target is set.
 */
using UnityEngine;

[System.Serializable]
public class LimitPlateDetail : LimitPlateBase
{
	/// <summary>
	/// イベントを通知するオブジェクトを指X.
	/// </summary>
	[SerializeField]
	private GameObject m_EventTarget;
	/// <summary>
	/// Press押下中に通知する担当名.
	/// </summary>
	[SerializeField]
	private string m_OnPressFunction;
	/// <summary>
	/// Press解除中に通知する担当名.
	/// </summary>
	[SerializeField]
	private string m_OnReleaseFunction;

	protected override void OnSetInfo(LimitedAura la, int level, int lpt, int before)
	{
	}


	private void OnPress(bool isPressed)
	{
		if (null == m_EventTarget)
		{
			return;
		}

		if (isPressed)
		{
			m_EventTarget.SendMessage(m_OnPressFunction);
		}
		else
		{
			m_EventTarget.SendMessage(m_OnReleaseFunction);
		}
	}
}
