/// <summary>
/// Error text keys; after each explicit value the next member counts up by one, so
/// Error_UnderMaintenance is 1208.
/// </summary>
public enum HomeErrorEnum
{
	NotMaxLv = 0,
	Error_InviteOver = 1100,
	Error_InviteUse,
	Error_InheritOver = 1110,
	
	Error_ManagerNet_CommunicationImpossible = 1200,
	Title_Error,
	Title_CommunicationError,
	Error_StageEntranceForbidden,
	Error_CommunicationFailure,
	Error_UnexpectedError,
	Error_AccountStop,
	Error_ThereLatestApp,
	Error_UnderMaintenance,
}
