// Stand-in for NGUI's UIInput: an input field whose text is kept within maxChars and shown on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int maxChars = 0;
	public string caratChar = "|";
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";
	bool mSelected = false;

	public string text
	{
		get { return mText; }
		set
		{
			string s = value ?? "";
			if (maxChars > 0 && s.Length > maxChars) s = s.Substring(0, maxChars);
			mText = s;
			if (label != null) label.text = mSelected ? mText + caratChar : mText;
		}
	}

	// The device's keyboard: the typed text, then its done submits it, and the input sends functionName with its text to
	// eventReceiver, or to itself when none is set (where a relay on the input passes it on).
	public void Submit(string typed)
	{
		text = typed;
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}

	// While selected the label shows the carat after the text.
	public bool selected
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			text = mText;
		}
	}
}
