/// <summary>
/// Six difficulty ranks from Easy at 0 to Darkness at 5; Max is 6, their count.
/// </summary>
public enum HunterMissionDifficultRank
{
	Easy,
	Normal,
	Hard,
	Nightmare,
	Hell,
	Darkness,
	Max
}
