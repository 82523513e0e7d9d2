/// <summary>
/// Telop at 0, then two message keys at 100 and 101.
/// </summary>
public enum HomeFriendDetailEnum
{
	Telop = 0,
	Mes_RejectFriend = 100,
	Mes_DeleteFriend,
}
