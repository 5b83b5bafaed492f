/*
 * Shows a modal rating prompt. It stacks a title, a star sprite, a wrapped description and an OK
 * button in a StackPanel, over a soft-red sliced background sized to fit them, with a close button
 * pinned near the top-right corner. Each element is added to _targets with a flag that the
 * BaseAnimationDialog base receives. The OK button closes with a positive result, which opens the
 * store's rate-and-review URL and marks the player as having rated. The close button closes with
 * Cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;
using uxLib;
using Alpha;
using Action = System.Action;


public class RateItDialog : BaseAnimationDialog
{
    /// <summary>
    /// Creates the dialog object, builds it, then attaches the caller's callback to OnClosed; a
    /// null callback adds nothing.
    /// </summary>
    public static RateItDialog Show(Action closeAction = null)
    {
        var dlg = new GameObject("RateItPopup").AddComponent<RateItDialog>();
        dlg.Load();
        dlg.OnClosed += closeAction;

        return dlg;
    }


    public override void Load()
    {
        // _targets must be recreated before any AddChild/Add pairs below, since every built
        // element is registered in it together with its flag.
        _targets = new Dictionary<IActionTarget, Boolean>();

        // Create sprite
        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.transform.parent = transform;
        _back.transform.localPosition = new Vector3(0, 0, 0);
        _back.gameObject.layer = Constants.DIALOG_LAYER;
        _back.SortingOrder = 1;
        _back.Color = Palette.SoftRed;
        _back.Load("Atlases/Gameplay/Gameplay", "Rect");
        
        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.Offset = 30;
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0, 0, -1);
        _panel.Load();

        // Title
        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = "Fonts/Rodchenko";
        _title.FontSize = 40;
        _title.Color = Color.white;
        _title.Text = LangLibrary.GetText("Rate.Title");
        _title.Load();

        _panel.AddChild(_title, -1);
        _targets.Add(_title, false);
        
        // Star
        _star = new GameObject("Star").AddComponent<KSprite>();
        _star.Load("Atlases/Gameplay/Gameplay", "Star");

        _panel.AddChild(_star, -1);
        _targets.Add(_star, true);

        // Text
        _text = new GameObject("Text").AddComponent<KText>();
        _text.Text = LangLibrary.GetText("Rate.Text");
        _text.FontPath = "Fonts/MyriadPro";
        _text.FontSize = 30;
        _text.Color = Color.black;
        _text.MaxWidth = Help.ScreenSize.x * 0.8f;
        _text.Load();

        _panel.AddChild(_text, -1);
        _targets.Add(_text, false);

        // "OK!"-button
        _okButton = new GameObject("RateButton").AddComponent<KSimpleButton>();
        _okButton.FontPath = "Fonts/Rodchenko";
        _okButton.FontSize = 29;
        _okButton.Text = LangLibrary.GetText("Rate.YesAnswer");
        _okButton.Size = KSimpleButton.DEFAULT_SIZE;
        _okButton.NormalColor = Color.black;
        _okButton.TextColor = Color.white;
        _okButton.OnPressed += (System.Object sender, EventArgs e) =>
        {
            OnCloseHandler(DialogResult.Positive);
        };
        _okButton.Load();

        _panel.AddChild(_okButton, -1);
        _targets.Add(_okButton, false);

        _panel.Sort();

        // Setup all
        _star.SetInnerScale(1.4f, 1.4f);
        _star.transform.Translate(0, -15, 0.1f);
        // The background takes 90% of the screen width and the sorted panel's height plus 20. The
        // panel therefore has to be sorted before this line.
        _back.Size = new Vector3(Help.ScreenSize.x * 0.9f, _panel.Size.y + 20, 0);

        // Close button
        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = transform;
        // Placed 50 units in from the background's right and top edges, so it depends on
        // _back.Size already being set. For example, a 720-wide screen gives a 648-wide background
        // and x = 324 - 50 = 274.
        _closeButton.transform.localPosition = new Vector3(
            _back.Size.x * 0.5f - 50,
            _back.Size.y * 0.5f - 50,
            -2
        );
        _closeButton.SortingOrder = 1;
        _closeButton.Layer = Constants.DIALOG_LAYER;
        _closeButton.NormalColor = Palette.DarkRed;
        _closeButton.PressedColor = Palette.Gold;
        _closeButton.CollectionPath = "Atlases/Result/Result";
        _closeButton.NormalSpritePath = "Close";
        _closeButton.OnPressed += (System.Object sender, EventArgs e) =>
        {
            OnCloseHandler(DialogResult.Cancel);
        };
        _closeButton.Load();
        _targets.Add(_closeButton, true);

        // The collider spans the full target screen size.
        var col = gameObject.AddComponent<BoxCollider2D>();
        col.size = Help.TargetScreenSize;

        base.Load();
    }


    protected override void Close(DialogResult res)
    {
        // Only a positive result opens the review page and sets IsApplicationRated; Cancel goes
        // straight to the base close.
        if (res == DialogResult.Positive)
        {
            Application.OpenURL(uxAssembly.Instance.GetRateAndReviewUrl());
            Alpha.Player.RealPlayer.IsApplicationRated = true;
        }
        
        base.Close(res);
    }


    private KText _title;
    private KSprite _star;
    private KText _text;
    private KSimpleButton _okButton;
    private KSpriteButton _closeButton;
}
