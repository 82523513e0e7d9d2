/*
 * Enables a shared Enter button only when every InputEnterButtonServer in m_serverList reports
 * isPressOk, and an empty list counts as all ready.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputEnterButtonReceiver : MonoBehaviour
{
	public List<InputEnterButtonServer> m_serverList = new List<InputEnterButtonServer>();

	public UIButtonMessage m_inputEnterButton;

	public UISprite m_inputButtonBG;

	private bool m_isActive;

	private void Start()
	{
		// m_isActive starts false, so the button begins disabled and grey until Update finds all
		// servers ready.
		this.m_inputEnterButton.enabled = this.m_isActive;
		this.m_inputButtonBG.color = ((!this.m_isActive) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white);
	}

	private void Update()
	{
		bool flag = true;
		foreach (InputEnterButtonServer current in this.m_serverList)
		{
			if (!current.isPressOk)
			{
				flag = false;
				break;
			}
		}
		// The button is only touched when the combined state flips.
		if (this.m_isActive == flag)
		{
			return;
		}
		this.m_isActive = flag;
		this.m_inputEnterButton.enabled = this.m_isActive;
		this.m_inputButtonBG.color = ((!this.m_isActive) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white);
	}
}
