/// <summary>
/// Gacha screen text keys in blocks at round values from 0 to 450. A member without a value is one
/// more than the member before it, and some members are set to the value they would have taken
/// anyway.
/// </summary>
public enum HomeGachaEnum
{
	// 表示関連
	Telop_Menu = 0,
	Telop_Friend = 50,
	Msg_GachaOnePoint,
	Msg_PlayerHaveFriendPoint,
	Msg_ShortagePoint,
	Msg_ScoutNumInfo_Point,
	Msg_ScoutNum,
	Header_ScoutUnitTableView,
	Label_ScoutUnitTableViewBtn,
	
	/// <summary>
	/// Still counting from Telop_Friend at 50, so Title_ScoutGacha is 58 and Info_ScoutGacha is 59.
	/// </summary>
	Title_ScoutGacha,
	Info_ScoutGacha,
	
	Telop_Effect = 100,
	
	Telop_Result = 150,
	
	Msg_ResultFriendPoint = 151,
	Title_ResultFriendTitle,
	Msg_ResultGem,
	Title_ResultPremiumTitle,
	Title_ResultEventTitle,
	Title_ResultPay10Title,
	
	Telop_Premium = 200,
	
	Title_PremiumGacha,
	Info_PremiumGacha,
	Msg_GachaOneGem,
	Msg_PlayerHaveGem,
	Msg_ShortageGem,
	Msg_ScoutNumInfo_Gem,
	Header_PremiumUnitTableView,
	Label_PremiumUnitTableViewBtn,

	/// <summary>
	/// 209 is the same value this key would take implicitly after Label_PremiumUnitTableViewBtn
	/// (208).
	/// </summary>
	Msg_GachaTenGem = 209,
	
	Title_EventGacha = 250,
	Info_EventGacha,
	Header_EventUnitTableView,
	Label_EventUnitTableViewBtn,
	
	Title_GachaNotTableError = 300,
	Msg_GachaNotTableError,
	
	GachaFree = 350,
	GachaOmake,
	GachaOmakeSecret,
	GachaOmake_Unit,
	GachaOmake_Start_Bonus,
	/// <summary>
	/// GachaOmake_Jewel shares 354 with GachaOmake_Start_Bonus, so the bonus kinds run 354 to 359;
	/// one more member here would reach 360, GachaFix's value.
	/// </summary>
	GachaOmake_Jewel = GachaOmake_Start_Bonus,
	GachaOmake_Jenny,
	GachaOmake_Fp,
	GachaOmake_NormalGem,
	GachaOmake_RareGem,
	GachaOmake_SpGem,

	GachaFix = 360,
	
	Format_RestDay = 400,
	Format_RestHour,
	Format_RestMinute,
	Format_RestSecond,
	
	Title_FinalConfirmPay10 = 450,
	Msg_FinalConfirmPay10 = 451,
}
