/// <summary>
/// Mission event kinds Normal 0 and Guerrilla 1; Max is 2, their count.
/// </summary>
public enum HunterMissionEvent
{
	Normal,
	Guerrilla,
	Max
}
