/// <summary>
/// Three telop keys at 0 to 2, and Mes_Stat_Disable set to 300.
/// </summary>
public enum HomeAuraBookViewEnum
{
	Telop_View,
	Telop_Select,
	Telop_Sell,
	Mes_Stat_Disable = 300,
}
