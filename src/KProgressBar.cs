/*
 * Draws a fill bar by adding a clipped sprite in Load and narrowing its clip rectangle to a
 * fraction of the width it had just after loading. A Value set before Load is only stored, and
 * Load applies it. Boost animates Value from a coroutine, and each frame goes through the Value
 * setter.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class direct rescale tk2dClippedSprite
/// </summary>

[AddComponentMenu("K HUD/KProgressBar")]
public class KProgressBar : KGUI
{
	public string SpritePath;
	public string CollectionPath;

	tk2dClippedSprite _sprite;
	float _value = 0.0f;
	Rect _spriteSize;

	#region Properties
	public override int SortingOrder
	{
		get
		{ return base.SortingOrder; }
		set
		{
			base.SortingOrder = value;
			if (_isLoaded)
			{
				_sprite.SortingOrder = value;
			}
		}
	}

	public override int Layer
	{
		get
		{ return base.Layer; }
		set
		{
			base.Layer = value;
			if (_isLoaded)
			{
				_sprite.gameObject.layer = value;
			}
		}
	}

	[HideInInspector]
	public float Value
	{
		get
		{ return _value; }
		set
		{
			_value = value;
			if (_isLoaded)
			{
				UpdateBar();
			}
		}
	}

	#endregion

	/// <summary>
	/// Width is the loaded full width times Value, so a full width of 200 with Value 0.25 gives 50;
	/// x, y and height are kept.
	/// </summary>
	void UpdateBar()
	{
		_sprite.ClipRect = new Rect(_sprite.ClipRect.x,
			_sprite.ClipRect.y,
			_spriteSize.width * Value,
			_spriteSize.height);
	}

	public override void Load()
	{
		tk2dSpriteCollectionData collection = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		_sprite = gameObject.AddComponent<tk2dClippedSprite>();
		_sprite.SetSprite(collection, SpritePath);
		_sprite.SortingOrder = SortingOrder;

		// Recorded before UpdateBar so that every later fraction is taken of the full width.
		_spriteSize = _sprite.ClipRect;
		UpdateBar();
		base.Load();
	}

	public void Boost(float boostValue)
	{
		StartCoroutine(SoftUpdate(boostValue));
	}

	/// <summary>
	/// Progress rises by 0.1 per frame, about eleven frames in all, and then the exact end value is
	/// set.
	/// </summary>
	IEnumerator SoftUpdate(float boostValue)
	{
		var start = Value;
		var end = start + boostValue;
		var prgrss = 0.0f;
		while (prgrss <= 1)
		{
			Value = Mathf.Lerp(start, end, prgrss);
			yield return null;
			prgrss += 0.1f;
		}
		Value = end;
	}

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
		}
	}
}
