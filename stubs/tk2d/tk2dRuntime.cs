// Stand-in for 2D Toolkit's runtime namespace (tk2dRuntime), which src imports (Help.cs): here it holds the
// maker of the blank sprites a collection answers with, since no art ships.
using UnityEngine;

namespace tk2dRuntime
{
	public static class BlankSprite
	{
		// Side of a blank square sprite, in pixels (one unit per pixel).
		public const float Size = 100f;

		public static tk2dSpriteDefinition Create(string spriteName) {
			float h = Size * 0.5f;
			return new tk2dSpriteDefinition {
				name = spriteName,
				positions = new[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(-h, h, 0), new Vector3(h, h, 0) },
				uvs = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
				indices = new[] { 0, 3, 1, 0, 2, 3 },
			};
		}
	}
}
