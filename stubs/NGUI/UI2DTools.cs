// Stand-in for UI2DTools, an NGUI add-on: the global 2D UI scale.
public static class UI2DTools
{
	public static float globalScale = 1f;
}
