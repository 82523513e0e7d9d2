/// <summary>
/// Entries in blocks from 0, 10, 50, 60, 70, 80 and 90, with unnumbered members counting up; e.g.
/// LimitTime_ZeroSecond is 74 and NotMeetLimitedCondition is 91.
/// </summary>
public enum HomeTreasureHunterEnum
{
	Format_LayerName,
	/// <summary>
	/// Counting up from 10, Label_UnLockInfoFormat ends this block at 18.
	/// </summary>
	Telop_PageTop = 10, // 0x0000000A
	Label_PageTopDungeonInfoFormat,
	Label_PageTopStageLeyerNumInfo,
	Label_TreasureHunterCloseInfo,
	Title_TreasureUnLockDialog,
	Msg_TreasureUnLockDialog,
	Title_TreasureUnLockConfirmDialog,
	Msg_TreausreUnLockConfirmDialog,
	Label_UnLockInfoFormat,
	Title_RuleWindow = 50, // 0x00000032
	Telop_PageTreasureList = 60, // 0x0000003C
	LimitTime_Days = 70, // 0x00000046
	LimitTime_Hours,
	LimitTime_Minutes,
	LimitTime_Seconds,
	LimitTime_ZeroSecond,
	MissionButton = 80, // 0x00000050
	NotMeetTreasureHunterCondition = 90, // 0x0000005A
	NotMeetLimitedCondition
}
