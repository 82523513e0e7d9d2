/// <summary>
/// Text keys in blocks: telops 0–3, messages 100–102, list headers 200–203, reject-all keys
/// 300–302.
/// </summary>
public enum HomeFriendListEnum
{
	Telop_Friend = 0,
	Telop_Mail,
	Telop_Select,
	Telop_Request,

	Mes_Propose = 100,
	Mes_LastPlay,
	Mes_FP,
	
	Mes_Header_Name_List = 200,
	Mes_Header_Value_List,
	Mes_Header_Name_Propose,
	Mes_Header_Value_Propose,
	
	Title_RejectAll = 300,
	Mes_RejectAll,
	Mes_RejectAll_OK_Button,
}
