using UnityEngine;

/// <summary>
/// This button can be resized by future developer
/// </summary>
[AddComponentMenu("K HUD/KResizableButton")]
public class KResizableButton : KSpriteButton
{
	#region Interface
	public float BorderBottom
	{
		// These casts give null until LoadSprite has created the tk2dSlicedSprite, so reading or
		// writing a border before Load throws.
		get { return (_sprite as tk2dSlicedSprite).borderBottom; }
		set { (_sprite as tk2dSlicedSprite).borderBottom = value; }
	}
	public float BorderTop
	{
		get { return (_sprite as tk2dSlicedSprite).borderTop; }
		set { (_sprite as tk2dSlicedSprite).borderTop = value; }
	}
	public float BorderLeft
	{
		get { return (_sprite as tk2dSlicedSprite).borderLeft; }
		set { (_sprite as tk2dSlicedSprite).borderLeft= value; }
	}
	public float BorderRight
	{
		get { return (_sprite as tk2dSlicedSprite).borderRight; }
		set { (_sprite as tk2dSlicedSprite).borderRight= value; }
	}
	
	/// <summary>
	/// Extra parameter. Is used to save current width BEFORE tk2dUILayout size change
	/// </summary>
	public float Width;
	/// <summary>
	/// Extra parameter. Is used to save current height BEFORE tk2dUILayout size change
	/// </summary>
	public float Height;
	#endregion
	
	#region LoadLoadSprite
	protected override void LoadSprite()
	{
		_data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		_sprite = gameObject.AddComponent<tk2dSlicedSprite>();
		_sprite.SetSprite(_data, NormalSpritePath);
		_sprite.SortingOrder = SortingOrder;
		(_sprite as tk2dSlicedSprite).anchor = tk2dBaseSprite.Anchor.MiddleCenter;
		// This must run after SetSprite, because the size comes from the sprite bounds and the
		// label width.
		UpdateSize();
	}

	#endregion
	
	#region Properties
	public Vector3 Size
	{
		get {
			return new Vector3(Width, Height, 0);
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Calculation Size, so It will fir any Label text size + optional border size
	/// </summary>
	void UpdateSize()
	{
		// Both values are in pixels. Width is the label width plus the border fractions of the
		// sprite width. For example, label 2, borders 0.1 + 0.1, sprite width 1 and 100 pixels per
		// meter give (2 + 0.2) * 100 = 220.
		Height = _sprite.GetBounds ().size.y * Alpha.SceneController.Instance.PixelsPerMeter;
		Width = (Label.Size.x + (BorderLeft + BorderRight) * _sprite.GetBounds ().size.x) * Alpha.SceneController.Instance.PixelsPerMeter;
		(_sprite as tk2dSlicedSprite).dimensions = new Vector2(Width, Height);
	}
	#endregion
	
	#region Event Handlers
	protected override void OnPress()
	{
		base.OnPress();
		gameObject.transform.localScale = new Vector3(ScaleFactor, ScaleFactor, ScaleFactor);
	}
	
	protected override void OnUnpress()
	{
		base.OnUnpress();
		// The scale is reset to exactly 1, not to whatever scale was set before the press.
		gameObject.transform.localScale = new Vector3(1, 1, 1);
	}
	#endregion
		
	#region Common Properties
	public override Color Color
	{
		get {
			if (!_isLoaded)
				Load();
			return _sprite.color;
		}		
		set {
			if (!_isLoaded)
				Load();
			_sprite.color = value;
			// The label keeps its own RGB and only takes the new alpha.
			if (Label != null)
				Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, value.a);
		}
	}
	#endregion
}
