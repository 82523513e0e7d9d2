/// <summary>
/// Arena period state. GlobalObject.GetArenaStat gives Wait before the open time, Open until the
/// close time and Close otherwise. Aggregate (ranking being counted) and Result (ranking shown)
/// are handled by HomeManagerArena but GetArenaStat does not return them.
/// </summary>
public enum ArenaState
{
	Close,			// 開催なし
	Wait,			// 開催前
	Open,			// 開催中
	Aggregate,		// 集計中
	Result,			// 結果発表
}
