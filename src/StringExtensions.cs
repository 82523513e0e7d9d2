/*
 * String helpers for display and parsing: full-width numerals, dotted 3-3-3 ids, trimming, line
 * wrapping, character counting and LitJson deserialization.
 */
using LitJson;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public static class StringExtensions
{
	public static string ToBigNumber(this string s)
	{
		StringBuilder stringBuilder = new StringBuilder(s);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			if (stringBuilder[i] >= '0' && stringBuilder[i] <= '9')
			{
				// Maps each ASCII digit to its full-width form by indexing the table with the
				// digit's offset from '0'. Characters other than digits and . - + stay unchanged.
				stringBuilder[i] = "０１２３４５６７８９"[(int)(stringBuilder[i] - '0')];
			}
			else if (stringBuilder[i] == '.')
			{
				stringBuilder[i] = '．';
			}
			else if (stringBuilder[i] == '-')
			{
				stringBuilder[i] = '－';
			}
			else if (stringBuilder[i] == '+')
			{
				stringBuilder[i] = '＋';
			}
		}
		return stringBuilder.ToString();
	}

	public static string AddUserIdPeriod(this string s)
	{
        // Needs at least nine characters or Substring throws, and characters after the ninth are
        // dropped, so 123456789 becomes 123.456.789.
        return s.Substring(0, 3) + "." + s.Substring(3, 3) + "." + s.Substring(6, 3);
    }

    public static string DeleteUserIdPeriod(this string s)
	{
		return s.Replace(".", string.Empty);
	}

	public static string RemoveFromLast(this string s, int length)
	{
		return s.Remove(s.Length - length, length);
	}

	public static string ToMultiline(this string s, int lineLength)
	{
		string text = string.Empty;
		while (!string.IsNullOrEmpty(s))
		{
			int num = Mathf.Min(s.Length, lineLength);
			// Every line ends with a newline, the last one included, so abcde with length 2 gives
			// ab, cd and e, each followed by a newline.
			text = text + s.Substring(0, num) + "\n";
			s = s.Remove(0, num);
		}
		return text;
	}

	public static T JsonToObject<T>(this string json)
	{
		try
		{
			return JsonMapper.ToObject<T>(json);
		}
		catch (Exception ex)
		{
			Exception innerException = ex;
			Exception ex2 = new Exception(
				string.Concat(new string[]
				{
					"JsonMapper.ToObject<",
					typeof(T).FullName,
					"> failed to parse string.\nsource = '",
					json,
					"'"
				}), innerException);
		}
		// Reached only when the mapper throws, so a failed parse yields default(T).
		return default(T);
	}

	public static bool IsNullOrEmpty(this string s)
	{
		return string.IsNullOrEmpty(s);
	}

	public static int NumberOf(this string s, char c)
	{
		int num = 0;
		int num2 = s.Length;
		for (int i = 0; i < num2; i++)
		{
			if (s[i] == c)
			{
				num++;
			}
		}
		return num;
	}
}
