/*
 * Persists three debug settings for talk events in PlayerPrefs under fixed "DebugOnlyFlags/" keys,
 * so they survive restarts. Each getter reads the stored int straight back, while each setter
 * checks the value before writing: undefined enum values become Default and the id is clamped.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// デバッグ用フラグ.
/// </summary>
public static class DebugOnlyFlags
{
	/// <summary>
	/// トークイベントの起動切り替え.
	/// </summary>
	public enum TalkEventStartup
	{
		Default,
		ForceOff,
		ForceOnById,
	}

	public enum TalkEventNotClearOnly
	{
		Default,
		AlwaysPlay,
	}

	public static TalkEventStartup talkEventStartupSwitch
	{
		get
		{
			return (TalkEventStartup)PlayerPrefs.GetInt("DebugOnlyFlags/TalkEventStartupSwitch", (int)TalkEventStartup.Default);
		}
		set
		{
			var valCopy = value;
			// An int cast to the enum outside its members, such as (TalkEventStartup)7, fails
			// IsDefined and is stored as Default instead.
			if (Enum<TalkEventStartup>.IsDefined(value) == false)
			{
				valCopy = TalkEventStartup.Default;
			}
			PlayerPrefs.SetInt("DebugOnlyFlags/TalkEventStartupSwitch", (int)valCopy);
		}
	}

	public static TalkEventNotClearOnly talkEventNotClearOnly
	{
		get
		{
			return (TalkEventNotClearOnly)PlayerPrefs.GetInt("DebugOnlyFlags/TalkEventNotClearOnly", (int)TalkEventNotClearOnly.Default);
		}
		set
		{
			var valCopy = value;
			if (Enum<TalkEventNotClearOnly>.IsDefined(value) == false)
			{
				valCopy = TalkEventNotClearOnly.Default;
			}
			PlayerPrefs.SetInt("DebugOnlyFlags/TalkEventNotClearOnly", (int)valCopy);
		}
	}

	public static int talkEventStartupId
	{
		get
		{
			return (PlayerPrefs.GetInt("DebugOnlyFlags/TalkEventStartupId", 1));
		}
		set
		{
			int valCopy = value;
			// Keeps the id in 1..999999: setting 0 stores 1, and setting 1000000 stores 999999.
			valCopy = Mathf.Clamp(valCopy, 1, 999999);
			PlayerPrefs.SetInt("DebugOnlyFlags/TalkEventStartupId", valCopy);
		}
	}
}
