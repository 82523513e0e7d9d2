/// <summary>
/// Login bonus text keys. The first is set to -1, so the format keys after it start again at 0 and
/// run to Mes_NavigatorTitleFormat_Beginner at 6.
/// </summary>
public enum HomeLoginBonusEnum
{
	Mes_NavigatorGetPresentFormat = -1,

	Mes_NavigatorNextPresentAfterDayFormat = 0,
	Mes_NavigatorNextPresentFormat,
	Mes_NavigatorTextFormat_Event,
	
	Mes_NavigatorTitleFormat_Continuation,
	Mes_NavigatorTitleFormat_Total,
	Mes_NavigatorTotalLoginFormat,
	Mes_NavigatorTitleFormat_Beginner,
	
	Telop_HomeMenuLoginCountViewer = 30,
	
	/// <summary>
	/// From 51 each name key is followed by its value format, for example Mes_JewelName 51 and
	/// Mes_JewelValueFormat 52.
	/// </summary>
	Mes_PresentFormat = 50,
	Mes_JewelName,
	Mes_JewelValueFormat,
	Mes_JennyName,
	Mes_JennyValueFormat,
	Mes_FPName,
	Mes_FPValueFormat,
	Mes_NorGemName,
	Mes_NorGemValueFormat,
	Mes_RareGemName,
	Mes_RareGemValueFormat,
	Mes_SpGemName,
	Mes_SpGemValueFormat,
	Mes_NoneName,
	Mes_NoneValueFormat,
	Mes_UnknownName,
	Mes_UnknownValueFormat,
	Mes_UnitValueFormat,
	Mes_DayValueFormat,

	Mes_MenuLoginCountDialog_TotalLoginDayValueFormat = 100,
}
