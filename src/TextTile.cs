/*
 * Text laid over a background rectangle of fixed width, wrapping at 85% of that width. The tile
 * reports the background's size as its own.
 */
using UnityEngine;

public class TextTile : KText
{
	private RectMesh _back;

	public float MinHeight = 100;
	public float Width = Help.TargetScreenSize.x * 0.9f;
	public Color BackColor = Color.white;

	public override void Load()
	{
		MaxWidth = Width*0.85f;
		base.Load();

		Vector3 textSize = base.Size;

		_back = new GameObject("Back").AddComponent<RectMesh>();
		_back.transform.parent = transform;
		_back.transform.localPosition = new Vector3(0, 0, 0.1f);
		// Example: text 60 high gives max(100, 100) = 100. Text 90 high gives 130.
		_back.Build(new Vector3(Width, Mathf.Max(MinHeight, textSize.y + 40), 0), BackColor);
	}

	public override Vector2 Size
	{
		get { return _back.Size; }
	}
}
