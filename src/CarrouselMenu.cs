using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// Scrolling menu: its children stand on one line, DistanceStep apart, and the one nearest its middle is selected.
/// Dragging scrolls them, releasing brings the selected one to the middle, tapping a child brings that one.
/// In the Round style the children shrink (and fade by ScaleToAlpha) by ScaleStep a step away from the middle.
/// </summary>
[AddComponentMenu("K HUD/CarrouselMenu")]
public class CarrouselMenu : KGUI
{
	public enum ScrollOrientation { Horizontal, Vertical }
	public enum ScrollStyle { Linear, Round }

	#region Variables
	/// <summary>
	/// Each frame a snap covers Mathf.Min(1, deltaTime * 10) of the remaining distance. At 60 fps
	/// that is about a sixth, so a gap of 100 becomes about 83.
	/// </summary>
	const float SNAP_SPEED = 10f;

	protected List<KGUI> _childs = new List<KGUI>();
	protected List<float> _positions = new List<float>();
	protected int _selectedIndex;

	public ScrollOrientation Orientation;
	public ScrollStyle Style;
	public float DistanceStep = 100f;
	public float ScaleStep = 0.2f;
	public float ScaleToAlpha = 1f;
	public float ChildsZMargin;
	public bool UserInteractive = true;
	public bool TapEnabled = true;

	BoxCollider2D _collider;
	PressGesture _pressGesture;
	TapGesture _tapGesture;
	bool _dragging;
	bool _moved;
	Vector3 _dragPoint;
	/// <summary>
	/// -1 means no snap is under way. Otherwise this is the child being brought to the middle.
	/// </summary>
	int _snapIndex = -1;
	#endregion

	#region Properties
	public Vector2 ColliderSize
	{
		get { return _size; }
		set {
			_size = value;
			_collider.size = value;
		}
	}

	public int Count
	{
		get { return _childs.Count; }
	}

	public KGUI this[int index]
	{
		get { return _childs[index]; }
	}
	#endregion

	#region Lifecycle
	protected virtual void Awake()
	{
		_collider = gameObject.AddComponent<BoxCollider2D>();
		_pressGesture = gameObject.AddComponent<PressGesture>();
		var releaseGesture = gameObject.AddComponent<ReleaseGesture>();
		_tapGesture = gameObject.AddComponent<TapGesture>();

		_pressGesture.StateChanged += (sender, args) =>
		{
			if (args.State == Gesture.GestureState.Ended && UserInteractive)
			{
				// A new press cancels any snap in progress, so the drag alone moves the children.
				_dragging = true;
				_moved = false;
				_snapIndex = -1;
				_dragPoint = WorldPoint(_pressGesture.ScreenPosition);
			}
		};

		releaseGesture.StateChanged += (sender, args) =>
		{
			if (args.State == Gesture.GestureState.Ended && _dragging)
			{
				_dragging = false;
				// A release without movement keeps a snap target a tap has already set. In every
				// other case Sort picks the child nearest the middle.
				if (_moved || _snapIndex < 0)
					Sort();
			}
		};

		_tapGesture.StateChanged += (sender, args) =>
		{
			if (args.State == Gesture.GestureState.Ended && TapEnabled && UserInteractive)
				OnTap(WorldPoint(_tapGesture.ScreenPosition) - transform.position);
		};
	}

	void Update()
	{
		if (_childs.Count == 0)
			return;

		if (_dragging)
		{
			var point = WorldPoint(_pressGesture.ScreenPosition);
			// Only the movement since the last frame is applied, because _dragPoint follows the
			// finger.
			var delta = Orientation == ScrollOrientation.Vertical ? point.y - _dragPoint.y : point.x - _dragPoint.x;
			_dragPoint = point;
			if (delta != 0f)
			{
				_moved = true;
				Scroll(CorrectDelta(delta));
			}
		}
		else if (_snapIndex >= 0)
		{
			var delta = -_positions[_snapIndex];
			// Within half a unit the last step lands exactly on the middle and the snap ends.
			if (Mathf.Abs(delta) < 0.5f)
				_snapIndex = -1;
			else
				delta *= Mathf.Min(1f, Time.deltaTime * SNAP_SPEED);
			Scroll(delta);
		}
	}

	public override void Load()
	{
		SetPositions();
		UpdateChilds();
		base.Load();
	}
	#endregion

	#region Methods
	public void AddChilds(KGUI[] childs)
	{
		foreach (var child in childs)
		{
			child.transform.parent = transform;
			_childs.Add(child);
			_positions.Add(0f);
		}

		// Children added before Load are laid out by Load itself.
		if (_isLoaded)
		{
			SetPositions();
			UpdateChilds();
		}
	}

