// Stand-in for UnityEngine's Event: the IMGUI event being handled (a Layout event unless the player loop sets another).
namespace UnityEngine
{
	public sealed class Event
	{
		static Event s_Current = new Event();

		public Event() { }
		public Event(Event other) { type = other.type; mousePosition = other.mousePosition; delta = other.delta; button = other.button; keyCode = other.keyCode; character = other.character; clickCount = other.clickCount; }

		public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(); } }

		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;

		public void Use() { type = EventType.Used; }
	}
}
