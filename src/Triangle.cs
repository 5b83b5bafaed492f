/*
 * Draws one flat triangle whose corners are the local origin and the two given points, using a
 * Sprites/Default material. Build must run before Color is used, because the renderer only exists
 * after Build adds it.
 */
using UnityEngine;

public class Triangle : UnityObject 
{
    #region Private members
    private MeshRenderer _meshRenderer;
    private Mesh _mesh;
    private Vector3[] _vertices;
    #endregion

    #region Public interface methods
    public Color Color
    {
        set
        {
            // Accessing .material gives this renderer its own material copy, so tinting one
            // triangle leaves others unchanged.
            _meshRenderer.material.color = value;
        }
        get
        {
            return _meshRenderer.material.color;
        }
    }
    #endregion
    #region Private methods
    private Mesh CreateMesh(Vector2 a, Vector2 b)
    {
        _mesh = new Mesh();
        _mesh.name = "Triangle";
        _vertices = GenerateVertices(a, b);
        _mesh.vertices = _vertices;

        // White vertex colors leave all tinting to the material color, and the UVs fix each corner
        // to a set coordinate on Help.GetTexture's texture.
        _mesh.colors = new Color[] { Color.white, Color.white, Color.white };
        _mesh.uv = new Vector2[] { new Vector2(-1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 0f) };
        _mesh.triangles = new int[] { 0, 1, 2 };

        _mesh.RecalculateBounds();
        _mesh.RecalculateNormals();

        return _mesh;

    }
    private Vector3[] GenerateVertices(Vector2 a, Vector2 b)
    {
        return new Vector3[]{
            new Vector3(0f, 0f, 0f),
            new Vector3(a.x, a.y, 0f),
            new Vector3(b.x, b.y, 0f)
        };
        
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Build adds new components on each call, so it should run once per GameObject. For example,
    /// Build((0,100), (100,0), c) gives a right triangle with its square corner at the object's
    /// position.
    /// </summary>
    public void Build(Vector2 a, Vector2 b, Color color)
    {
        var filter = gameObject.AddComponent<MeshFilter>();
        filter.mesh = CreateMesh(a, b);

        _meshRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        _meshRenderer.material = new Material(Shader.Find("Sprites/Default"));
        _meshRenderer.material.color = color;
        _meshRenderer.material.mainTexture = Help.GetTexture();
    }
    #endregion
}
