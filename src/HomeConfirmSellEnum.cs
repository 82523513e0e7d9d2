/// <summary>
/// Telop at 0 and Dialog at 100, as in the shop enums.
/// </summary>
public enum HomeConfirmSellEnum
{
	Telop,
	Dialog = 100,
}
