/*
 * Shows text through a TextLabel that Load adds to the same object. Font size, alignment, text,
 * color and max width are stored on the component and copied onto the label at load; once the
 * label exists, each setter also forwards its value. Size reads the label, so it needs Load first.
 */
using UnityEngine;
using TextLabel = Alpha.TextLabel.TextLabel;

/// <summary>
/// This class direct invokes Alpha.TextLabel.TextLabel
/// </summary>
[AddComponentMenu("K HUD/KText")]
public class KText : KGUI
{
	#region Variables
	public string FontPath;
	TextLabel.HorizontalAlignment _horizontal;

	[HideInInspector]
	public TextLabel Label;

	TextLabel.VerticalAlignment _vertical;
	int _fontSize;
	string _text = "0";
	float _maxWidth;
	public bool StartFadingFromCurrentA;
	#endregion

	#region Properties
	public TextLabel.HorizontalAlignment HorizontalAlignment
	{
		get
		{ return _horizontal; }
		set
		{
			_horizontal = value;
			if (Label != null)
			{
				Label.Horizontal = value;
			}
		}
	}
	
	public TextLabel.VerticalAlignment VerticalAlignment
	{
		get
		{ return _vertical; }
		set
		{
			_vertical = value;
			if (Label != null)
			{
				Label.Vertical = value;
			}
		}
	}
	
	public int FontSize
	{
		get
		{ return _fontSize; }
		set
		{
			_fontSize = value;
			if (Label != null)
			{
				Label.FontSize = value;
			}
		}
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set {
			base.SortingOrder = value;
			if (_isLoaded)
			{
				Label.SortingOrder = value;
			}
		}
	}

	public override int Layer
	{
		get { return base.Layer; }
		set {
			base.Layer = value;
			if (_isLoaded)
			{
				// The label lives on this same object, so changing the object's layer also moves
				// the label.
				gameObject.layer = value;
			}
		}
	}
	#endregion

	#region Load
	public override void Load()
	{
		// This guard keeps a second call from adding another TextLabel.
		if (_isLoaded)
			return;
		
		Label = gameObject.AddComponent<TextLabel>();
		Label.Font = Resources.Load<Font>(FontPath);
		// This one font path gets a line spacing of 5; every other font keeps the label's default.
		if (FontPath == "Fonts/MyriadPro")
			Label.SpacingY = 5;
		Label.FontSize = FontSize;
		Label.Text = Text;
		Label.Color = _color;
		Label.Horizontal = HorizontalAlignment;
		Label.Vertical= VerticalAlignment;
		Label.SortingOrder = SortingOrder;
		Label.gameObject.layer = Layer;
		// Max width is held in meters and passed in pixels, with any fraction cut off, so 2.5 at
		// 100 pixels per meter gives 250.
		Label.MaxWidth = (int)(_maxWidth * Alpha.SceneController.Instance.PixelsPerMeter);

		base.Load();
	}
	#endregion

	#region Common Properties
	public override Vector2 Size
	{
		get {
			return Label.Size;
		}
	}

	public override Color Color
	{
		get { return _color;}
		set {
			_color = value;
			if (Label != null)
			Label.Color = value;
		}
	}

	public string Text
	{
		get { return _text; }
		set {
			_text = value;
			if (Label != null)
				Label.Text = value;
		}
	}

	public float MaxWidth
	{
		get { return _maxWidth; }
		set {
			_maxWidth = value;
			if (Label != null)
				Label.MaxWidth =  (int)(value * Alpha.SceneController.Instance.PixelsPerMeter);
		}
	}
	#endregion
}
