/// <summary>
/// Entries in blocks at 0, 100, 200 and 300; Campaign_StrMix_Success follows its block start as
/// 101.
/// </summary>
public enum HomeUnitMenuEnum
{
	Telop,
	Campaign_StrMix_Skillup = 100, // 0x00000064
	Campaign_StrMix_Success,
	/// <summary>
	/// PlayerInfo_NoName stands alone in the 200 block.
	/// </summary>
	PlayerInfo_NoName = 200, // 0x000000C8
	/// <summary>
	/// The manager page menu titles run 300 to 312 without gaps.
	/// </summary>
	Title_ManagerPageMenu_Information = 300, // 0x0000012C
	Title_ManagerPageMenu_News = 301, // 0x0000012D
	Title_ManagerPageMenu_Book = 302, // 0x0000012E
	Title_ManagerPageMenu_Options = 303, // 0x0000012F
	Title_ManagerPageMenu_Help = 304, // 0x00000130
	Title_ManagerPageMenu_Serial = 305, // 0x00000131
	Title_ManagerPageMenu_UserRename = 306, // 0x00000132
	Title_ManagerPageMenu_Transfer = 307, // 0x00000133
	Title_ManagerPageMenu_PurchaseHistoryDialog = 308, // 0x00000134
	Title_ManagerPageMenu_LoginCountDialog = 309, // 0x00000135
	Title_ManagerPageMenu_Support = 310, // 0x00000136
	Title_ManagerPageMenu_Copyright = 311, // 0x00000137
	Title_ManagerPageMenu_Eula = 312 // 0x00000138
}
