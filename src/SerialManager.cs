/// <summary>
/// Invite (1100-1104) and serial code (1200-1205) failure codes, as AppNet.ReturnCode gives them.
/// </summary>
public static class SerialManager
{
	/// <summary>
	/// Each value comes from AppNet.ReturnCode, so it follows that enum; the number in the name
	/// does not set it.
	/// </summary>
	public const int REWARD_ERROR_1100 = (int)AppNet.ReturnCode.FailedInviteOver;
	public const int REWARD_ERROR_1101 = (int)AppNet.ReturnCode.FailedInviteUse;
	public const int REWARD_ERROR_1102 = (int)AppNet.ReturnCode.FailedInviteToken;
	public const int REWARD_ERROR_1103 = (int)AppNet.ReturnCode.FailedInviteOwnCode;
	public const int REWARD_ERROR_1104 = (int)AppNet.ReturnCode.FailedInviteUnNCode;
	/// <summary>
	/// Being const, these can serve as case labels in a switch on an integer result code.
	/// </summary>
	public const int REWARD_ERROR_1200 = (int)AppNet.ReturnCode.FailedSerialUnUseCode;
	public const int REWARD_ERROR_1201 = (int)AppNet.ReturnCode.FailedSerialLimitInput;
	public const int REWARD_ERROR_1202 = (int)AppNet.ReturnCode.FailedSerialToken;
	public const int REWARD_ERROR_1203 = (int)AppNet.ReturnCode.FailedSerialUse;
	public const int REWARD_ERROR_1204 = (int)AppNet.ReturnCode.FailedSerialMaintenance;
	public const int REWARD_ERROR_1205 = (int)AppNet.ReturnCode.FailedSerialSystemError;
}
