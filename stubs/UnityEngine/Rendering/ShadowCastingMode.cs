// Stand-in for UnityEngine.Rendering's ShadowCastingMode: a renderer's shadow setting (held, nothing is drawn).
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}
}
