// Stand-in for UnityEngine's Input: a device with no touches, no mouse buttons and no keys pressed.
namespace UnityEngine
{
	public static class Input
	{
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static IMECompositionMode imeCompositionMode { get; set; }

		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static void ResetInputAxes() { }
	}
}
