/*
 * Reads a setting from an environment variable and uses the caller's default when the variable is
 * unset.
 */
using System;

/// <summary>
/// 実行時の設定。環境変数から読み、無ければコードの既定値を使う。
/// </summary>
public static class GameSettings
{
	public static string Get(string name, string defaultValue)
	{
		string value = Environment.GetEnvironmentVariable(name);
		// An empty value counts as unset.
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}
}