	/// <summary>
	/// Selects a child and lays the others out around it at once
	/// </summary>
	public void SetSelection(int index)
	{
		_snapIndex = -1;
		_selectedIndex = index;
		SetPositions();
		UpdateChilds();
	}

	/// <summary>
	/// Moves every child by delta along the line
	/// </summary>
	public void Scroll(float delta)
	{
		for (int i = 0; i < _positions.Count; i++)
			_positions[i] += delta;
		CheckSelectedIndex();
		UpdateChilds();
	}

	/// <summary>
	/// Selects the child nearest the middle
	/// </summary>
	protected void CheckSelectedIndex()
	{
		if (_positions.Count == 0)
			return;
		int nearest = 0;
		for (int i = 1; i < _positions.Count; i++)
			if (Mathf.Abs(_positions[i]) < Mathf.Abs(_positions[nearest]))
				nearest = i;
		_selectedIndex = nearest;
	}

	protected bool IsPositionInside(float position)
	{
		// A position is inside when it lies within half the collider's length along the scroll
		// axis. It reads _size, so set the collider's size only through ColliderSize.
		return Mathf.Abs(position) <= (Orientation == ScrollOrientation.Vertical ? ColliderSize.y : ColliderSize.x) * 0.5f;
	}

	/// <summary>
	/// Positions of the children with the selected one in the middle: left to right, or top to bottom
	/// </summary>
	protected virtual void SetPositions()
	{
		// An out-of-range selection falls back to 0, including when there are no children.
		if (_selectedIndex < 0 || _selectedIndex >= _childs.Count)
			_selectedIndex = 0;
		// Y grows upward, so in the vertical layout later children go down. With DistanceStep 100
		// and child 2 selected, horizontal positions are -200, -100, 0, 100.
		float direction = Orientation == ScrollOrientation.Vertical ? -1f : 1f;
		for (int i = 0; i < _positions.Count; i++)
			_positions[i] = (i - _selectedIndex) * DistanceStep * direction;
	}

	protected virtual void UpdateChilds()
	{
		for (int i = 0; i < _childs.Count; i++)
		{
			var gui = _childs[i];
			float position = _positions[i];
			// With ScaleStep 0.2, a child one step away gets scale 0.8 and opacity 1 - 0.2 *
			// ScaleToAlpha. Five steps away the scale is 0 and the child is hidden.
			float scale = Style == ScrollStyle.Round ? 1f - Mathf.Abs(position) / DistanceStep * ScaleStep : 1f;

			// Hidden children are deactivated, and OnTap ignores inactive ones.
			bool isInside = scale > 0f && IsPositionInside(position);
			gui.gameObject.SetActive(isInside);
			if (!isInside)
				continue;

			gui.transform.localPosition = Orientation == ScrollOrientation.Vertical ? new Vector3(0f, position, ChildsZMargin)
			                                                                         : new Vector3(position, 0f, ChildsZMargin);
			gui.transform.localScale = new Vector3(scale, scale, 1f);
			gui.Color = Help.SetOpacity(gui.Color, 1f - (1f - scale) * ScaleToAlpha);
		}
	}

	/// <summary>
	/// Limits a scroll so that the middle stays between the first and the last child
	/// </summary>
	protected virtual float CorrectDelta(float delta)
	{
		// Keeps zero between the first and last child. Min and Max cover both orientations, since
		// the order reverses when vertical. Example: first -50, delta +80 gives 30, so delta
		// shrinks to 50 and the first child stops in the middle.
		float first = _positions[0] + delta;
		float last = _positions[_positions.Count - 1] + delta;
		// With a single child, first equals last, and that child is held in the middle.
		if (Mathf.Min(first, last) > 0f)
			delta -= Mathf.Min(first, last);
		else if (Mathf.Max(first, last) < 0f)
			delta -= Mathf.Max(first, last);
		return delta;
	}

	/// <summary>
	/// After a drag: brings the selected child to the middle
	/// </summary>
	protected virtual void Sort()
	{
		CheckSelectedIndex();
		_snapIndex = _selectedIndex;
	}

	void OnTap(Vector3 localPoint)
	{
		float point = Orientation == ScrollOrientation.Vertical ? localPoint.y : localPoint.x;
		// The tap point is taken relative to the menu's world position. If several children lie
		// within half a step of it, the last one wins.
		for (int i = 0; i < _positions.Count; i++)
			if (_childs[i].gameObject.activeSelf && Mathf.Abs(_positions[i] - point) <= DistanceStep * 0.5f)
				_snapIndex = i;
	}

	static Vector3 WorldPoint(Vector2 screenPosition)
	{
		return Alpha.SceneController.Instance.camera.ScreenToWorldPoint(screenPosition);
	}
	#endregion
}
