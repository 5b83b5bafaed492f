// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite):
// each holds its sprite, colour, scale, flips and sorting order, and answers its bounds;
// it keeps a MeshFilter and a MeshRenderer on its object as tk2d does, but nothing is drawn.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	tk2dSpriteDefinition _definition;
	Color _color = Color.white;
	Vector3 _scale = Vector3.one;
	int _sortingOrder;

	// What the sprite shows (read by the host's screen listing).
	public tk2dSpriteDefinition CurrentSprite { get { return _definition; } }

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale {
		get { return _scale; }
		set { _scale = value; }
	}

	public bool FlipX {
		get { return _scale.x < 0; }
		set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
	}

	public bool FlipY {
		get { return _scale.y < 0; }
		set { _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
	}

	public int SortingOrder {
		get { return _sortingOrder; }
		set {
			_sortingOrder = value;
			EnsureMesh().sortingOrder = value;
		}
	}

	void Awake() {
		EnsureMesh();
	}

	public bool SetSprite(tk2dSpriteCollectionData collection, string spriteName) {
		EnsureMesh();
		if (collection == null) {
			_definition = null;
			return false;
		}
		_definition = collection.GetSpriteDefinition(spriteName);
		OnSpriteChanged();
		return true;
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() {
		return _definition;
	}

	// The mesh is never built here: a rebuild has nothing to do.
	public void ForceBuild() {
	}

	// Local bounds of the sprite's quad, scaled.
	public Bounds GetBounds() {
		Rect r = LocalRect();
		Vector3 s = new Vector3(Mathf.Abs(_scale.x), Mathf.Abs(_scale.y), Mathf.Abs(_scale.z));
		return new Bounds(new Vector3(r.center.x * _scale.x, r.center.y * _scale.y, 0), new Vector3(r.width * s.x, r.height * s.y, 0));
	}

	protected virtual void OnSpriteChanged() {
	}

	// Unscaled local rectangle covered by the sprite.
	protected virtual Rect LocalRect() {
		return _definition != null ? _definition.LocalRect : new Rect(0, 0, 0, 0);
	}

	MeshRenderer EnsureMesh() {
		if (GetComponent<MeshFilter>() == null)
			gameObject.AddComponent<MeshFilter>();
		MeshRenderer r = GetComponent<MeshRenderer>();
		if (r == null)
			r = gameObject.AddComponent<MeshRenderer>();
		return r;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

// A nine-slice sprite: its size is its dimensions (in pixels, one unit per pixel), placed by its anchor.
public class tk2dSlicedSprite : tk2dBaseSprite
{
	public float borderLeft;
	public float borderRight;
	public float borderTop;
	public float borderBottom;

	public Vector2 dimensions { get; set; }
	public Anchor anchor { get; set; } = Anchor.MiddleCenter;

	public void SetBorder(float left, float bottom, float right, float top) {
		borderLeft = left;
		borderBottom = bottom;
		borderRight = right;
		borderTop = top;
	}

	// A new sliced sprite starts at the size of its first sprite.
	protected override void OnSpriteChanged() {
		if (dimensions.x == 0 && dimensions.y == 0 && CurrentSprite != null)
			dimensions = CurrentSprite.LocalRect.size;
	}

	protected override Rect LocalRect() {
		float w = dimensions.x, h = dimensions.y;
		int column = (int)anchor % 3, row = (int)anchor / 3;
		return new Rect(-w * 0.5f * column, -h * 0.5f * row, w, h);
	}
}

// A sprite showing only ClipRect, a rectangle in the sprite's own 0..1 coordinates.
public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect { get; set; } = new Rect(0, 0, 1, 1);

	protected override Rect LocalRect() {
		Rect r = base.LocalRect();
		Rect c = ClipRect;
		return new Rect(r.x + r.width * c.x, r.y + r.height * c.y, r.width * c.width, r.height * c.height);
	}
}
