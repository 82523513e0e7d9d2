/// <summary>
/// Version check message entries at 100 and 101.
/// </summary>
public enum VersionCheckEnum
{
	Mes_GetFriendPoint = 100, // 0x00000064
	Mes_ProposeFriend = 101 // 0x00000065
}
