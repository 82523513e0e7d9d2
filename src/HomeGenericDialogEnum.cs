/// <summary>
/// Generic dialog text keys, mostly a Title_ followed by its Mes_ and sometimes a Button_, grouped
/// in blocks that start at explicit values from 100 to 1680. A member without a value is one more
/// than the member before it, so the long first run fills 100 through 155 before Title_Confirm is
/// pinned to 200.
/// </summary>
public enum HomeGenericDialogEnum
{
	//===＜エラー画面＞=Start===
	Title_MaxStamina = 100,
	Mes_MaxStamina,
	Title_MaxUnitSlot,
	Mes_MaxUnitSlot,
	Title_MaxFriendSlot,
	Mes_MaxFriendSlot,
	Title_MaxFriendList,
	Mes_MaxFriendList,
	Title_ErrorConnecting,
	Mes_ErrorConnecting,
	Title_DailyUpdate,
	Mes_DailyUpdate,
	Title_TimeOutConnecting,
	Mes_TimeOutConnecting,
	Title_InvalidSearchId,
	Mes_InvalidSearchId,
	Title_UpdateAssetBundle,
	Mes_UpdateAssetBundle,
	Title_NoFriend,
	Mes_NoFriend,
	Title_NoMail,
	Mes_NoMail,
	Title_FullFriend,
	Mes_FullFriend,
	Title_RenameInvalidError,
	Mes_RenameInvalidError,
	Title_RenameProhibit,
	Mes_RenameProhibit,
	// 冒険説明場
	Title_MaxArenaTicket,
	Mes_MaxArenaTicket,
	Title_FriendAlreadySend,
	Mes_FriendAlreadySend,
	/// <summary>
	/// Mes_FullFriendAccept (132) has no Title_ partner, so from Title_Maintenance (133) the titles
	/// sit on odd values until Warning_PresentOver (151) brings them back to even; keys can't be
	/// paired by parity across this run.
	/// </summary>
	Mes_FullFriendAccept,
	Title_Maintenance,
	Mes_Maintenance,
	// ビスケットショップ関連
	Title_PrepareBiscuitShop,
	Mes_PrepareBiscuitShop,
	Title_NotEnoughGem,
	Mes_NotEnoughGem,
	Title_ExpireTerm,
	Mes_ExpireTerm,
	Title_FpMax,
	Mes_FpMax,
	Title_UnitMax,
	Mes_UnitMax,
	// ユニット編集関連
	Title_DeckCostOver,
	Mes_DeckCostOver,
	Title_DeckLeaderNone,
	Mes_DeckLeaderNone,
	Title_PresentOver,
	Mes_PresentOver,
	Warning_PresentOver,
	// ビスケットトレード
	Title_OverTrade,
	Mes_OverTrade,
	// オーラブック関連
	Title_AuraBookMax,
	Mes_AuraBookMax,
	/// <summary>
	/// Pinned to 200 after the first run stops at Mes_AuraBookMax (155); the Mes_ keys below start
	/// again at 250.
	/// </summary>
	Title_Confirm = 200,
	Mes_Reset_Deck = 250,
	Mes_Confirm_Stamina = 251,
	Mes_Confirm_UnitSlot = 252,
	Mes_Confirm_FriendSlot = 253,
	Mes_Confirm_ArenaTicket = 254,
	Mes_Confirm_AuraBook = 255,
	// フレンド関係
	Mes_Friend_Propose = 300,
	Title_No_Propose = 301,
	Mes_No_Propose = 302,
	Title_No_Request = 303,
	Mes_No_Request = 304,
	Title_Friend_MaxRequest = 310,
	Mes_Friend_MaxRequest = 311,
	Title_Friend_MaxApply = 312,
	Mes_Friend_MaxApply = 313,
	Title_Friend_RequestCancel = 314,
	Mes_Friend_RequestCancel = 315,
	Title_Friend_RejectAll = 316,
	Mes_Friend_RejectAll = 317,
	Title_Friend_ApplyToCancelRequest = 318,
	Mes_Friend_ApplyToCancelRequest = 319,
	Title_Friend_MyListFull = 320,
	Mes_Friend_MyListFull = 321,
	Title_Dungeon_Failed = 400,
	Mes_Dungeon_Failed,
	Title_Dungeon_StaminaError = 500,
	Mes_Dungeon_StaminaError,
	Title_Dungeon_LimitedError = 510,
	Mes_Dungeon_LimitedError,
	Title_Dungeon_JennyError = 520,
	Mes_Dungeon_JennyError,
	/// <summary>
	/// From here the keys come in Title_, Mes_, Button_ triples counting up from 600, ending with
	/// Button_ClosedTreasureHunter at 617.
	/// </summary>
	Title_AccBan = 600,
	Mes_AccBan,
	Button_AccBan,
	Title_VersionUp,
	Mes_VersionUp,
	Button_VersionUp,
	Title_JalriviaIdNotWork,
	Mes_JalriviaIdNotWork,
	Button_BundaiIdNotWork,
	
