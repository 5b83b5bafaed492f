using System.Collections.Generic;
using Alpha;
using UnityEngine;

/// <summary>
/// Mist: soft puffs (vertex-coloured fans, opaque in the middle, clear on the rim) strewn along the border of a
/// rectangle (centre, size), so that it hides the edges of the screen and leaves its middle clear.
/// Moving the rectangle (ActionMoveTo) moves the puffs with it.
/// </summary>
public class ShurikenMesh : KGUI
{
	#region Variables
	const int RIM = 6;

	/// <summary>Size of the screen the mist covers; puffs are sized after it</summary>
	public float ScreenWidth = 1f;
	public float ScreenHeight = 1f;

	Mesh _mesh;
	Vector3 _position;
	Vector3 _size;
	readonly List<Puff> _puffs = new List<Puff>();

	class Puff
	{
		public float Border;	// place along the border, 0..1 from the bottom left corner round
		public float Depth;		// 0 on the border .. 1 a radius outwards
		public float Radius;
		public Vector3 Center;
	}
	#endregion

	#region Properties
	public override Color Color
	{
		get { return _color; }
		set {
			_color = value;
			if (_mesh != null)
				UpdateColors();
		}
	}
	#endregion

	#region Methods
	public void Build(Vector3 position, Vector3 size, Color color, int count)
	{
		_color = color;
		_position = position;
		_size = size;
		_puffs.Clear();
		AddPuffs(count);
		if (_mesh == null)
			_mesh = RectMesh.AttachMesh(gameObject);
		UpdateView();
	}

	void AddPuffs(int count)
	{
		float screen = Mathf.Min(ScreenWidth, ScreenHeight);
		while (_puffs.Count < count)
		{
			var puff = new Puff { Border = Random.value, Depth = Random.value, Radius = screen * Random.Range(0.1f, 0.2f) };
			puff.Center = PlaceOnBorder(puff.Border, puff.Depth * puff.Radius, _position, _size);
			_puffs.Add(puff);
		}
	}

	static Vector3 PlaceOnBorder(float border, float outwards, Vector3 position, Vector3 size)
	{
		float perimeter = (size.x + size.y) * 2f;
		float l = border * perimeter;
		Vector3 point;
		Vector3 normal;
		if (l < size.x)
		{
			point = new Vector3(l, 0);
			normal = Vector3.down;
		}
		else if (l < size.x + size.y)
		{
			point = new Vector3(size.x, l - size.x);
			normal = Vector3.right;
		}
		else if (l < size.x * 2f + size.y)
		{
			point = new Vector3(size.x * 2f + size.y - l, size.y);
			normal = Vector3.up;
		}
		else
		{
			point = new Vector3(0, perimeter - l);
			normal = Vector3.left;
		}
		return new Vector3(position.x - size.x * 0.5f + point.x, position.y - size.y * 0.5f + point.y, position.z) + normal * outwards;
	}

	void MoveTo(float f, Vector3 position, Vector3 size, float[] lags, Vector3 fromPosition, Vector3 fromSize)
	{
		for (int i = 0; i < _puffs.Count; i++)
		{
			var puff = _puffs[i];
			float lag = i < lags.Length ? lags[i] : 0f;
			float k = lag < 1f ? Mathf.Clamp01((f - lag) / (1f - lag)) : 1f;
			puff.Center = PlaceOnBorder(puff.Border, puff.Depth * puff.Radius, Vector3.Lerp(fromPosition, position, k), Vector3.Lerp(fromSize, size, k));
		}
		UpdateView();
	}

	void UpdateView()
	{
		var vertices = new Vector3[_puffs.Count * (RIM + 1)];
		var uv = new Vector2[vertices.Length];
		var triangles = new int[_puffs.Count * RIM * 3];
		for (int p = 0; p < _puffs.Count; p++)
		{
			int v = p * (RIM + 1);
			vertices[v] = _puffs[p].Center;
			uv[v] = new Vector2(0.5f, 0.5f);
			for (int r = 0; r < RIM; r++)
			{
				float angle = Mathf.PI * 2f * r / RIM;
				var direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
				vertices[v + 1 + r] = _puffs[p].Center + direction * _puffs[p].Radius;
				uv[v + 1 + r] = new Vector2(0.5f + direction.x * 0.5f, 0.5f + direction.y * 0.5f);
				int t = (p * RIM + r) * 3;
				triangles[t] = v;
				triangles[t + 1] = v + 1 + (r + 1) % RIM;
				triangles[t + 2] = v + 1 + r;
			}
		}
		_mesh.Clear();
		_mesh.vertices = vertices;
		_mesh.uv = uv;
		_mesh.triangles = triangles;
		UpdateColors();
		_mesh.RecalculateBounds();
	}

	void UpdateColors()
	{
		var colors = new Color[_puffs.Count * (RIM + 1)];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = i % (RIM + 1) == 0 ? _color : _color.SetOpacity(0f);
		_mesh.colors = colors;
	}
	#endregion

	/// <summary>
	/// Moves the mist's rectangle to (position, size). Optionally the mist thickens to count puffs,
	/// and each puff sets off later by a random part (up to lag) of the duration.
	/// </summary>
	public class ActionMoveTo : ActionInterval
	{
		Vector3 _position;
		Vector3 _size;
		int _count;
		float _lag;
		Vector3 _startPosition;
		Vector3 _startSize;
		float[] _lags;

		public ActionMoveTo(Vector3 position, Vector3 size, float duration) : this(position, size, duration, 0, 0f)
		{
		}

		public ActionMoveTo(Vector3 position, Vector3 size, float duration, int count, float lag) : base(duration)
		{
			_position = position;
			_size = size;
			_count = count;
			_lag = lag;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			var mist = (ShurikenMesh)target;
			_startPosition = mist._position;
			_startSize = mist._size;
			mist.AddPuffs(_count);
			_lags = new float[mist._puffs.Count];
			for (int i = 0; i < _lags.Length; i++)
				_lags[i] = Random.value * _lag;
		}

		internal override void Update(float f)
		{
			var mist = (ShurikenMesh)_target;
			mist.MoveTo(f, _position, _size, _lags, _startPosition, _startSize);
			if (f >= 1f)
			{
				mist._position = _position;
				mist._size = _size;
			}
		}
	}
}
