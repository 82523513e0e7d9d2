/*
 * Debug trigger points (BootManager, HomeManager) and commands; Command.None is 0, the default.
 */
namespace DebugAutomata
{
	public enum TriggerType
	{
		BootManager,
		HomeManager
	}

	public enum Command
	{
		None,
		SetAutoRetry,
		LoadSceneBoot
	}
}
