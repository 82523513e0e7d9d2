/// <summary>
/// Aura book edit text keys in blocks from 0 to 400; every key except Telop (0) has its value
/// written out.
/// </summary>
public enum HomeEditAuraBookEnum
{
	Telop,
	Dialog = 100,
	
	Title_NotSetAuraBook = 200,
	Mes_NotSetAuraBookCount = 201,
	Mes_NotSetAuraBook = 202,
	
	Mes_CurrentPossess = 300,
	
	Title_Confirm_SellAuraBook = 350,
	Mes_Confirm_SellAuraBook = 351,
	
	Mes_SellNumAuraBook = 400,
}
