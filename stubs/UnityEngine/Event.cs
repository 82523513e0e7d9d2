// Stand-in for UnityEngine's Event: the IMGUI event being handled (a Layout event unless the player loop sets another).
namespace UnityEngine
{
	public sealed class Event
	{
		static Event s_Current = new Event();

		public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(); } }

		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }

		public void Use() { type = EventType.Used; }
	}
}
