/*
 * Menu button that grays its background when disabled and, when enabled, restores the background
 * color captured in Awake.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// モードメニューボタンを管理するスクリプト
///////////////////////////////////////////////////////////////////////////////
public class NormalButton : UIButtonMessage
{
	public UILabel	textLabel;
	public UISprite	bgSprite;
	public string	pressEvent;

	public bool	_buttonEnabled = false;
	public bool	buttonEnabled {
		get { return _buttonEnabled; }
		set { _buttonEnabled = value; SetButton(); }
	}

	private Color		_orgColor;
	/// <summary>
	/// This property reads and writes the live sprite color, not _orgColor.
	/// </summary>
	public Color orgColor {
		get {
			return bgSprite.color;
		}
		set {
			bgSprite.color = value;
		}
	}

	public void SetButton()
	{
		// A gray set here is also what orgColor returns afterwards.
		bgSprite.color = _buttonEnabled ? _orgColor : Color.gray;
	}

	void Awake()
	{
		// Captured once, so setting orgColor later does not change what SetButton restores on
		// enable.
		_orgColor = orgColor;
	}

	void Start()
	{
	
	}

	void Update()
	{
	
	}
}
