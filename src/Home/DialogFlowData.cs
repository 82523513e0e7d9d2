/*
 * Each value is a sum of APIType flags, e.g. ReadToBackPage 9 is Read 1 plus BackPage 8.
 */
namespace Home
{
	public enum DialogFlowData
	{
		ReadToBackPage = 9,
		ReadToBackHome = 17,
		WriteToBackPage = 10,
		WriteToBackHome = 18,
		NLWriteToBackPage = 12,
		NLWriteToBackHome = 20,
		Retry = 32,
		TutorialToNewSwitcher = 0xC00
	}
}
