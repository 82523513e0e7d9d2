/// <summary>
/// Report text keys in explicit blocks; Title_PlateReward starts at 50, so Title_PlateLevel is 51
/// and Format_PlateProgress is 52, and the time keys sit at 70 to 73.
/// </summary>
public enum HomeHunterReportEnum
{
	Telop_Top = 0,
	Title_PlateReward = 50,
	Title_PlateLevel,
	Format_PlateProgress,
	
	Time_PlateLimitDays = 70,
	Time_PlateLimitHours = 71,
	Time_PlateLimitMinutes = 72,
	Time_PlateLimitSeconds = 73,
	
	Title_HeaderName = 100,
	Title_CategoryNameDaily = 150,
	Title_CategoryNameWeekly,
	
	Title_RewardDialog = 200,
	Mes_GetRewardBody = 201,
	Mes_WarningMessage = 202,
	Label_RewardDialogUnitLvFormat = 210,
	
	Label_Limit = 250,
}
