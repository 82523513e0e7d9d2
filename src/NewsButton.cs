/*
 * News list button: setting text updates the label, and IsColliderEnable toggles the BoxCollider
 * and grays the background. A click is forwarded to target as OnClickNewsButton, with this
 * GameObject as the argument.
 */
using UnityEngine;
public class NewsButton : MonoBehaviour
{
	public Tween	tween;
	public UILabel	nameLabel;
	public UISprite	backGround;
	public GameObject	target;
	private string		_text;
	private bool		isColliderEnable;

	public string	text{
		set {
			_text = value;
			nameLabel.text = _text;
		}
		get {
			return _text;
		}
	}

	public bool IsColliderEnable
	{
		get { return isColliderEnable; }
		set { 
			// Requires a BoxCollider on the same GameObject.
			GetComponent<BoxCollider>().enabled = value;
			backGround.color = value ? Color.white : new Color( 0.5f, 0.5f, 0.5f, 1.0f );
			isColliderEnable = value;
		}
	}


	void OnClickNewsButton()
	{
		// target must be assigned before a click arrives.
		target.SendMessage( "OnClickNewsButton", gameObject );
	}
}
