/*
 * Shows a friend card: a background, an avatar sprite made from a texture, and a turns icon with a
 * red number below the avatar. The card flips in on load. Only Load(avatar, turns) is usable,
 * because the parameterless Load throws.
 */
using System;
using Alpha;
using TouchScript.Gestures;
using UnityEngine;

public class FriendControl : KSprite {
	
	private SpriteRenderer _avatar;
	
	private KSprite _icon;
	private KText _turns;
	
	public FriendControl() {
	}

	public override void Load() {
		throw new System.NotSupportedException("Loading ReputationIcon without parameters doesn't supported!");
	}
	
	public void Load(Texture2D avatar, int turns) {
		base.Load("Atlases/Result/Result", "FriendBack");
		
		_avatar = new GameObject("Avatar").AddComponent<SpriteRenderer>();
		_avatar.transform.parent = transform;
		_avatar.transform.localPosition = new Vector3((Size.x * -.5f) - 9, 17, -1);
		// The sprite covers the whole texture with a centered pivot and 1 pixel per unit, so it
		// renders at the texture's pixel size.
		_avatar.sprite = UnityEngine.Sprite.Create(avatar, new Rect(0, 0, avatar.width, avatar.height), new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
	
		
		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		_icon.transform.localPosition = _avatar.transform.localPosition;
		_icon.Load("Atlases/Result/Result", "FriendTurnsIcon") ;

		_turns = new GameObject("Turns").AddComponent<KText>();
		_turns.transform.parent = transform;
		_turns.transform.localPosition = _avatar.transform.localPosition;
		_turns.FontPath = "Fonts/Rodchenko";
		_turns.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
		_turns.VerticalAlignment = TextLabel.VerticalAlignment.Center;
		_turns.FontSize = 29;
		_turns.Color = Palette.Red;
		_turns.Text = turns.ToString();
		_turns.Load();
		
		// Both start at the avatar position. The icon shifts left by half the text width and the
		// text shifts right by half the icon width, each with a 3-unit gap, so the pair sits side
		// by side under the avatar.
		_icon.transform.Translate((_turns.Size.x * -.5f) - 3, -63, -1);
		_turns.transform.Translate((_icon.Size.x * .5f) + 3, -66, -1);
		
		AnimateIn();
	}

	/// <summary>
	/// Takes the avatar's world x and y but the card's own z.
	/// </summary>
	public Vector3 GetCrownPosition() {
		return new Vector3(_avatar.transform.position.x, _avatar.transform.position.y, transform.position.z);
	}
	
	private void AnimateIn() {
		Animations.VerticalFlipIn(this);
	}
}
