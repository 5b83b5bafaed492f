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
        Vector2[][] _paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        public Vector2[] points { get => _paths[0]; set => _paths[0] = value; }
        public int pathCount { get => _paths.Length; set => System.Array.Resize(ref _paths, value); }
        public void SetPath(int index, Vector2[] points) { _paths[index] = points; }
    }
}
