// Stand-in for UnityEngine.SpriteRenderer (Unity engine): sprite, colour and flips held; bounds from the sprite.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }

        internal override Bounds? LocalBounds()
        {
            if (sprite != null) return sprite.bounds;
            return null;
        }
    }
}
