// Stand-in for UnityEngine's Input: a device with no touches and no keys pressed, and one pointer (mouse button 0) that is
// up at (0, 0) until a caller presses, moves and lifts it as the player's finger would; a press or a lift shows in the next frame.
namespace UnityEngine
{
	public static class Input
	{
		static bool held;
		static int downFrame = -1, upFrame = -1;

		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get; private set; }
		public static IMECompositionMode imeCompositionMode { get; set; }

		public static void Press(Vector3 position) { mousePosition = position; held = true; downFrame = Time.frameCount + 1; }
		public static void Move(Vector3 position) { mousePosition = position; }
		public static void Release() { held = false; upFrame = Time.frameCount + 1; }

		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static void ResetInputAxes() { }
	}
}
