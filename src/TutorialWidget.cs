/*
 * Marks UI widgets as a tutorial-controlled button that can be shown enabled or disabled. Once
 * TutorialController reports ready, the component registers itself, and it unregisters on destroy.
 * Toggling isEnable recolors the widgets and switches the UIButtonMessage on or off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialWidget : MonoBehaviour
{
	public enum Type
	{
		BasicButton,
	}

	public Type type;
	public UIButtonMessage message;
	public bool isUseColor;

	public string handleName = string.Empty;
	public List<UIWidget> widgets = new List<UIWidget>();

	[SerializeField]
	private bool mIsEnable = true;
	public bool isEnable
	{
		get
		{
			return mIsEnable;
		}
		set
		{
			// Assigning the current value returns early, so Apply runs only on an actual change.
			if (mIsEnable == value)
				return;

			mIsEnable = value;
			Apply();
		}
	}

	private Dictionary<UIWidget, Color> defaultColors = new Dictionary<UIWidget, Color>();

	static Color colorEnable = Color.white;
	static Color colorDisable = Color.grey;

	void Awake()
	{
		if (!isUseColor)
			return;

		// Default colors are captured only here and only when isUseColor is set; widgets without a
		// captured color keep their color in ApplyBasic.
		defaultColors = new Dictionary<UIWidget, Color>();
		for (int i = 0; i < widgets.Count; i++)
		{
			defaultColors.Add(widgets[i], widgets[i].color);
		}
	}

	IEnumerator Start()
	{
		while (!TutorialController.isReady)
			yield return null;

		TutorialController.instance.Register(this);
	}

	void OnDestroy()
	{
		TutorialController.instance.Unregister(this);
	}

	void OnValidate()
	{
		// Null entries are removed in place, and the index advances only when nothing was removed.
		for (int i = 0; i < widgets.Count;)
		{
			if (widgets[i] == null)
				widgets.RemoveAt(i);
			else
				i++;
		}
		Apply();
	}

	public void Apply()
	{
		switch (type)
		{
			case Type.BasicButton:
				ApplyBasic();
				break;
		}
	}

	public static TutorialWidget CreateBasic(Transform target, string handleName)
	{
		return CreateBasic(target.gameObject, handleName);
	}

	public static TutorialWidget CreateBasic(GameObject target, string handleName)
	{
		var w = target.AddComponent<TutorialWidget>();
		w.handleName = handleName;
		w.type = Type.BasicButton;
		w.widgets = target.GetComponentsInChildren<UIWidget>().ToList();
		w.message = target.GetComponent<UIButtonMessage>();
		return w;
	}

	void ApplyBasic()
	{
		foreach (var i in widgets)
		{
			if (isUseColor)
			{
				if (defaultColors.ContainsKey(i))
				{
					var defaultColor = defaultColors[i];
					var enableColor = isEnable ? colorEnable : colorDisable;

					// The stored color is tinted rather than replaced: (1, 0.8, 0.6) shown
					// disabled becomes (0.5, 0.4, 0.3) with grey.
					i.color = defaultColor * enableColor;
				}
			}
			else
			{
				i.color = isEnable ? colorEnable : colorDisable;
			}
		}

		if (message != null)
		{
			message.enabled = isEnable;
		}
	}
}
