// Stand-in for UnityEngine's SpriteRenderer: a renderer holding a sprite and tint colour (nothing is drawn).
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
