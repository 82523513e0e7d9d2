/// <summary>
/// Telop at 0 and Dialog at 100, like the aura book slot shop.
/// </summary>
public enum HomeFriendSlotShopEnum
{
	Telop = 0,
	Dialog = 100,
}
