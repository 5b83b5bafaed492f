/*
 * Builds a pair of toggle buttons that mute or unmute sound effects and music in the SoundManager,
 * laid out side by side under one parent. Create only records the horizontal spacing, and Load
 * builds the buttons, so Load must run before UpdateText or HideText are called. Each press flips
 * the matching mute flag, and each button starts in the checked state when its sound is already
 * muted. The SortingOrder and Layer setters pass their values on to both buttons, so the group
 * always draws as one unit.
 */
using UnityEngine;

public class AudioControl : KGUI
{
    private SettingsButton _sfxButton;
    private SettingsButton _musicButton;

    /// <summary>
    /// Distance between the two button centres; any negative value tells Load to derive it from the
    /// screen width.
    /// </summary>
    public float Space = -1f;

    public static AudioControl Create(float space = -1f)
    {
        var control = new GameObject("AudioControl").AddComponent<AudioControl>();
        control.Space = space;
        return control;
    }

    public override void Load()
    {
        base.Load();

        // With a screen centre x of 640, the derived spacing is 384, which puts the buttons at
        // -192 and +192.
        if (Space < 0f)
        {
            Space = Help.ScreenCenter.x * 0.6f;
        }

        var labelOffset = 64f;

        _sfxButton = new GameObject("SFX").AddComponent<SettingsButton>();
        _sfxButton.transform.parent = transform;
        _sfxButton.transform.localPosition = new Vector3(-Space * 0.5f, 0f, 0f);
        _sfxButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _sfxButton.NormalSpritePath = "Sfx";
        _sfxButton.NormalColor = Color.white;
        _sfxButton.PressedColor = Color.white;
        _sfxButton.FontPath = "Fonts/MyriadPro";
        _sfxButton.FontSize = 30;
        _sfxButton.Text = LangLibrary.GetText("Settings.SFX");
        _sfxButton.Load();
        // Moves the caption 64 units below the icon; the height calculation at the end of Load
        // depends on this same offset.
        _sfxButton.Label.transform.Translate(0f, -labelOffset, 0f);
        _sfxButton.OnPressed += (sender, e) =>
        {
            SoundManager.Instance.MuteSfx = !SoundManager.Instance.MuteSfx;
        };
        if (SoundManager.Instance.MuteSfx)
        {
            _sfxButton.State = (KButton.States)SettingsButton.SettingsButtonStates.Checked;
        }

        _musicButton = new GameObject("Music").AddComponent<SettingsButton>();
        _musicButton.transform.parent = transform;
        _musicButton.transform.localPosition = new Vector3(Space * 0.5f, 0f, 0f);
        _musicButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _musicButton.NormalSpritePath = "Music";
        _musicButton.NormalColor = Color.white;
        _musicButton.PressedColor = Color.white;
        _musicButton.FontPath = "Fonts/MyriadPro";
        _musicButton.FontSize = 30;
        _musicButton.Text = LangLibrary.GetText("Settings.BGM");
        _musicButton.Load();
        _musicButton.Label.transform.Translate(0f, -labelOffset, 0f);
        _musicButton.OnPressed += (sender, e) =>
        {
            SoundManager.Instance.MuteMusic = !SoundManager.Instance.MuteMusic;
        };
        if (SoundManager.Instance.MuteMusic)
        {
            _musicButton.State = (KButton.States)SettingsButton.SettingsButtonStates.Checked;
        }

        // The height covers half of the icon plus label, the label offset and a 16 unit margin. An
        // icon of height 100 with a label of height 40 gives 70 + 64 + 16 = 150, so both buttons
        // move up by (150 - 100) / 2 = 25.
        _size = _sfxButton.Size;
        _size.y = (_sfxButton.Size.y + _sfxButton.Label.Size.y) * 0.5f + labelOffset + 16f;
        var shift = (_size.y - _sfxButton.Size.y) * 0.5f;
        _sfxButton.transform.Translate(0f, shift, 0f);
        _musicButton.transform.Translate(0f, shift, 0f);
    }

    public void UpdateText()
    {
        _sfxButton.Text = LangLibrary.GetText("Settings.SFX");
        _musicButton.Text = LangLibrary.GetText("Settings.BGM");
    }

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            // The setter can run before Load has created the buttons, hence the null checks.
            if (_sfxButton != null)
            {
                _sfxButton.SortingOrder = value;
            }
            if (_musicButton != null)
            {
                _musicButton.SortingOrder = value;
            }
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;
            if (_sfxButton != null)
            {
                _sfxButton.Layer = value;
            }
            if (_musicButton != null)
            {
                _musicButton.Layer = value;
            }
        }
    }

    public void HideText()
    {
        _sfxButton.TextVisible = false;
        _musicButton.TextVisible = false;
    }
}
