using System;

/// <summary>
/// Formats durations with localized strings taken from the global object's home string list.
/// </summary>
public static class TimeUtil
{
	private static GlobalObject go { get { return GlobalObject.instance; } }
	public static string GetTimeString(int seconds)
	{
		// Strictly greater than: exactly 86400 falls through to hours (24), and exactly 3600 falls
		// through to minutes (60).
		if (86400 < seconds)
		{
			// 1일 이상 0일.
			return string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.System_Day), seconds / 86400);
		}
		if (3600 < seconds)
		{
			// 1시간 이상 0시간.
			return string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.System_Hour), seconds / 3600);
		}
		// 1분 이상 0분.
		return string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.System_Minute), UnityEngine.Mathf.Max(0, seconds / 60));
	}

	public static string GetPastTimeString(int seconds)
	{
		return string.Format("{0}{1}", GetTimeString(seconds), go.homeStringList.GetString(HomeGenericDialogEnum.System_Before));
	}

	public static string GetRemainTimeString(int seconds)
	{
		return string.Format("{0}{1}", go.homeStringList.GetString(HomeGenericDialogEnum.System_Rest), GetTimeString(seconds));
	}

	/// <summary>
	/// Accepts only timestamps within the fixed bounds below, inclusive at both ends.
	/// </summary>
	public static bool isValidTime(int unixTime)
	{
		//turn [52] {"2013-01-01 00:00:00","1356966000"}
		if (unixTime < 1356966000)
		{
			return false;
		}
		// 2038-01-01 00:00:00 UTC, the last new year an int unix time reaches.
		if (unixTime > 2145916800)
		{
			return false;
		}
		return true;
	}

	public static int GetNowTime()
	{
		var utc = DateTime.UtcNow;
		return GetUnixTime(utc);
	}

	/// <summary>
	/// The epoch is built without a Kind. Subtraction ignores Kind, so the caller must pass a UTC
	/// value.
	/// </summary>
	public static int GetUnixTime(System.DateTime dateTimeUTC)
	{
		//1970년 1월 1일 0시 0분 0초 UTC (이하 UNIXTIME ) 이후 지난 시간을 초(Sec)단위로 바로 확인 할 수 있는 구하기 입니다.
		return((int)Math.Floor((dateTimeUTC - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds));	
	}

	public static System.DateTime GetDateTimeUTC(int unixTime)
	{
		DateTime dateTime = new DateTime(1970,1,1,0,0,0);
		return dateTime.AddSeconds(unixTime);
	}
}
