// Stand-in for UnityEngine's KeyCode: the keys src asks Input about (values as Unity numbers them).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}
}
