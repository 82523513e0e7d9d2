/*
 * Mirrors a server label's text into a row of labels, four characters per field, and enables the
 * Enter button only while that InputEnterButtonServer reports isPressOk.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputEnterCode : MonoBehaviour
{
	public const int INPUT_FIELD_LENGTH = 4;

	public UIButtonMessage m_inputEnterButton;

	public UISprite m_inputButtonBG;

	public InputEnterButtonServer buttonServer;

	private bool m_isActive;

	public string code = string.Empty;

	public List<UILabel> fieldList = new List<UILabel>();

	private void Start()
	{
		this.m_inputEnterButton.enabled = this.m_isActive;
		this.m_inputButtonBG.color = ((!this.m_isActive) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white);
	}

	private void Update()
	{
		bool isActive = true;
		// Fields are rebuilt only when the text changes, and each field is cleared first so
		// shorter input leaves no old characters behind.
		if (this.code != this.buttonServer.m_inputAgeLabel.text)
		{
			bool isLastGroup = false;
			this.code = this.buttonServer.m_inputAgeLabel.text;
			for (int i = 0; i < this.fieldList.Count; i++)
			{
				this.fieldList[i].text = string.Empty;
				if (!isLastGroup)
				{
					// Once a group reaches the end of the code, later fields stay empty. A
					// 10-character code over three fields gives chunks at 0–3, 4–7 and 8–9, with
					// lengths 4, 4 and 2, and characters past four times the field count are not
					// shown.
					int groupEnd = INPUT_FIELD_LENGTH * (i + 1);
					if (this.code.Length <= groupEnd)
					{
						isLastGroup = true;
					}
					int restLength = this.code.Length - INPUT_FIELD_LENGTH * i;
					int groupLength = (restLength < INPUT_FIELD_LENGTH) ? restLength : INPUT_FIELD_LENGTH;
					int groupStart = INPUT_FIELD_LENGTH * i;
					int startIndex = (groupStart >= 0) ? groupStart : 0;
					this.fieldList[i].text = this.code.Substring(startIndex, groupLength);
				}
			}
		}
		if (!this.buttonServer.isPressOk)
		{
			isActive = false;
		}
		if (this.m_isActive == isActive)
		{
			return;
		}
		this.m_isActive = isActive;
		this.m_inputEnterButton.enabled = this.m_isActive;
		this.m_inputButtonBG.color = ((!this.m_isActive) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white);
	}
}
