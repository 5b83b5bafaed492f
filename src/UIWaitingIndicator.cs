/*
 * Spinner of eight square dots on a 22-unit ring. Awake builds the mesh once. Update moves the
 * bright head one dot every 0.1 s, and UpdateColors fades each dot by its distance behind the
 * head. Color and SortingOrder apply straight to the mesh and renderer that Awake created.
 */
using UnityEngine;

/// <summary>
/// Spinner: a ring of dots, the brightest of which goes round
/// </summary>
public class UIWaitingIndicator : KGUI
{
	#region Variables
	const int DOTS = 8;
	const float RADIUS = 22f;
	const float DOT_SIZE = 5f;
	const float STEP_TIME = 0.1f;

	Mesh _mesh;
	int _head;
	float _time;
	#endregion

	public static UIWaitingIndicator Create()
	{
		return new GameObject(Constants.WAITING_INDICATOR).AddComponent<UIWaitingIndicator>();
	}

	#region Properties
	public int LayerId
	{
		get { return gameObject.layer; }
		set { gameObject.layer = value; }
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set {
			base.SortingOrder = value;
			// Relies on the renderer that Awake attached.
			GetComponent<MeshRenderer>().sortingOrder = value;
		}
	}

	public override Color Color
	{
		get { return _color; }
		set {
			_color = value;
			UpdateColors();
		}
	}
	#endregion

	#region Lifecycle
	void Awake()
	{
		_mesh = RectMesh.AttachMesh(gameObject);

		var vertices = new Vector3[DOTS * 4];
		var uv = new Vector2[vertices.Length];
		var triangles = new int[DOTS * 6];
		for (int i = 0; i < DOTS; i++)
		{
			// Dots start at the top and go clockwise: dot 2 sits at angle 0, at (22, 0). Each dot
			// spans ±5 around its centre.
			float angle = Mathf.PI * 0.5f - Mathf.PI * 2f * i / DOTS;
			var center = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * RADIUS;
			vertices[i * 4] = center + new Vector3(-DOT_SIZE, -DOT_SIZE);
			vertices[i * 4 + 1] = center + new Vector3(-DOT_SIZE, DOT_SIZE);
			vertices[i * 4 + 2] = center + new Vector3(DOT_SIZE, DOT_SIZE);
			vertices[i * 4 + 3] = center + new Vector3(DOT_SIZE, -DOT_SIZE);
			uv[i * 4] = new Vector2(0, 0);
			uv[i * 4 + 1] = new Vector2(0, 1);
			uv[i * 4 + 2] = new Vector2(1, 1);
			uv[i * 4 + 3] = new Vector2(1, 0);
			var t = new [] { 0, 1, 2, 0, 2, 3 };
			for (int k = 0; k < 6; k++)
				triangles[i * 6 + k] = i * 4 + t[k];
		}
		_mesh.vertices = vertices;
		_mesh.uv = uv;
		_mesh.triangles = triangles;
		_mesh.RecalculateBounds();
		UpdateColors();
	}

	void Update()
	{
		_time += Time.deltaTime;
		if (_time < STEP_TIME)
			return;
		// Leftover time is kept, and a long frame still advances only one dot.
		_time -= STEP_TIME;
		_head = (_head + 1) % DOTS;
		UpdateColors();
	}
	#endregion

	/// <summary>
	/// The head dot has the full colour, the dots behind it fade out
	/// </summary>
	void UpdateColors()
	{
		// Guards Color being set before Awake has built the mesh.
		if (_mesh == null)
			return;
		var colors = new Color[DOTS * 4];
		for (int i = 0; i < DOTS; i++)
		{
			// With the head at 3, dot 1 is 2 behind, giving 1 − 2/8 = 0.75 of the alpha. Dot 4 is
			// 7 behind and gets 1/8.
			int behind = (_head - i + DOTS) % DOTS;
			var c = _color.SetOpacity(_color.a * (1f - (float)behind / DOTS));
			for (int k = 0; k < 4; k++)
				colors[i * 4 + k] = c;
		}
		_mesh.colors = colors;
	}
}
