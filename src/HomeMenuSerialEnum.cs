/// <summary>
/// Serial and invite code text keys, with Mes_Serial_Body at 0 and blocks at 100, 400, 450, 600 and
/// 700. Most blocks are Title_ then Mes_ pairs, and a member without a value counts up from the
/// member before it.
/// </summary>
public enum HomeMenuSerialEnum
{
	Mes_Serial_Body = 0,

	Title_InputWindow = 100,
	Mes_InputWindow_Bonus,
	Mes_InputWindow_label,
	Mes_InputWindow_Warning,
	
	/// <summary>
	/// The invite failure pairs fill 400 to 409, so Title_InviteEntryFailed_UnNCode is 408.
	/// </summary>
	Title_InviteEntryFailed_Over = 400,
	Mes_InviteEntryFailed_Over,
	Title_InviteEntryFailed_Use,
	Mes_InviteEntryFailed_Use,
	Title_InviteEntryFailed_Token,
	Mes_InviteEntryFailed_Token,
	Title_InviteEntryFailed_OwnCode,
	Mes_InviteEntryFailed_OwnCode,
	Title_InviteEntryFailed_UnNCode,
	Mes_InviteEntryFailed_UnNCode,
	
	/// <summary>
	/// The serial failure pairs fill 450 to 461; each title is even and its Mes_ is that title plus
	/// one.
	/// </summary>
	Title_SerialEntryFailed_UnUseCode = 450,
	Mes_SerialEntryFailed_UnUseCode,
	Title_SerialEntryFailed_LimitInput,
	Mes_SerialEntryFailed_LimitInput,
	Title_SerialEntryFailed_Token,
	Mes_SerialEntryFailed_Token,
	Title_SerialEntryFailed_Use,
	Mes_SerialEntryFailed_Use,
	Title_SerialEntryFailed_Maintenance,
	Mes_SerialEntryFailed_Maintenance,
	Title_SerialEntryFailed_SystemError,
	Mes_SerialEntryFailed_SystemError,
	
	Title_InviteWindow = 600,
	Mes_InviteWindow_InviteTitle,
	Mes_InviteWindow_InviteValue,
	Mes_InviteWindow_InviteNumTitle,
	Mes_InviteWindow_InviteNumValue,
	Mes_InviteWindow_InviteMessageLabel,
	Mes_InviteWindow_WarningLabel,
	
	Title_SerialCode_Title = 700,
	Mes_SerialCode_Body,
	Title_SerialCode_InputTitle,
	Mes_SerialCode_Warning,
}
