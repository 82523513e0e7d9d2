/*
 * Wraps int, float and bool parsing two ways: SafeParse returns a caller-given fallback when
 * parsing fails, while TryParse returns a nullable that is null on failure, so null or malformed
 * input never throws.
 */
using UnityEngine;

namespace ParseUtil {
	public static class Int {
		/// <summary>
		/// int.TryParse rejects null input, so SafeParse(null, 5) gives 5.
		/// </summary>
		public static int SafeParse( string s, int failsafe ) { int v = 0; if ( !int.TryParse( s, out v ) )return failsafe; return v; }
		public static int? TryParse( string s ) { int v = 0; if ( int.TryParse( s, out v ) )return v; return null; }
	}
	public static class Float {
		public static float SafeParse( string s, float failsafe ) { float v = 0; if ( !float.TryParse( s, out v ) )return failsafe; return v; }
		public static float? TryParse( string s ) { float v = 0; if ( float.TryParse( s, out v ) )return v; return null; }
	}
	public static class Bool {
		public static bool SafeParse( string s, bool failsafe ) { bool v = false; if ( !bool.TryParse( s, out v ) )return failsafe; return v; }
		public static bool? TryParse( string s ) { bool v = false; if ( bool.TryParse( s, out v ) )return v; return null; }
	}
}
