/// <summary>
/// Two keys: Telop takes 0 and Dialog is set to 100.
/// </summary>
public enum HomeArenaTicketShopEnum
{
	Telop,
	Dialog = 100,
}
