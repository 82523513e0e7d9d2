/// <summary>
/// Arena screen text keys, with Mes_FromToRank at 0 and the rest in blocks that start at round
/// values from 200 to 1500. A member without a value is one more than the member before it, so each
/// block fills upward from its explicit start.
/// </summary>
public enum HomeArenaEnum
{
	Mes_FromToRank,
	Category_Start = 200,
	/// <summary>
	/// Category_Card shares 200 with Category_Start, so Category_FP is 201 and Category_NorGem is
	/// 206.
	/// </summary>
	Category_Card = Category_Start,
	Category_FP,
	Category_Jenny,
	Category_Jewel,
	Category_SpGem,
	Category_RareGem,
	Category_NorGem,
	Title_Reward = 300,
	Title_NoJoin,
	
	
	Title_Floor = 500,
	Mes_Floor_Unit,
	Title_Rank,
	Mes_Rank_Unit,
	
	Mes_NextReward = 600,
	
	Title_RuleExhibition = 700,
	Mes_RuleExhibition,
	
	// クリア画面
	Mes_ExpClearSubject = 800,
	Mes_DialogClearSubject,
	Mes_VictoryOrDefeat,
	
	Mes_NoItHasBeenHeld = 900,
	Mes_ScheduledDate,
	Mes_RankingInAggregate,
	Mes_RankingCheck,
	
	Mes_ManyDaysAfter = 1000,
	Mes_ManyHoursAfter,
	Mes_WhatMoreMinutes,
	Mes_ManySecondsAfter,
	
	Mes_HeldExit = 1100,
	Mes_InformationAcquisitionFailure,
	Mes_CompetitionPoint,
	Mes_BattleResults,
	Mes_ResultsNotReflected,
	
	// 模擬戦
	Mes_MockBattle = 1200,
	Mes_Challenging,
	Mes_TitleWin,

	Mes_ReachingRewardJewel = 1300,
	Mes_ReachingRewardJenny,
	Mes_ReachingRewardFP,
	Mes_ReachingRewardGemNomal,
	Mes_ReachingRewardGemRare,
	Mes_ReachingRewardSpecialGem,

	/// <summary>
	/// No new start value here, so Mes_ReachingReward is 1306, one past
	/// Mes_ReachingRewardSpecialGem (1305), and Mes_RankingAnnouncement is 1309.
	/// </summary>
	Mes_ReachingReward,
	Mes_CheckMatchResults,
	Mes_OpponentSearch,
	Mes_RankingAnnouncement,

	Reward_NecessaryPoint = 1400,
	Reward_Remuneration,

	Ranking_FloorClearAnnouncement = 1500,
	Telop_FloorClearAnnouncement,
	Telop_TournamentCompletionAnnouncement,
	Telop_CompetitionPointBonus,
}
