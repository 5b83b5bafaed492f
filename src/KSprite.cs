/*
 * Wraps a single tk2d sprite loaded by collection path and sprite name. Sorting order, layer and
 * color are kept on the component and copied onto the sprite at load and on each later change.
 * Loading must go through Load with a collection and a sprite name, because the parameterless Load
 * throws. Before loading, the setters only store values; after it, they also update the sprite.
 */
using UnityEngine;
using System;

/// <summary>
/// Simple 2D sprite
/// </summary>
[AddComponentMenu("K HUD/KSprite")]
public class KSprite : KGUI
{
	#region Variables
	private string _spriteName;
	public string CollectionPath;
	public bool MakeBoxCollider;
	public bool CalculateNormals;
	tk2dSprite _sprite;
	#endregion
	
	#region Properites
	public string SpriteName
	{
		set	 {
			_spriteName = value;
			// Before loading, only the name is stored; afterwards the collection is loaded again
			// from CollectionPath and the sprite is switched.
			if (_isLoaded)
				if (Sprite != null)
			{
				tk2dSpriteCollectionData _data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
				Sprite.SetSprite(_data, _spriteName);
			}
		}
		get	 {
			return _spriteName;
		}
	}

	public override int SortingOrder
	{
		get {
			return base.SortingOrder;
		}
		set {
			base.SortingOrder = value;
			if (_isLoaded)
			{
				Sprite.SortingOrder = value;
			}
		}
	}
	
	public override int Layer
	{
		get { return base.Layer; }
		set 
		{
			base.Layer = value;
			if (_isLoaded)
			{
				Sprite.gameObject.layer = value;
			}
		}
	}

	public virtual tk2dBaseSprite Sprite
	{
		get { return _sprite; }
	}
	#endregion

	#region Methods
	public void SetInnerScale(float x, float y)
	{
		Sprite.scale = new Vector3(x, y, 1);
	}

	public void ReloadSprite()
	{
		var collection = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		Sprite.SetSprite(collection, SpriteName);
	}
	#endregion
	
	#region Load
	
	public override void Load()
	{
		throw new NotSupportedException( name + ": Loading KSprite without parameters doesn't supported!");
	}
	public virtual void Load(string collection, string sprite)
	{
		CollectionPath = collection;
		SpriteName = sprite;

		tk2dSpriteCollectionData _data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

		_sprite = gameObject.AddComponent<tk2dSprite>();
		_sprite.SetSprite(_data, SpriteName);
		_sprite.SortingOrder = SortingOrder;
		_sprite.gameObject.layer = Layer;
		_sprite.color = Color;

		// Recomputes normals on the mesh of this object's MeshFilter, so that component must be
		// present.
		if (CalculateNormals)
		{
			Mesh m = gameObject.GetComponent<MeshFilter>().mesh;
			m.RecalculateNormals();
		}

		if (MakeBoxCollider)
			gameObject.AddComponent<BoxCollider2D>();

		base.Load();
	}
	#endregion

	#region Common Properties
	/// <summary>
	/// Size comes from the sprite's bounds, so it needs a loaded sprite and cannot be set.
	/// </summary>
	public override Vector2 Size
	{
		get {
			return Sprite.GetBounds ().size;
		}
		set {
			throw new NotImplementedException("You can not set a KSprite size!");
		}
	}

	public override Color Color
	{
		get { return base.Color;}
		set {
			base.Color = value;
			if (_isLoaded)
			{
				Sprite.color = value;
			}
		}
	}
	
	#endregion

	#region Methods
	/// <summary>
	/// Clone this KSprite
	/// </summary>
	/// <returns></returns>
	public KSprite Clone()
	{
		// Only the layer, parent, local position and the same collection and sprite name carry
		// over to the copy; color, sorting order and the collider and normals flags are not
		// copied.
		var sprite = new GameObject(name + "Copy").AddComponent<KSprite>();
		sprite.Layer = Layer;
		sprite.transform.parent = transform.parent;
		sprite.transform.localPosition = transform.localPosition;
		sprite.Load(CollectionPath, SpriteName);
		return sprite;
	}
	#endregion
}
