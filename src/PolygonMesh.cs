/*
 * Draws a flat, single-colour polygon. Vertices must be set before UpdateView, which creates the
 * mesh on first use, triangulates the outline and fills UVs and colours; setting Color afterwards
 * recolours the existing vertices without rebuilding.
 */
using UnityEngine;

/// <summary>
/// Coloured polygon: its outline is triangulated into the object's mesh
/// </summary>
public class PolygonMesh : MonoBehaviour
{
	Mesh _mesh;
	Vector3[] _vertices;
	Color _color = Color.white;

	/// <summary>Outline of the polygon, applied by UpdateView</summary>
	public Vector3[] Vertices
	{
		set { _vertices = value; }
	}

	public Color Color
	{
		get { return _color; }
		set {
			_color = value;
			if (_mesh != null)
				_mesh.colors = Colors();
		}
	}

	public void UpdateView()
	{
		if (_mesh == null)
			_mesh = RectMesh.AttachMesh(gameObject);

		// Needs at least one vertex; the loop finds the bounding box used for the UVs.
		Vector3 min = _vertices[0], max = _vertices[0];
		foreach (var v in _vertices)
		{
			min = Vector3.Min(min, v);
			max = Vector3.Max(max, v);
		}
		// UVs map the bounding box to 0..1, e.g. x from 10 to 30 maps x = 20 to 0.5; a flat axis
		// maps to 0 to avoid dividing by zero.
		var uv = new Vector2[_vertices.Length];
		for (int i = 0; i < uv.Length; i++)
			uv[i] = new Vector2(max.x > min.x ? (_vertices[i].x - min.x) / (max.x - min.x) : 0,
			                    max.y > min.y ? (_vertices[i].y - min.y) / (max.y - min.y) : 0);

		// Clearing first keeps old triangle indices from pointing past a shorter new vertex array.
		_mesh.Clear();
		_mesh.vertices = _vertices;
		_mesh.uv = uv;
		_mesh.triangles = Alpha.Triangulator.Triangulate(_vertices);
		_mesh.colors = Colors();
		_mesh.RecalculateBounds();
	}

	Color[] Colors()
	{
		var colors = new Color[_vertices.Length];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = _color;
		return colors;
	}
}
