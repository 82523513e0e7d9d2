/*
 * A thin static wrapper over UnityEngine.Random, where integer Range excludes max.
 */
using System;

public class Rnd
{
	public static int Range(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	public static float value
	{
		get
		{
			return UnityEngine.Random.value;
		}
	}
}
