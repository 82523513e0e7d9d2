/// <summary>
/// Dungeon categories; None is -1 so that Daily starts at 0.
/// </summary>
public enum DungeonCategory
{
	None = -1,
	Daily,			// 日課
	Guerrilla,		// ゲリラ
	Story, 			// ストーリー
	Subdue,			// 討伐
	Defense,		// 防衛
	BodyGuard,		// 用心棒
	Advent,			// 降臨
}
