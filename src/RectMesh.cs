/*
 * Draws a single-coloured quad centred on the object's origin, rebuilt from _size whenever Size
 * changes. AttachMesh is also used by RadialGradient, ShurikenMesh and UIWaitingIndicator to get a
 * mesh. All these meshes share one vertex-colour material, created on first use.
 */
using UnityEngine;

/// <summary>
/// Coloured rectangle, centred on its object: one quad built into the object's mesh
/// </summary>
public class RectMesh : MonoBehaviour
{
	#region Variables
	/// <summary>Vertex-coloured shader of the game's plain meshes</summary>
	public const string VERTEX_COLOR_SHADER = "Sprites/Default";
	static Material _vertexColor;

	Mesh _mesh;
	Vector3 _size;
	Color _color = Color.white;
	int _sortingOrder;
	#endregion

	#region Properties
	/// <summary>
	/// A value set before the mesh exists is kept and applied when UpdateVertices creates the mesh.
	/// </summary>
	public int SortingOrder
	{
		get { return _sortingOrder; }
		set {
			_sortingOrder = value;
			if (_mesh != null)
				GetComponent<MeshRenderer>().sortingOrder = value;
		}
	}

	public Vector3 Size
	{
		get { return _size; }
		set {
			_size = value;
			UpdateVertices();
		}
	}

	public Color Color
	{
		get { return _color; }
		set {
			_color = value;
			// The colour is kept before building, and UpdateVertices paints it then.
			if (_mesh != null && _mesh.vertexCount == 4)
				_mesh.colors = new [] { _color, _color, _color, _color };
		}
	}
	#endregion

	#region Build
	public void Build(Vector3 size, Color color)
	{
		_size = size;
		_color = color;
		UpdateVertices();
	}

	public void Build(Material material, Vector3 size, Color? color = null)
	{
		Build(size, color ?? Color.white);
		GetComponent<MeshRenderer>().material = material;
	}

	/// <summary>
	/// Gives the object a mesh filter and a vertex-coloured mesh renderer (reused if it has them); returns its new empty mesh
	/// </summary>
	public static Mesh AttachMesh(GameObject gameObject)
	{
		var filter = gameObject.GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		var renderer = gameObject.GetComponent<MeshRenderer>();
		if (renderer == null)
			renderer = gameObject.AddComponent<MeshRenderer>();
		if (_vertexColor == null)
			_vertexColor = new Material(Shader.Find(VERTEX_COLOR_SHADER));
		renderer.sharedMaterial = _vertexColor;

		var mesh = new Mesh();
		mesh.name = gameObject.name;
		filter.mesh = mesh;
		return mesh;
	}

	void UpdateVertices()
	{
		if (_mesh == null)
		{
			_mesh = AttachMesh(gameObject);
			GetComponent<MeshRenderer>().sortingOrder = _sortingOrder;
		}

		// Size (100, 40) gives corners at ±50, ±20. The two triangles share the corner 0–2
		// diagonal.
		float x = _size.x * 0.5f;
		float y = _size.y * 0.5f;
		_mesh.Clear();
		_mesh.vertices = new [] {
			new Vector3(-x, -y, 0), new Vector3(-x, y, 0), new Vector3(x, y, 0), new Vector3(x, -y, 0)
		};
		_mesh.uv = new [] {
			new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0)
		};
		_mesh.triangles = new [] { 0, 1, 2, 0, 2, 3 };
		_mesh.colors = new [] { _color, _color, _color, _color };
		_mesh.RecalculateBounds();
	}
	#endregion
}
