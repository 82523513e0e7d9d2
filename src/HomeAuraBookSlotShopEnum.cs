/// <summary>
/// Same layout as the arena ticket shop: Telop 0, Dialog 100.
/// </summary>
public enum HomeAuraBookSlotShopEnum
{
	Telop,
	Dialog = 100,
}
