/*
 * A button drawn as one RectMesh rectangle, whose colour switches between a normal colour and a
 * pressed colour derived from it. Awake adds the mesh and the default size; Load builds the mesh
 * and sets the collider to at least the minimum touch area. Size changes reach the mesh and
 * collider only once the button is loaded.
 */
using UnityEngine;

/// <summary>
/// Plain button: a coloured rectangle (RectMesh) with a label
/// </summary>
[AddComponentMenu("K HUD/KSimpleButton")]
public class KSimpleButton : KButton
{
	#region Variables
	private const float COLOR_SHIFT = 0.1f;
	public static readonly Vector2 DEFAULT_SIZE = new Vector2(235, 75);

	protected RectMesh _sprite;

	//Normal color. Setting it resets PressedColor to auto mode
	Color _normalColor = Palette.Red;
	//Nullable pressed color. If not set manually - it will create automaticly using _normalColor
	Color? _pressedColor;
	#endregion

	protected override void Awake()
	{
		base.Awake();
		_sprite = gameObject.AddComponent<RectMesh>();
		_size = DEFAULT_SIZE;
	}

	#region Properties
	public Color NormalColor
	{
		get { return _normalColor; }
		set {
			_normalColor = value;
			_pressedColor = null;
		}
	}

	public Color PressedColor
	{
		// Each channel moves 0.1 up if that stays within 1, otherwise 0.1 down, e.g. red 0.95
		// becomes 0.85 and green 0.2 becomes 0.3; alpha is kept and the result is cached until
		// NormalColor is set again.
		get { return _pressedColor ?? (_pressedColor = new Color(_normalColor.r + COLOR_SHIFT <= 1 ? _normalColor.r + COLOR_SHIFT : _normalColor.r - COLOR_SHIFT,
		                                                         _normalColor.g + COLOR_SHIFT <= 1 ? _normalColor.g + COLOR_SHIFT : _normalColor.g - COLOR_SHIFT,
		                                                         _normalColor.b + COLOR_SHIFT <= 1 ? _normalColor.b + COLOR_SHIFT : _normalColor.b - COLOR_SHIFT,
		                                                         _normalColor.a)).Value;
		}
		set { _pressedColor = value; }
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set {
			base.SortingOrder = value;
			_sprite.SortingOrder = value;
		}
	}

	public override States State
	{
		get { return _state; }
		set {
			_state = value;
			// Only the Pressed state shows the pressed colour; every other state uses the normal
			// colour.
			_sprite.Color = _state == States.Pressed ? PressedColor : NormalColor;
		}
	}

	public override Vector2 Size
	{
		get { return _size; }
		set {
			_size = value;
			// Before Load the size is only stored, and Load builds the mesh at that size.
			if (_isLoaded)
			{
				_sprite.Size = _size;
				// The collider never shrinks below Help.TouchAreaMinSize on either axis, so small
				// buttons stay easy to tap.
				collider.size = Vector2.Max(_size, Help.TouchAreaMinSize);
			}
		}
	}
	#endregion

	#region Load
	public override void Load()
	{
		_sprite.Build(_size, NormalColor);

		base.Load();

		collider.size = Vector2.Max(_size, Help.TouchAreaMinSize);
	}
	#endregion

	#region Common Properties
	public override Color Color
	{
		get { return _sprite.Color; }
		set {
			_sprite.Color = value;
			// The label keeps its own RGB and takes only the alpha, so fading the button fades its
			// text too.
			if (Label != null)
				Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, value.a);
		}
	}
	#endregion
}
