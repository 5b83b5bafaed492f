using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Lets the actions animate a tk2d sprite: its transform, and the sprite's colour.
	/// </summary>
	public class ActionTk2dBaseSpriteTarget : ActionTransformTarget
	{
		readonly tk2dBaseSprite _sprite;

		public ActionTk2dBaseSpriteTarget(tk2dBaseSprite sprite, bool localMode = false)
			: base(sprite.transform, localMode)
		{
			_sprite = sprite;
		}

		public override Color Color
		{
			get { return _sprite.color; }
			set { _sprite.color = value; }
		}
	}
}
