/// <summary>
/// Purchase history dialog enum with one member, Mes_JewelryHistory, at 0.
/// </summary>
public enum HomePurchaseHistoryDialogEnum
{
	Mes_JewelryHistory
}
