/// <summary>
/// Telop at 0 and Mes_AlreadyRegist at 100.
/// </summary>
public enum HomeFriendSearchIdEnum
{
	Telop = 0,
	Mes_AlreadyRegist = 100,
}
