/*
 * Enables an Enter button only while a label's text, with m_selectChar removed, has a length
 * inside the inclusive min–max range, and greys the background to half brightness otherwise.
 * Update recomputes only when that length changes, so an edit that keeps the length is not
 * rechecked.
 */
using System;
using UnityEngine;

public class InputEnterButtonController : MonoBehaviour
{
	public UILabel m_inputAgeLabel;

	public UIButtonMessage m_inputEnterButton;

	public UISprite m_inputButtonBG;

	public int m_enterTextLengthMin;

	public int m_enterTextLengthMax;

	private string m_inputAgeText;

	public string m_selectChar = string.Empty;

	/// <summary>
	/// -1 never matches a real length, so the first Update always sets the button state.
	/// </summary>
	private int m_inputLength = -1;

	private void Update()
	{
		this.m_inputAgeText = (!string.IsNullOrEmpty(this.m_selectChar)) ? this.m_inputAgeLabel.text.Replace(this.m_selectChar, string.Empty) : this.m_inputAgeLabel.text;
		if (this.m_inputLength == this.m_inputAgeText.Length)
		{
			return;
		}
		this.m_inputLength = this.m_inputAgeText.Length;
		bool flag = this.isEnterOn(this.m_inputAgeText);
		this.m_inputEnterButton.enabled = flag;
		this.m_inputButtonBG.color = ((!flag) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white);
	}

	private bool isEnterOn(string text)
	{
		// Swaps bounds that were entered backwards, and the swap stays in the fields.
		if (this.m_enterTextLengthMax < this.m_enterTextLengthMin)
		{
			this.Reverse();
		}
		if (text.Length > this.m_enterTextLengthMax)
		{
			return false;
		}
		if (text.Length < this.m_enterTextLengthMin)
		{
			return false;
		}
		return true;
	}

	private void Reverse()
	{
		int enterTextLengthMax = this.m_enterTextLengthMax;
		this.m_enterTextLengthMax = this.m_enterTextLengthMin;
		this.m_enterTextLengthMin = enterTextLengthMax;
	}
}
