/// <summary>
/// Loading phase with Error at -1, so the default 0 is Wait, followed by Loading and Unload.
/// </summary>
public enum LoadingHelpPhase
{
	Error = -1, // 0xFFFFFFFF
	Wait,
	Loading,
	Unload
}
