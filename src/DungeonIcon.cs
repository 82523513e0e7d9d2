/// <summary>
/// Dungeon icons; None is -1 and Daily starts at 0, so inserting a member renumbers all that
/// follow.
/// </summary>
public enum DungeonIcon
{
	None = -1,
	Daily,			// 日課（ミッション系）
	Guerrilla,		// ゲリラ
	Jenny,			// ジェニー
	Subdue,			// 討伐
	Advent,			// 降臨
	Nightmare,		// 悪夢
	Hell,			// 地獄
	Darkness,		// 闇
	Limited,		// 限界
	Jewel,			// ジュエル
	Exp,			// 経験値
	DailyNightmare,	// 悪夢（ミッション系）
	LP,				// メダル
	Beginner,		// 初級
}
