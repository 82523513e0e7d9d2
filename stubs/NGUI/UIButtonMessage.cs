// Stand-in for NGUI's UIButtonMessage: sends functionName to its target (or itself) when the chosen input event reaches it.
using System;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	// Local addition: the sound effect of the button, a value of the game's SeName enum (its first value, none, by default).
	// The enum belongs to the game, so it is held dynamically here.
	public dynamic seName = DefaultSeName();

	static object sDefaultSeName;

	static object DefaultSeName()
	{
		if (sDefaultSeName == null)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType("SeName", false);
				if (t != null && t.IsEnum)
				{
					sDefaultSeName = Enum.ToObject(t, 0);
					break;
				}
			}
		}
		return sDefaultSeName;
	}

	protected virtual void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	protected virtual void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	protected virtual void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	protected void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				transforms[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
