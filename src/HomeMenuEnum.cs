/// <summary>
/// Menu text keys: telops at widely spaced explicit values from 0 to 1700, with the birthday dialog
/// keys after Telop_Eula at 1201 to 1203.
/// </summary>
public enum HomeMenuEnum
{
	// メッセージ
	Telop_Menu = 0,
	Telop_Infomation = 100,
	Telop_News = 200,
	Telop_Option = 400,
	Telop_Help = 500,
	Telop_Serial = 600,
	Telop_Rename = 700,
	Telop_Transfer = 800,
	
	Telop_Eula = 1200,
	Title_Eula_BirthDayDialog,
	Mes_Eula_BirthDatDialog,
	Mes_Eula_NoInputBirthDay,
	
	Title_PolicyButtonLabel = 1210,
	
	Telop_PurchaseHistory = 1700,
}
