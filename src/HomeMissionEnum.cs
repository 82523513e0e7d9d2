/// <summary>
/// Numeric values here are keys into text data, so renumbering a member changes which text is
/// shown. Members come in ranges of a hundred, with titles and messages sharing each range.
/// </summary>
public enum HomeMissionEnum
{
	Title_TokkouChara = 100, // 0x00000064
	Mes_TokkoRare = 150, // 0x00000096
	Mes_DoubleChara_TokkouRare = 151, // 0x00000097
	Title_TokkouReplace = 200, // 0x000000C8
	Mes_TokkouReplace = 201, // 0x000000C9
	Title_TokkouAuto = 300, // 0x0000012C
	Mes_TokkouAuto = 301, // 0x0000012D
	Title_TokkouReplaceCoop = 350, // 0x0000015E
	Mes_TokkouReplaceCoop = 351, // 0x0000015F
	/// <summary>
	/// Limited_None sits just below the Limited_* block, so it must stay outside the 400–403 range
	/// of restriction kinds.
	/// </summary>
	Limited_None = 399, // 0x0000018F
	Limited_Type = 400, // 0x00000190
	Limited_Attr = 401, // 0x00000191
	Limited_Rare = 402, // 0x00000192
	Limited_Cost = 403, // 0x00000193
	/// <summary>
	/// Three comparison signs in their own range (450–452). They are kept separate from the
	/// restriction kinds above so that one of each can be combined.
	/// </summary>
	Limited_Sign_Equal = 450, // 0x000001C2
	Limited_Sign_AndLess = 451, // 0x000001C3
	Limited_Sign_AndOver = 452, // 0x000001C4
	Limited_Chara_Separator = 490, // 0x000001EA
	DisableDoubleCharacter = 500, // 0x000001F4
	UsableDoubleCharacter = 501, // 0x000001F5
	Telop = 600, // 0x00000258
	SpendAura = 601, // 0x00000259
	RegularTeam = 602, // 0x0000025A
	ReserveTeam = 603, // 0x0000025B
	Telop_Final = 604, // 0x0000025C
	Team = 605, // 0x0000025D
	UntilNextRank = 606, // 0x0000025E
	JewelGet = 607, // 0x0000025F
	MaxRankAlready = 608, // 0x00000260
	ConfirmMissionClearReward = 609, // 0x00000261
	RankupCategoryAura = 700, // 0x000002BC
	RankupCategoryCost = 701, // 0x000002BD
	/// <summary>
	/// The StringWrapper_* keys run 800–815. A new wrapper key needs a free number below 900, where
	/// the button keys start.
	/// </summary>
	StringWrapper_Normal = 800, // 0x00000320
	StringWrapper_Event = 801, // 0x00000321
	StringWrapper_Special = 802, // 0x00000322
	StringWrapper_GetExpCampaign = 803, // 0x00000323
	StringWrapper_GetCampaign_2 = 804, // 0x00000324
	StringWrapper_GetCampaign_3 = 805, // 0x00000325
	StringWrapper_Campaign_AuraDown = 806, // 0x00000326
	StringWrapper_Campaign_ExpUp = 807, // 0x00000327
	StringWrapper_Campaign_MoneyUp = 808, // 0x00000328
	StringWrapper_Campaign_DropUp = 809, // 0x00000329
	StringWrapper_Campaign_GemDropHalfUp = 810, // 0x0000032A
	StringWrapper_Campaign_GemDropUp = 811, // 0x0000032B
	StringWrapper_Campaign_LimitPUp = 812, // 0x0000032C
	StringWrapper_Campaign_Plural = 813, // 0x0000032D
	StringWrapper_Campaign_Nothing = 814, // 0x0000032E
	StringWrapper_Test = 815, // 0x0000032F
	/// <summary>
	/// The rest-time button keys are 900–903, in order from largest unit to smallest.
	/// </summary>
	Button_RestDay = 900, // 0x00000384
	Button_RestHour = 901, // 0x00000385
	Button_RestMinute = 902, // 0x00000386
	Button_RestSecond = 903, // 0x00000387
	Telop_ManagerMission_MissionClearReward = 904, // 0x00000388
}
