/*
 * Debug logging helpers that exist only when DEBUG_ROM is defined; the Conditional attribute
 * strips calls elsewhere, argument evaluation included. LogInternal keeps an in-memory list capped
 * at max entries, Load refills that list from JSON in PlayerPrefs, and Init hooks Unity's log
 * callback.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;

public static class DebugLog
{
    public enum LogType
    {
        Normal,
        Warning,
        Error,
    }

    public const int max = 1000;

    private const int MAX_LENGTH = 32768/3;

    private static bool init = false;

    public static List<string> texts = new List<string>();

	[Conditional("DEBUG_ROM")]
	public static void Init()
	{
        // The flag keeps the handler from being attached twice on repeated calls.
        if (init) return;
		init = true;

		UnityEngine.Application.logMessageReceived += delegate (string condition, string stackTrace, UnityEngine.LogType type) {
            switch (type)
            {
            case UnityEngine.LogType.Log:
                break;
            case UnityEngine.LogType.Warning:
                break;
            // Only exceptions raise the assertion; the other log types do nothing.
            case UnityEngine.LogType.Exception:
                GlobalObject.instance.Assertion();
                break;
            }
        };
	}

    [Conditional("DEBUG_ROM")]
    public static void LogInternal(object message, LogType logType = LogType.Normal)
    {
        string s = message.ToString();
        // Drops the oldest entry once full, so the list stays at 1000 lines.
        if (texts.Count == max) {
            texts.RemoveAt(0);
        }
        texts.Add(s);
    }

	[Conditional("DEBUG_ROM")]
	public static void Log(object message)
	{
	}

	[Conditional("DEBUG_ROM")]
	public static void LogError(object message)
	{
	}

	[Conditional("DEBUG_ROM")]
	public static void LogWarning(object message)
	{
	}

	[Conditional("DEBUG_ROM")]
	public static void LogException(System.Exception e)
	{
	}

	[Conditional("DEBUG_ROM")]
	public static void Save()
	{
	}

	[Conditional("DEBUG_ROM")]
	public static void Load()
	{
        texts = null;
        try
        {
			string s = UnityEngine.PlayerPrefs.GetString("DebugLog");
            texts = LitJson.JsonMapper.ToObject<List<string>>(s);
        }
        catch (System.Exception)
        {
        }
        // Missing or unparseable saved data leaves texts null, so an empty list replaces it.
        if (texts == null)
        {
            texts = new List<string>();
        }
	}
}
