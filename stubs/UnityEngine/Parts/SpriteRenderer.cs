// Stand-in for UnityEngine.Renderer and SpriteRenderer: hold the sprite, colour and enabled state; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
