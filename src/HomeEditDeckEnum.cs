/// <summary>
/// Text keys: telops 0 to 3, filter labels 100–101, deck window labels 200–202.
/// </summary>
public enum HomeEditDeckEnum
{
	// メッセージ
	Telop = 0,
	Team,
	Telop_Swipe,
	ArenaTeam,
	
	Filter_Off = 100,
	Filter_On,

	DeckWindow_Team = 200,
	DeckWindow_LeaderSkill,
	DeckWindow_FriendSkill,
}
