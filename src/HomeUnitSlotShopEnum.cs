/// <summary>
/// Unit slot shop entries: Telop at 0, Dialog at 100.
/// </summary>
public enum HomeUnitSlotShopEnum
{
	Telop,
	Dialog = 100 // 0x00000064
}
