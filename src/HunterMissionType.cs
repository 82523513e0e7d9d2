/// <summary>
/// Four mission types, 0 to 3; Max, 4, gives their count.
/// </summary>
public enum HunterMissionType
{
	Subdue,
	Defense,
	BodyGuard,
	Limited,
	Max
}
