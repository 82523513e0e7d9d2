/*
 * Shuffles a list in place with a Fisher–Yates pass, swapping each position from the end with a
 * random index at or below it.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
	public static void Shuffle<T>(this List<T> list)
	{
		Random rand = new Random();
		int num = list.Count;
		while (num > 1)
		{
			num--;
			int index = rand.Next(num + 1);
			T value = list[index];
			list[index] = list[num];
			list[num] = value;
		}
	}
}
