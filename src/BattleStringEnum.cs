/// <summary>
/// Battle text keys (HomeStringList.ContentsType.Battle), one hundred per group like the
/// Home*Enum files: battle screen 0, skills 100, friend summons 200, treasure boxes 300, bonuses
/// 400, sub deck changes 500.
/// </summary>
public enum BattleStringEnum
{
	// バトル画面
	Manager_Hierarchy = 0,
	Manager_DefeatYourOpponent,
	Manager_ProtectGoal,
	Manager_ProtectLeader,
	Manager_Protect,
	Manager_Survive,
	Manager_TermsOfAvailability,
	Manager_AbandonMission,
	Manager_NotToContinue,
	Manager_Swoon,
	Manager_NoDamage,

	// スキル
	Mes_ManagerSkill_Cooperation = 100,

	// フレンド召喚
	Mes_ManagerSummonFriend_Summons = 200,
	Mes_SummonFriend_Remaining,

	// 宝箱
	Mes_TouchTreasureBox = 300,
	Mes_GetTreasure,
	Mes_Treasure_Unit,
	Mes_Treasure_AuraBook,

	// ボーナス
	Bonus_Ring = 400,

	// サブデッキ
	ChangeConfirm = 500,
	ChangeConfirm2,
}
