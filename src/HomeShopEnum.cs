/// <summary>
/// Shop enum with one member, Telop, at 0.
/// </summary>
public enum HomeShopEnum
{
	Telop
}
