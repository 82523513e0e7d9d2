// Stand-in for UnityEngine's Gradient and its colour/alpha keys: blended colour lookup over time 0..1.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = Sorted(colorKeys, k => k.time);
			m_AlphaKeys = Sorted(alphaKeys, k => k.time);
		}

		public Color Evaluate(float time)
		{
			Color c = Lookup(m_ColorKeys, time, k => k.time, k => k.color, Color.white, Color.LerpUnclamped);
			c.a = Lookup(m_AlphaKeys, time, k => k.time, k => k.alpha, 1f, Mathf.LerpUnclamped);
			return c;
		}

		static T[] Sorted<T>(T[] keys, Func<T, float> timeOf)
		{
			T[] copy = (T[])(keys ?? new T[0]).Clone();
			Array.Sort(copy, (p, q) => timeOf(p).CompareTo(timeOf(q)));
			return copy;
		}

		static V Lookup<T, V>(T[] keys, float time, Func<T, float> timeOf, Func<T, V> valueOf, V none, Func<V, V, float, V> lerp)
		{
			if (keys.Length == 0) return none;
			if (time <= timeOf(keys[0])) return valueOf(keys[0]);
			for (int i = 1; i < keys.Length; i++)
			{
				float t1 = timeOf(keys[i]);
				if (time > t1) continue;
				float t0 = timeOf(keys[i - 1]);
				return lerp(valueOf(keys[i - 1]), valueOf(keys[i]), t1 > t0 ? (time - t0) / (t1 - t0) : 1f);
			}
			return valueOf(keys[keys.Length - 1]);
		}
	}
}
