using Alpha;
using UnityEngine;

/// <summary>
/// Radial gradient over a rectangle of ContentSize (from the object's origin up and right): Color2 in the middle,
/// turning to Color1 from the distance UvShift over UvSpread (distances: 0 in the middle, 1 on the edges).
/// The whole is multiplied by Color, whose alpha is Opacity.
/// </summary>
public class RadialGradient : KGUI
{
	#region Variables
	const int CELLS = 8;

	Mesh _mesh;
	public Vector3 ContentSize;
	/// <summary>Circular gradient when true, stretched to the rectangle otherwise</summary>
	public bool Proportional = true;
	public Color Color1 = Color.black;
	public Color Color2 = Color.clear;
	public float Opacity = 1f;
	public float UvShift;
	public float UvSpread = 1f;
	#endregion

	#region Properties
	public override Color Color
	{
		get { return _color.SetOpacity(Opacity); }
		set {
			_color = value;
			Opacity = value.a;
			UpdateView(false);
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Applies the colours; the grid of vertices is built the first time and when rebuild is set (ContentSize changed)
	/// </summary>
	public void UpdateView(bool rebuild)
	{
		if (_mesh == null)
		{
			_mesh = RectMesh.AttachMesh(gameObject);
			rebuild = true;
		}

		if (rebuild)
		{
			var vertices = new Vector3[(CELLS + 1) * (CELLS + 1)];
			var uv = new Vector2[vertices.Length];
			for (int y = 0; y <= CELLS; y++)
				for (int x = 0; x <= CELLS; x++)
				{
					uv[y * (CELLS + 1) + x] = new Vector2((float)x / CELLS, (float)y / CELLS);
					vertices[y * (CELLS + 1) + x] = new Vector3(ContentSize.x * x / CELLS, ContentSize.y * y / CELLS, 0);
				}

			var triangles = new int[CELLS * CELLS * 6];
			for (int y = 0, t = 0; y < CELLS; y++)
				for (int x = 0; x < CELLS; x++, t += 6)
				{
					int i = y * (CELLS + 1) + x;
					triangles[t] = i;
					triangles[t + 1] = i + CELLS + 1;
					triangles[t + 2] = i + CELLS + 2;
					triangles[t + 3] = i;
					triangles[t + 4] = i + CELLS + 2;
					triangles[t + 5] = i + 1;
				}

			_mesh.Clear();
			_mesh.vertices = vertices;
			_mesh.uv = uv;
			_mesh.triangles = triangles;
			_mesh.RecalculateBounds();
		}

		var half = new Vector2(ContentSize.x * 0.5f, ContentSize.y * 0.5f);
		if (Proportional)
			half.x = half.y = Mathf.Max(half.x, half.y);

		var points = _mesh.vertices;
		var colors = new Color[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			var d = new Vector2((points[i].x - ContentSize.x * 0.5f) / half.x, (points[i].y - ContentSize.y * 0.5f) / half.y).magnitude;
			var c = Color.Lerp(Color2, Color1, UvSpread > 0 ? Mathf.Clamp01((d - UvShift) / UvSpread) : (d < UvShift ? 0f : 1f));
			colors[i] = new Color(c.r * _color.r, c.g * _color.g, c.b * _color.b, c.a * Opacity);
		}
		_mesh.colors = colors;
	}
	#endregion

	/// <summary>
	/// Moves UvShift of a RadialGradient to a value
	/// </summary>
	public class ActionUvShiftTo : ActionInterval
	{
		float _startValue;
		float _endValue;

		public ActionUvShiftTo(float uvShift, float duration) : base(duration)
		{
			_endValue = uvShift;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_startValue = ((RadialGradient)target).UvShift;
		}

		internal override void Update(float f)
		{
			var gradient = (RadialGradient)_target;
			gradient.UvShift = _startValue + (_endValue - _startValue) * f;
			gradient.UpdateView(false);
		}
	}
}
