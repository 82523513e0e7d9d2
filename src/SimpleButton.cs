/*
 * On Awake, finds the first sprite and label beneath itself and its button message component, so
 * setting color tints sprite and label together.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour
{
	[HideInInspector]
	public UISprite bg;

	[HideInInspector]
	public UILabel label;

	[HideInInspector]
	public UIButtonMessage buttonMessage;

	private void Awake()
	{
		bg = GetComponentInChildren<UISprite>();
		label = GetComponentInChildren<UILabel>();
		buttonMessage = GetComponent<UIButtonMessage>();
	}

	public Color color
	{
		set
		{
			bg.color = value;
			label.color = value;
		}
	}
}