	Title_InheritBan,
	Mes_InheritBan,
	Button_InheritBan,

	Title_NeedCampaign,
	Mes_NeedCampaign,
	Button_NeedCampaign,

	Title_ClosedTreasureHunter,
	Mes_ClosedTreasureHunter,
	Button_ClosedTreasureHunter,
	
	Mes_FailedGetData = 700,
	// 紅蓮の冒険段位戦
	Title_Arena_TicketError = 800,
	Mes_Arena_TicketError,
	
	Title_Arena_Failed = 810,
	Mes_Arena_Failed,
	
	Title_Arena_AlreadyClear = 820,
	Mes_Arena_AlreadyClear,
	Title_NenMix = 900,
	Mes_NenMixOverSkill,
	Mes_NenMixOverAbility,
	Mes_NenMixInvalidMix,
	
	Title_SetBirthDay = 950,
	Mes_SetBirthDay,
	
	Title_TreasureHunterUnLock = 960,
	Mes_TreasureHunterUnLock,
	
	/// <summary>
	/// The blocks at 1000, 1002, 1004 and 1006 each hold one title and one message, so every
	/// explicit start equals the value the member would have taken anyway.
	/// </summary>
	Title_TreasureSneak_LayerError = 1000,
	Mes_TreasureSneak_LayerError,
	
	Title_Treasure_NonPeriodicUnLock = 1002,
	Mes_Treasure_NonPeriodicUnLock,
	
	// 深淵踏破ダイアログ
	Title_TreasureSneak_Failed = 1004,
	Mes_TreasureSneak_Failed,
	
	// 深淵踏破ダイアログ
	Title_TreasureSneak_Unlock = 1006,
	Mes_TreasureSneak_Unlock,
	
	// ネット
	AppNet_ErrorNumber = 1100,
	AppNet_Retry,
	AppNet_ErrorNumber_2,
	AppNet_ErrorTitle,
	AppNet_ErrorSentence,
	AppNet_ArenaRewardNone,
	
	System_CannotConnect = 1200,
	System_Day,
	System_Hour,
	System_Minute,
	System_Before,
	// システム
	System_Rest,
	System_Caution,
	
	ManagerDialog_Arena = 1300,
	ManagerDialog_WinLose,
	ManagerDialog_StageName,
	ManagerDialog_MapSkillNone,
	ManagerDialog_JewelStock,
	ManagerDialog_BoughtJewel,
	
	
	ErrorTitle = 1400,
	ErrorTextToTitle,
	
	InfoDialog_TriggerPoint = 1500,
	
	Title_HunterReportNotSubjectList = 1600,
	Mes_HunterReportNotSubjectList = 1601,
	
	Mes_TitleTransition = 1650,

	Mes_TenMixOverBoost = 1680,
}
