using UnityEngine;

/// <summary>
/// Toggle button of the settings (sound, music): each tap switches it between Normal and Checked.
/// Checked shows the sprite's "Inactive" variant in PressedColor.
/// </summary>
[AddComponentMenu("K HUD/SettingsButton")]
public class SettingsButton : KSpriteButton
{
	public class SettingsButtonStates : States
	{
		public static readonly SettingsButtonStates Checked = new SettingsButtonStates("Checked");

		protected SettingsButtonStates(string value) : base(value)
		{
		}
	}

	#region Properties
	public override States State
	{
		get { return _state; }
		set {
			if (value != SettingsButtonStates.Checked)
			{
				base.State = value;
				return;
			}
			_state = value;
			Color = PressedColor;
			_sprite.SetSprite(_data, DisabledSpritePath);
		}
	}

	public bool TextVisible
	{
		get { return Label != null && Label.gameObject.activeSelf; }
		set {
			if (Label != null)
				Label.gameObject.SetActive(value);
		}
	}
	#endregion

	#region Event Handlers
	public override void InvokePress()
	{
		State = State == SettingsButtonStates.Checked ? States.Normal : SettingsButtonStates.Checked;
		base.InvokePress();
	}

	protected override void OnPress()
	{
	}

	protected override void OnUnpress()
	{
		SoundManager.Instance.PlaySfx(ClickSfx != null ? ClickSfx : ClickDefaultSfx, false);
	}
	#endregion
}
