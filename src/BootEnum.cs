/// <summary>
/// Boot string keys (HomeStringList.ContentsType.Boot), one hundred per screen like the other
/// Home*Enum files: title 0, communication errors 100, user 200, inherit 300, download and cache
/// 400, version check 500, back-key dialogs 600. Within a block, each Title is followed by its Mes.
/// </summary>
public enum BootEnum
{
	// タイトル
	ConfirmLabel = 0,
	ConfirmUpdateLabel,
	Title_NeedConfirm,
	Mes_NeedConfirm,
	Title_UpdateConfirm,
	Mes_UpdateConfirmBody,
	Title_PolicyButton,
	Mes_Policy,

	// 通信エラー
	Title_CommunicationError = 100,
	Mes_CommunicationFailure,
	Mes_CertificationFailed,
	Mes_ServerNotConnected,
	Mes_ConnectionInterruption,
	Title_ProhibitionError,
	Mes_ProhibitionError,
	Title_PreAuthFailed,
	Mes_PreAuthFailed,
	Title_BadUser,
	Mes_BadUser,

	// ユーザー
	Mes_InputName = 200,
	Mes_LimitInputName,
	Title_InputNameInUnUseChar,
	Mes_InputNameInUnUseChar,
	Mes_ModelName,
	Mes_ResetSelectConfirm,
	Title_ChangeBackUpID,
	Mes_ChangeBackUpID,
	Title_Confirm_Comeback,
	Mes_Confirm_Comeback,

	// 引継ぎ
	Title_InheritConfirmTitle = 300,
	Title_InheritConfirmBody,
	Mes_DataTakeoverUnavailable,
	Mes_Inherit_DataTakeover,
	Title_InheritIntervalFailed,
	Mes_InheritIntervalFailed,
	Title_InheritPlatformFailed,
	Mes_InheritPlatformFailed,
	Title_InheritOwnerFailed,
	Mes_InheritOwnerFailed,

	// ダウンロード・キャッシュ
	Title_DownloadNow = 400,
	Mes_DownloadNow,
	Mes_PageDownload_Checking,
	Mes_PageDownload_Completion,
	Title_Confirm_DeleteCache,
	Mes_Confirm_DeleteCache,
	Title_DeleteCache,
	Mes_DeleteCache,
	Title_DeleteCacheOk,
	Mes_DeleteCacheOk,
	Title_DeleteCacheNg,
	Mes_DeleteCacheNg,

	// バージョン確認
	Mes_SceneConnect_Notice = 500,
	Title_BattleMilestoneConfirm1st,
	Mes_BattleMilestoneConfirm1st,
	Title_BattleMilestoneConfirm2nd,
	Mes_BattleMilestoneConfirm2nd,

	// 戻るキー
	Mes_GoToTheTitle = 600,
	Mes_ExitSelect,
}
