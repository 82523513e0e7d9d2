// Stand-in for UnityEngine's Hash128: a 128-bit hash parsed from and printed as 32 hex digits.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Hash128 : IEquatable<Hash128>
	{
		uint m_u32_0;
		uint m_u32_1;
		uint m_u32_2;
		uint m_u32_3;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3; }

		public bool isValid => m_u32_0 != 0 || m_u32_1 != 0 || m_u32_2 != 0 || m_u32_3 != 0;

		public static Hash128 Parse(string hashString)
		{
			uint[] parts = new uint[4];
			string s = hashString ?? string.Empty;
			for (int i = 0; i < 32 && i < s.Length && Uri.IsHexDigit(s[i]); i++)
			{
				int d = Uri.FromHex(s[i]);
				parts[i / 8] |= (uint)d << (28 - 4 * (i % 8));
			}
			return new Hash128(parts[0], parts[1], parts[2], parts[3]);
		}

		public override string ToString() => m_u32_0.ToString("x8") + m_u32_1.ToString("x8") + m_u32_2.ToString("x8") + m_u32_3.ToString("x8");

		public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
		public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);

		public bool Equals(Hash128 other) => m_u32_0 == other.m_u32_0 && m_u32_1 == other.m_u32_1 && m_u32_2 == other.m_u32_2 && m_u32_3 == other.m_u32_3;
		public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
		public override int GetHashCode() => (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3);
	}
}
