// Stand-in for UnityEngine's 2D colliders (Collider2D, BoxCollider2D, PolygonCollider2D): hold their shape; no physics runs.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// This is null until assigned, unlike Unity, which always returns an array.
        /// </summary>
        public Vector2[] points { get; set; }
    }
}
