/*
 * Builds a sprite button on a nine-slice sprite whose drawn size follows Size rather than the
 * sprite's own bounds. A Size set before loading is only stored, and LoadSprite applies it; after
 * loading, the setter also resizes the sprite and the collider. The border properties read and
 * write the sliced sprite's borders directly, so they need the sprite to exist.
 */
using UnityEngine;

/// <summary>
/// This button can be resized by future developer
/// </summary>
[AddComponentMenu("K HUD/KResizableButton")]
public class KSlicedButton : KSpriteButton
{
	#region Interface
	public float BorderBottom
	{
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
	#endregion
	
	#region LoadLoadSprite
	protected override void LoadSprite()
	{
		_data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		_sprite = gameObject.AddComponent<tk2dSlicedSprite>();
		_sprite.SetSprite(_data, NormalSpritePath);
		_sprite.SortingOrder = SortingOrder;
		(_sprite as tk2dSlicedSprite).anchor = tk2dBaseSprite.Anchor.MiddleCenter;
		
		(_sprite as tk2dSlicedSprite).dimensions = _size;
	}

	#endregion
	
	#region Properties
	public override Vector2 Size 
	{
		get { return _size; }
		set
		{
			_size = value;
			if ((_sprite as tk2dSlicedSprite) != null)
			{
				(_sprite as tk2dSlicedSprite).dimensions = _size;
				collider.size = _size;
			}
		}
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
			// The sprite gets the full color, but the label gets only its alpha and keeps its own
			// tint, so alpha 0.5 fades both by the same amount.
			if (Label != null)
				Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, value.a);
		}
	}
	#endregion
}
