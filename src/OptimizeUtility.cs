using UnityEngine;

public static class OptimizeUtility {

	/// <summary>
	/// 値の変更チェック
	/// </summary>
	/// <remarks>
	/// 変更に対しては比較値でのEqualsによる比較に依存するので、ToString等の文字列化して比較する方が早い場合もあります
	/// </remarks>
	/// <param name="label">デバグ的なログ用に使用するタグ</param>
	/// <param name="field">比較値</param>
	/// <param name="value">比較される値</param>
	public static bool TrySet<T>( string label, ref T field, T value ) {
		// A null field is compared safely; label is not used.
		if ( object.Equals( field, value ) ) return false;
		field = value;
		return true;
	}

}
