/*
 * Modal dialog that lists five possible reasons and highlights the given one. Load builds a red
 * background mesh and a vertical stack of icon, title, five reason rows and an Ok button. It then
 * registers with the back-button helper and flips everything in. Closing through Ok or the back
 * button unregisters the dialog and turns off scene touch input. It then flips the elements out in
 * reverse order, runs the callback and destroys the object.
 */
using System;
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using Action = System.Action;

public class RevolutionWhyDialog : UnityObject, IBackCatcher
{
    private KMesh _back;
    private StackPanel _panel;
    private StackPanel _items;
    private KSprite _icon;
    private KText _title;
    private KSimpleButton _okButton;
    private Action _callBack;
    /// <summary>
    /// Every element here is animated in and out, in stacking order.
    /// </summary>
    private List<KGUI> _targets = new List<KGUI>();

    public void Load(RevolutionReason reason, Action callBack)
    {
        _callBack = callBack;
        _back = gameObject.AddComponent<KMesh>();
        gameObject.layer = Constants.DIALOG_LAYER;
        _back.SortingOrder = 1;
        // Centers the dialog on screen, offset by -3 on z.
        _back.transform.position = Help.ScreenCenter + new Vector3(0f, 0f, -3f);
        
        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0f, 45f, -0.1f);
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;

        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.Color = Color.white;
        _icon.Load("Atlases/Revolution/Revolution", "WhyButton");
        _panel.AddChild(_icon);
        _targets.Add(_icon);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = "Fonts/Rodchenko";
        _title.FontSize = 40;
        _title.Color = Color.white;
        _title.Text = LangLibrary.GetText("Revolution.Why");
        _title.MaxWidth = Help.ScreenSize.x * 0.85f;
        _title.Load();
        _panel.AddChild(_title);
        _targets.Add(_title);
        
        _items = new GameObject("Items").AddComponent<StackPanel>();
        _items.transform.parent = transform;
        _items.SortingOrder = 1;
        _items.Layer = Constants.DIALOG_LAYER;
        _items.VerticalMargin = 20;
        _items.Offset = 7;
        _panel.AddChild(_items);
        // Row i gets a yellow background and black text when i equals (int)reason, and dark with
        // white text otherwise. Its text key is "Revolution.Reason" plus i, for example
        // Revolution.Reason2.
        for (int i = 0; i < 5; i++)
        {
            var item = new GameObject("Item").AddComponent<KSlicedSprite>();
            item.Color = i == (int) reason ? Palette.SecurityYellow : Palette.Darkness;
            item.Load("Atlases/Revolution/Revolution", "Reason");
            item.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
            item.Size = new Vector2(Help.ScreenSize.x * 0.85f, 100f);
            _items.AddChild(item);
            _targets.Add(item);
            
            var text = new GameObject("Text").AddComponent<KText>();
            text.transform.parent = item.transform;
            text.SortingOrder = 1;
            text.Layer = Constants.DIALOG_LAYER;
            text.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            text.FontPath = "Fonts/MyriadPro";
            text.FontSize = 30;
            text.Color = i == (int) reason ? Color.black : Color.white;
            text.Text = LangLibrary.GetText("Revolution.Reason" + i);
            // Wraps at 90 % of the row width.
            text.MaxWidth = item.Size.x * 0.9f;
            text.Load();
        }
        // The inner stack is arranged before the outer panel that contains it.
        _items.Sort();

        _okButton = new GameObject("OkButton").AddComponent<KSimpleButton>();
        _okButton.FontPath = "Fonts/Rodchenko";
        _okButton.FontSize = 29;
        _okButton.Text = "Ok";
        _okButton.Size = KSimpleButton.DEFAULT_SIZE;
        _okButton.NormalColor = Color.black;
        _okButton.TextColor = Color.white;
        _okButton.Load();
        // Close has the EventHandler signature, so it can be subscribed directly.
        _okButton.OnPressed += Close;
        _panel.AddChild(_okButton);
        _targets.Add(_okButton);

        _panel.Sort();

        // Built last so its height follows the arranged panel; its width is 90 % of the screen.
        _back.Load(new Vector3(Help.ScreenSize.x * 0.9f, _panel.Size.y, 0f), Color.red);
        
        BackButtonHelper.Instance.Add(this);
        
        AnimateIn();
    }

    private void AnimateIn()
    {
        foreach (var target in _targets)
        {
            // Zero X scale hides each element until its own flip.
            target.Scale = new Vector3(0f, 1f, 1f);
        }
        Animations.VerticalFlipIn(_back, null, () =>
        {
            var delay = 0f;
            var delta = 0.1f;
            for (var i = 0; i < _targets.Count; i++)
            {
                // Each element starts 0.1 s after the previous one, so the third starts at 0.2 s.
                Animations.HorizontalFlipIn(_targets[i], delay, null, 1f);
                delay += delta;
            }
            SoundManager.Instance.PlaySfx(Audio.FlipSfx, true);
        }, 1f);
    }

    private void AnimateOut()
    {
        Alpha.SceneController.Instance.TouchEnabled = false;
        var delta = 0.1f;
        // Reversed stagger: with the 8 targets the delays run 0.8, 0.7 … 0.1, so the first element
        // waits longest.
        var delay = _targets.Count * delta;

        foreach (var target in _targets)
        {
            Animations.HorizontalFlipOut(target, delay);
            delay -= delta;
        }

        delay = _targets.Count * delta;
        // The background flips out after the longest element delay; the callback runs before the
        // object is destroyed.
        Animations.VerticalFlipOut(_back, delay, SoundManager.Instance.GetClip("Audio/SFX/window_close"), () =>
        {
            if (_callBack != null)
            {
                _callBack();
            }
            Destroy(gameObject);
        });
    }

    private void Close(object sender, EventArgs e)
    {
        // Removes the dialog from the helper before the out animation starts.
        BackButtonHelper.Instance.Free(this);
        AnimateOut();
    }

    /// <summary>
    /// The back button closes the dialog the same way Ok does.
    /// </summary>
    public Action OnBackButtonPressed => () => Close(this, EventArgs.Empty);
}
