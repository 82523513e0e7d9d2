/*
 * Wraps System.Enum's static methods in a generic class so the enum is given as a type argument
 * rather than through typeof. The nested Iterator steps through the values in the order
 * Enum.GetValues returns them and wraps at both ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class Enum<T>
{
	public static string[] GetNames()
	{
		return Enum.GetNames(typeof(T));
	}

	public static T Parse(string val)
	{
		return (T)Enum.Parse(typeof(T), val);
	}

	public static bool TryParse(string val, out T result)
	{
		bool flag = false;
		result = default(T);
		// Any exception from Parse is swallowed and reported as false, leaving result at
		// default(T).
		try
		{
			result = Parse(val);
			flag = true;
		}
		catch {}
		return flag;
	}

	public static T SafeParse(string val, T failsafe)
	{
		var value = failsafe;
		if (TryParse(val, out value))
			return value;
		else
			return failsafe;
	}

	public static IList<T> GetValues()
	{
		IList<T> list = new List<T>();
		foreach (object val in Enum.GetValues(typeof(T)))
		{
			list.Add((T)val);
		}
		return list;
	}

	public static bool IsDefined(object val)
	{
		return Enum.IsDefined(typeof(T), val);
	}

	public static Type GetUnderlyingType()
	{
		return Enum.GetUnderlyingType(typeof(T));
	}

	public static int Count
	{
		get
		{
			return GetValues().Count;
		}
	}

	public class Iterator
	{
		IList<T> values;

		public Iterator()
		{
			values = Enum<T>.GetValues();
		}

		public T Next(T val)
		{
			return Get(val, values, 1);
		}

		public T Preview(T val)
		{
			return Get(val, values, -1);
		}

		public static T GetNext(T val)
		{
			var values = Enum<T>.GetValues();
			return Get(val, values, 1);
		}

		public static T GetPreview(T val)
		{
			var values = Enum<T>.GetValues();
			return Get(val, values, -1);
		}

		static T Get(T val, IList<T> values, int delta)
		{
			int count = values.Count;
			int index = values.IndexOf(val);
			// Adding count keeps the sum non-negative: with three values, index 0 and delta -1
			// give (0+3-1)%3=2, wrapping to the last value. A value that is not found has index
			// -1, so Next yields the first value.
			index = (index + count + delta) % count;
			return values[index];
		}
	}
}
