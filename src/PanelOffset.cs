/*
 * A spacer whose size reports zero width and Height; setting Size truncates y to an integer.
 */
using Alpha;
using UnityEngine;

public class PanelOffset : KGUI {
	
	public int Height;
	
	public override Vector2 Size {
		get { return new Vector2(0, Height); }
		set { Height = (int) value.y; }
	}
}
