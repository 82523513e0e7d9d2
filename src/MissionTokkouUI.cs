/*
 * Plays a panel's show tween with its collider off, enables the collider when the tween-in ends,
 * and disables it again on hide.
 */
using UnityEngine;

public class MissionTokkouUI : MonoBehaviour
{
	[SerializeField]
	private Tween m_Tween;
	public void OnShow()
	{
		m_Tween.SetStartIn(m_Tween.type);
		GetComponent<Collider>().enabled = false;
		m_Tween.callWhenTweenIn = () =>
		{
			GetComponent<Collider>().enabled = true;
		};
	}
	public void OnHide()
	{
		GetComponent<Collider>().enabled = false;
		m_Tween.isOn = false;
	}
}
