using UnityEngine;

public class KSlicedSprite : KSprite
{
	#region Variables
	tk2dSlicedSprite _sprite;
	#endregion

	#region Properties
	/// <summary>
	/// Returning the sliced sprite here makes the KSprite members that go through Sprite, such as
	/// SortingOrder, Layer, SpriteName and Color, act on it.
	/// </summary>
	public override tk2dBaseSprite Sprite
	{
		get { return _sprite; }
	}

	/// <summary>
	/// Dimensions of the sliced sprite
	/// </summary>
	public override Vector2 Size
	{
		get {
			// This is the sliced dimensions, not the rendered bounds that KSprite reports.
			return _sprite.dimensions;
		}
		set {
			_sprite.dimensions = value;
		}
	}

	/// <summary>
	/// Function is Set Border for sliced sprite dynamicly
	/// </summary>
	public void SetBorder (float left, float bottom, float right, float top)
	{
		_sprite.SetBorder (left, bottom, right, top);
	}

	/// <summary>
	/// Set Anchor for sliced sprite
	/// </summary>
	public tk2dBaseSprite.Anchor Anchor
	{
		set {
			_sprite.anchor = value;
		}
		get	 {
			return _sprite.anchor;
		}
	}
	#endregion

	#region Load
	/// <summary>
	/// Load this sliced sprite with specific sprite name and sprite collection. Right now it doesn't work without it.
	/// </summary>
	public override void Load(string collection, string sprite)
	{
		CollectionPath = collection;
		SpriteName = sprite;
		
		tk2dSpriteCollectionData _data = Resources.Load(collection,typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

		_sprite = gameObject.AddComponent<tk2dSlicedSprite>();
		_sprite.SetSprite(_data, SpriteName);
		_sprite.SortingOrder = SortingOrder;
		_sprite.gameObject.layer = Layer;
		_sprite.color = Color;
		_sprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
		
		if (CalculateNormals)
		{
			Mesh m = gameObject.GetComponent<MeshFilter>().mesh;
			m.RecalculateNormals();
		}
		
		if (MakeBoxCollider)
			gameObject.AddComponent<BoxCollider2D>();
		
		// base.Load() would resolve to KSprite.Load(), which always throws, so the flag is set
		// here directly.
		_isLoaded = true;
	}
	#endregion
}
