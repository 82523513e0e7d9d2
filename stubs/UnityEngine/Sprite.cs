// Stand-in for UnityEngine's Sprite: a rectangle of a texture with a pivot (held, not drawn).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		// The pivot is given normalised (0..1) and kept in pixels, as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = string.Empty };
		}
	}
}
