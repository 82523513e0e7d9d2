/// <summary>
/// Hunter mission text keys, nearly all with explicit values: telops at 0, 1, 5 and 6, time and
/// button labels 10–14, limit labels 20–26, comparison and switch labels 30–34, SpendAura 40.
/// </summary>
public enum HomeHunterMissionEnum
{
	Telop_HunterMissionTop = 0,
	Telop_HunterMissionSelect,
	Telop_HunterMissionReward = 5,
	Telop_HunterMissionRewardAchieve = 6,
	Button_RestDay = 10,
	Button_RestHour = 11,
	Button_RestMinute = 12,
	Button_RestSecond = 13,
	Button_None = 14,
	Button_LimitTypeNone = 20,
	Button_LimitTypeMulti = 21,
	Button_LimitedCategoryType = 22,
	Button_LimitedCategoryCost = 23,
	Button_LimitedCategoryAttr = 24,
	Button_LimitedCategoryRare = 25,
	Button_LimitedCategoryNoTitle = 26,
	Button_Equal = 30,
	Button_GreaterEqual = 31,
	Button_LessEqual = 32,
	Button_Enable = 33,
	Button_Disable = 34,
	SpendAura = 40,
}
