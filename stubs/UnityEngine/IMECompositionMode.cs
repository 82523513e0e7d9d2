// Stand-in for UnityEngine's IMECompositionMode: the Input.imeCompositionMode setting.
namespace UnityEngine
{
	public enum IMECompositionMode
	{
		Auto = 0,
		On = 1,
		Off = 2
	}
}
