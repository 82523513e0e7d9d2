/// <summary>
/// How a limit value is compared: exact match, at most, or at least.
/// </summary>
public enum DungeonLimitedSign
{
	Equal = 0,		// 完全に等しい
	AndLess,		// 設定値以下
	AndOver,		// 設定値以上
}
