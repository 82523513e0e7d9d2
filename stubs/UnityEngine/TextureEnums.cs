// Stand-in for UnityEngine's texture enums: TextureFormat, TextureWrapMode and FilterMode.
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}
}
