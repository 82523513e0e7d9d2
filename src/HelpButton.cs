/*
 * A labelled help button that passes its own GameObject with the click, so the target can tell
 * which button was pressed. index is only stored, for callers to read.
 */
using UnityEngine;


public class HelpButton : MonoBehaviour {

	public Tween tween;
	public UILabel nameLabel;
	public GameObject target;
	
	private int _index;
	private string _text;
	
	#region property
	public int index
	{
		get { return _index; }
		set
		{
			_index = value;
		}
	}
	
	public string text
	{
		get { return _text; }
		set
		{
			_text = value;
			nameLabel.text = _text;
		}
	}
	#endregion
	
	private void OnClickHelpButton()
	{
		target.SendMessage("OnClickHelpButton", gameObject);
	}
}
