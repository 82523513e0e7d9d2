/*
 * Tracks whether one label's text, after m_selectChar is removed, has a length inside the
 * inclusive min–max range, and exposes the result through isPressOk for InputEnterButtonReceiver
 * or InputEnterCode to poll. The check reruns only when the stripped length changes, and inverted
 * bounds are swapped in place first.
 */
using System;
using UnityEngine;

public class InputEnterButtonServer : MonoBehaviour
{
	public UILabel m_inputAgeLabel;

	public int m_enterTextLengthMin;

	public int m_enterTextLengthMax;

	private string m_inputAgeText;

	private bool m_isPressOk;

	public string m_selectChar = string.Empty;

	/// <summary>
	/// Starts at -1 so the first Update always computes isPressOk.
	/// </summary>
	private int m_inputLength = -1;

	public bool isPressOk
	{
		get
		{
			return this.m_isPressOk;
		}
		set
		{
			this.m_isPressOk = value;
		}
	}

	private void Update()
	{
		this.m_inputAgeText = string.IsNullOrEmpty(this.m_selectChar) ? this.m_inputAgeLabel.text : this.m_inputAgeLabel.text.Replace(this.m_selectChar, string.Empty);
		if (this.m_inputAgeText.Length == this.m_inputLength)
		{
			return;
		}
		this.m_inputLength = this.m_inputAgeText.Length;
		this.isPressOk = this.isEnterOn(this.m_inputAgeText);
	}

	private bool isEnterOn(string text)
	{
		if (this.m_enterTextLengthMin > this.m_enterTextLengthMax)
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
