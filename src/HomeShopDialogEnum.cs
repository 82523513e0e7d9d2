/// <summary>
/// Each dialog pairs a Title key with a Mes key one higher, for example 120 and 121. The
/// Title_Restore_Jewel pair breaks the step-of-ten pattern by sitting at 105/106.
/// </summary>
public enum HomeShopDialogEnum
{
	Title_Buy_Jewel = 100, // 0x00000064
	Mes_Buy_Jewel = 101, // 0x00000065
	Title_Restore_Jewel = 105, // 0x00000069
	Mes_Restore_Jewel = 106, // 0x0000006A
	Title_No_Jewel = 110, // 0x0000006E
	Mes_No_Jewel = 111, // 0x0000006F
	Title_Ret_Stamina = 120, // 0x00000078
	Mes_Ret_Stamina = 121, // 0x00000079
	Title_Ret_UnitSlot = 130, // 0x00000082
	Mes_Ret_UnitSlot = 131, // 0x00000083
	Title_Ret_FriendSlot = 140, // 0x0000008C
	Mes_Ret_FriendSlot = 141, // 0x0000008D
	Title_Ret_ArenaTicket = 150, // 0x00000096
	Mes_Ret_ArenaTicket = 151, // 0x00000097
	Title_Ret_BiscuitShop = 160, // 0x000000A0
	Mes_Ret_BiscuitShop = 161, // 0x000000A1
	Title_Confirm_BiscuitShop = 165, // 0x000000A5
	Mes_Confirm_BiscuitShop = 166, // 0x000000A6
	Title_Ret_AuraBookSlot = 170, // 0x000000AA
	Mes_RetAuraBookSlot = 171, // 0x000000AB
	/// <summary>
	/// Button keys start at 200 and the ManagerDialog keys at 300. Keep new dialog pairs below 200.
	/// </summary>
	Button_Default = 200, // 0x000000C8
	Button_ToShop = 201, // 0x000000C9
	ManagerDialog_BetweenAges = 300, // 0x0000012C
	ManagerDialog_LessOrGreaterAge = 301, // 0x0000012D
	ManagerDialog_LimitMoney = 302, // 0x0000012E
	ManagerDialog_AllAge = 303, // 0x0000012F
	ManagerDialog_LessOrGreaterAge_2 = 304, // 0x00000130
	Mes_ManagerDialog_JewelValueFormat = 305 // 0x00000131
}
