/*
 * Validates birthdays: it parses an eight-digit year-month-day string, checks whether a given age
 * has been reached, and limits a birthday to the last 101 years.
 */
using System;
using System.Globalization;

public static class InputAgeChecker
{
	public static bool isAgeCheck(DateTime birthDay, int isAge)
	{
		DateTime dateTime = DateTime.Now;
		// Places today's day-of-year inside the birth year, so a birthday later in that year than
		// this point takes one off the plain year difference.
		DateTime t = new DateTime(birthDay.Year, 1, 1);
		t = t.AddDays((double)(dateTime.DayOfYear - 1));
		return isAge <= dateTime.Year - birthDay.Year + ((birthDay <= t) ? 0 : (-1));
	}

	public static bool isAgeLimitCheck(DateTime birthDay)
	{
		bool flag = false;
		bool flag2 = false;
		DateTime now = DateTime.Now;
		DateTime value = now.AddYears(-101);
		int num = DateTime.Compare(DateTime.Now, birthDay);
		flag = (num >= 0);
		num = DateTime.Compare(value, birthDay);
		flag2 = (num < 0);
		// True only when the birthday is not after now and is strictly later than the moment 101
		// years ago.
		return flag && flag2;
	}

	public static bool Parse(string time, out DateTime dTime)
	{
		return DateTime.TryParseExact(time, "yyyyMMdd", (IFormatProvider)DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out dTime);
	}
}
