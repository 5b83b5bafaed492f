/*
 * Builds the game's popup dialogs as static factories. Most of them wrap a localized KText and
 * pass it to PopupDialog.Show with a mode, title, icon, colors and an opening sound. They then
 * restyle the returned buttons and hang sprites, particle systems and action animations under the
 * dialog or its title icon so these move with it. Several factories clear a one-shot RealPlayer
 * tutorial flag and queue a TutorialControl step on the dialog layer. Dialog close and open events
 * stop or release effects and bump player counters. The purchase factories hand off to
 * PurchaseDialog.Show.
 */
using System;
using Alpha;
using static Alpha.Player;
using uxLib.InAppPurchases;
using uxLib.Social;
using UnityEngine;
using SmartLocalization;

public static class Dialogs
{
    public const float BRAIN_POSITION = -100f;
    /// <summary>
    /// In PopularPassionDialog this is the gap between the faction icon and the Yes label. In the
    /// share callback it is also the title's upward shift that cancels the earlier downward shift
    /// of 20, so changing it leaves the title displaced after sharing.
    /// </summary>
    public const float COST_LABLES_OFFSET = 20;

    /// <summary>
    /// Uses Ask mode with an empty title. The Yes button carries the "Logout.No" text and the No
    /// button carries the logout caption. Closing without a button reports Positive, the same
    /// answer as Yes.
    /// </summary>
    public static PopupDialog LogoutDialog(string icon, DialogHandler callBack)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetText("Logout.Text");
        // Wraps the message at a fixed fraction of the screen width so long translations stay
        // inside the dialog.
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();
        
        var dialog = PopupDialog.Show(
            PopupDialog.MessageMode.Ask, text, string.Empty, icon, Color.black, Color.white, 0, PopupDialog.HeaderStyle.Left, Palette.Red, 0, callBack);
        dialog.YesButton.NormalColor = Palette.ConsulBlue;
        dialog.YesButton.Text = LangLibrary.GetText("Logout.No");
        dialog.YesButton.ClickSfx = SoundManager.Instance.GetClip(Constants.SFX_PATH + "use_hint");
        // The Yes button is reloaded after its color, label and click sound change, while the No
        // button only gets new text.
        dialog.YesButton.Load();
        dialog.NoButton.Text = LangLibrary.GetText("Settings.Logout");
        dialog.DefaultCloseAnswer = DialogResult.Positive;
        return dialog;
    }

    /// <summary>
    /// Shows a product's price in the cost label and gates the button through three cases. Cheat
    /// mode enables the button with the free label. When payments are possible, the button is
    /// disabled behind a waiting indicator until the store answers. Otherwise the button is enabled
    /// with the unknown label.
    /// </summary>
    static void UpdatePrice(uxIapProduct product, KSimpleButton button, KText cost, Vector3 wiPos)
    {
        // Cleared first so no old price remains visible while the store request is pending.
        cost.Text = string.Empty;

        if (uxAssembly.Instance.CheatMode)
        {
            button.State = KButton.States.Normal;
            cost.Text = Constants.FREE_LABLE;
        }
        else if (uxIapManager.Instance.CanMakePayment)
        {
            button.State = KButton.States.Disabled;
            // The indicator is a child of the button at wiPos. The response callback removes it,
            // whatever the outcome.
            var wi = new GameObject(Constants.WAITING_INDICATOR).AddComponent<UIWaitingIndicator>();
            wi.transform.parent = button.transform; 
            wi.transform.localPosition = wiPos;
            wi.transform.localScale = new Vector3(1, 1, 1);
            wi.LayerId = Constants.DIALOG_LAYER;
            wi.SortingOrder = 1;

            uxIapManager.Instance.RequestProductsData(new [] { product },
                (sener, args) =>
                {
                    UnityEngine.GameObject.Destroy(wi.gameObject);

                    // Exactly one product was requested, so an empty or multi-item reply, like a
                    // failure or a blank formatted price, falls back to the unknown label.
                    if (args.IsSucceeded && args.Products.Length == 1)
                    {
                        cost.Text = string.IsNullOrEmpty(args.Products[0].FormattedPrice)
                            ? Constants.UNKNOWN_VALUE_LABLE
                            : args.Products[0].FormattedPrice;
                    }
                    else
                    {
                        cost.Text = Constants.UNKNOWN_VALUE_LABLE;
                    }

                    // Re-enabled on every outcome, so a failed lookup never leaves the button
                    // stuck disabled.
                    button.State = KButton.States.Normal;
                });
        }
        else
        {
            button.State = KButton.States.Normal;
            cost.Text = Constants.UNKNOWN_VALUE_LABLE;
        }
    }

    /// <summary>
    /// Builds the achievement popup in Share mode with an offset header, a highlight band behind
    /// the content and a close button in the top-right corner. Pressing Share temporarily
    /// rearranges the header, captures the dialog area as a screenshot and passes it with a text
    /// message to the platform share sheet.
    /// </summary>
    public static PopupDialog ShareAchievementDialog(Achievement achievement)
    {
        var content = new GameObject("AchievementView").AddComponent<AchievementView>();
        content.Load(achievement);
        
        PopupDialog msg = PopupDialog.Show(PopupDialog.MessageMode.Share, content, LangLibrary.GetText("Achievement.NewTitle"), "AchievementTitleIcon", Palette.GoldBright, Color.white, 0, PopupDialog.HeaderStyle.Left, Palette.Red, sfxPath: Constants.SFX_PATH + "achievement");
        msg.TitleIcon.Color = Color.white;
        msg.TitleIcon.transform.Translate(-10, 0, 0);
        msg.Title.transform.Translate(-45, 0, -1);
        msg.Content.transform.Translate(0, -10, 0);
        msg.Back.Color = Palette.SoftRed;
        
        var highlight = new GameObject("Highlight").AddComponent<KSlicedSprite>();
        highlight.transform.parent = msg.Content.transform;
        highlight.gameObject.layer = Constants.DIALOG_LAYER;
        highlight.SortingOrder = 1;
        highlight.transform.localPosition = new Vector3(0, 0, 0.1f);
        highlight.Color = Palette.AchievementHighlight;
        highlight.Load(Constants.ATLAS_GAMEPLAY, Constants.RECT);
        // Spans the full dialog width and is 30 units taller than the content, e.g. content 200
        // high gives a 230-high band.
        highlight.Size = new Vector2(msg.Width, msg.Content.Size.y + 30);

        var closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        closeButton.transform.parent = msg.transform;
        // Sits 40 units in from the right and top edges, e.g. a 600×400 dialog puts it at (260,
        // 160).
        closeButton.transform.localPosition = new Vector3(msg.Width * 0.5f - 40, msg.Height * 0.5f - 40, -1);
        closeButton.SortingOrder = 1;
        closeButton.Layer = Constants.DIALOG_LAYER;
        closeButton.NormalColor = Palette.DarkRed;
        closeButton.PressedColor = Palette.Gold;
        closeButton.CollectionPath = Constants.ATLAS_GAMEPLAY;
        closeButton.NormalSpritePath = Constants.CLOSE_BUTTON;
        // Reports Cancel through the dialog's own close handler, as if the user dismissed it.
        closeButton.OnPressed += (sender, e) =>
        {
            msg.OnCloseHandler(DialogResult.Cancel);
        };
        closeButton.Load();

        msg.ShareButton.transform.Translate(0, -30, 0);
        msg.ShareButton.OnPressed += (sender, args) =>
        {
            // Marks the Share button busy and hides the close button, so the captured image shows
            // no close control.
            msg.ShareButton.Waiting = true;
            msg.TitleIcon.transform.Translate(0, -40, 0);
            msg.Title.transform.Translate(10, -20, 0);
            closeButton.gameObject.SetActive(false);

            // The capture rectangle runs from the highlight's lower-left corner to the dialog's
            // upper-right corner in world coordinates, e.g. a highlight centered at x 0 and 600
            // wide gives xMin −300.
            var rect = new Rect();
            rect.xMin = highlight.transform.position.x - highlight.Size.x * 0.5f;
            rect.yMin = highlight.transform.position.y - highlight.Size.y * 0.5f;
            rect.xMax = msg.transform.position.x + msg.Size.x * 0.5f;
            rect.yMax = msg.transform.position.y + msg.Size.y * 0.5f;

            var message = string.Format(LangLibrary.GetText("Share.Achievement"), LangLibrary.GetText(achievement.Caption));
            // The application link goes on its own line after the localized achievement sentence.
            message += '\n' + uxAssembly.Instance.GetApplicationHttpUrl();

            // Runs once the image is ready and reverses every change made for the capture. The
            // icon returns 40 up. The title moves −10 and +COST_LABLES_OFFSET, undoing +10 and
            // −20.
            SceneController.Instance.TakeScreenshot(ViewType.World, rect, tex =>
            {
                msg.TitleIcon.transform.Translate(0, 40, 0);
                msg.Title.transform.Translate(-10, COST_LABLES_OFFSET, 0);
                closeButton.gameObject.SetActive(true);
                ShareUtil.Instance.Share(message, tex);
                msg.ShareButton.Waiting = false;
            });
        };
        
        return msg;
    }

    /// <summary>
    /// Builds the Ask dialog offering a faction's popular passion, with its text chosen by faction
    /// and who (−1 by default). Closing without a button counts as accepting. Four particle
    /// emitters flank the title icon until the dialog closes.
    /// </summary>
    public static PopupDialog PopularPassionDialog(Faction faction, DialogHandler callBack, int who = -1)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetPassionText(faction, who);
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();

        var dialog = PopupDialog.Show(
            PopupDialog.MessageMode.Ask, text, LangLibrary.GetText("Passion.Title"), "PassionIcon", Color.white, Color.white, 0, 
            PopupDialog.HeaderStyle.Center, Palette.Love, 0, callBack, Constants.SFX_PATH + "crowd_demonstration");
        
        dialog.YesButton.NormalColor = Palette.Gold;
        dialog.YesButton.TextColor = Color.black;
        dialog.YesButton.Text = LangLibrary.GetText("Passion.Accept");
        dialog.YesButton.FontPath = Constants.CAPTION_FONT_PATH;
        // The Yes button gets the caption font at size 29 and is reloaded so the new style
        // applies.
        dialog.YesButton.FontSize = 29;
        dialog.YesButton.Load();
        dialog.NoButton.Text = LangLibrary.GetText("Passion.Decline");
        dialog.NoButton.Size = new Vector3(280, 75, 0);
        dialog.NoButton.Label.transform.Translate(0, 0, -2);
        dialog.DefaultCloseAnswer = DialogResult.Positive;

        // With a null faction the Yes button keeps only its label and no icon is created.
        if (faction != null)
        {
            var winIcon = new GameObject("FactionIcon").AddComponent<KSprite>();
            winIcon.gameObject.layer = Constants.DIALOG_LAYER;
            winIcon.SortingOrder = 1;
            winIcon.transform.parent = dialog.YesButton.transform;
            winIcon.Load(Constants.ATLAS_GAMEPLAY, faction.KeyName);
            winIcon.SetInnerScale(0.5f, 0.5f);
            // Label and icon push apart around the button center. E.g. an icon 60 wide puts the
            // label at x 50, and a label 200 wide puts the icon at x −120.
            dialog.YesButton.Label.transform.localPosition = new Vector3(winIcon.Size.x * 0.5f + COST_LABLES_OFFSET, 0, -4);
            winIcon.transform.localPosition = new Vector3(dialog.YesButton.Label.Size.x * -0.5f - COST_LABLES_OFFSET, 0, -0.1f);
        }

        // Each emitter is instantiated from a Resources prefab and parented to the dialog, 180
        // units left or right of the title icon, at slightly different depths.
        var heartsParticleL = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "PassionHeart"))).GetComponent<ParticleSystem>();
        heartsParticleL.transform.parent = dialog.transform;
        heartsParticleL.transform.localPosition = dialog.TitleIcon.transform.localPosition + new Vector3(-180, 0, 0.01f);
        // The extra 0.2 s delay on the left hearts and right pluses staggers the two sides.
        heartsParticleL.startDelay += 0.2f;

        var heartsParticleR = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "PassionHeart"))).GetComponent<ParticleSystem>();
        heartsParticleR.transform.parent = dialog.transform;
        heartsParticleR.transform.localPosition =  dialog.TitleIcon.transform.localPosition + new Vector3(180, 0, 0.01f);

        var plusesParticleL = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "PassionPlus"))).GetComponent<ParticleSystem>();
        plusesParticleL.transform.parent = dialog.transform;
        plusesParticleL.transform.localPosition =  dialog.TitleIcon.transform.localPosition + new Vector3(-180, 0, 0.02f);

        var plusesParticleR = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "PassionPlus"))).GetComponent<ParticleSystem>();
        plusesParticleR.transform.parent = dialog.transform;
        plusesParticleR.transform.localPosition =  dialog.TitleIcon.transform.localPosition + new Vector3(180, 0, 0.02f);
        plusesParticleR.startDelay += 0.2f;
                
        // Stops emission as soon as the dialog closes.
        dialog.OnCloseHandler += res =>
            {
                heartsParticleL.Stop();
                heartsParticleR.Stop();
                plusesParticleL.Stop();
                plusesParticleR.Stop();
            };
        
        
        // Clearing the flag before queuing the step means the passion tutorial appears only the
        // first time this dialog is built. Putting the tutorial on the dialog layer matches the
        // popup it explains.
        if (RealPlayer.PassionTutorial)
        {
            RealPlayer.PassionTutorial = false;
            TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.Passion"), 
                LangLibrary.GetTutorial("dictator_tutorial_22"));
            TutorialControl.Instance.Layer = Constants.DIALOG_LAYER;
        }

        return dialog;
    }

    /// <summary>
    /// Builds the OkOnly war announcement with a gold Fight button and seven bombs around the title
    /// icon.
    /// </summary>
    public static PopupDialog StartWarDialog(DialogHandler callBack)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.black;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetText("War.Text");
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();

        var dialog = PopupDialog.Show(
            PopupDialog.MessageMode.OkOnly, text, LangLibrary.GetText("Action.War").ToUpper(), "WarTitleIcon", Color.white, Color.white, 0, PopupDialog.HeaderStyle.Center, Palette.Red, 0, callBack, Constants.SFX_PATH + "event_war_start");
        dialog.YesButton.NormalColor = Palette.Gold;
        dialog.YesButton.TextColor = Color.black;
        dialog.YesButton.Text = LangLibrary.GetText("War.Fight");
        dialog.YesButton.FontPath = Constants.CAPTION_FONT_PATH;
        dialog.YesButton.FontSize = 29;
        dialog.YesButton.Load();

        // Each later bomb is smaller and starts 0.1 s later. Delays 0 to 0.6 become animation
        // delays of 0.8 to 1.4 s inside CreateBomb.
        CreateBomb(dialog.TitleIcon.transform, new Vector3(-10, -32, -0.1f), 1, 1, 0);
        CreateBomb(dialog.TitleIcon.transform, new Vector3(130, -13, -0.1f), 0.5f, 1, 0.1f);
        CreateBomb(dialog.TitleIcon.transform, new Vector3(-52, 52, -0.1f), 0.4f, 1, 0.2f);
        CreateBomb(dialog.TitleIcon.transform, new Vector3(122, 116, -0.1f), 0.3f, 1, 0.3f);
        CreateBomb(dialog.TitleIcon.transform, new Vector3(-29, 143, -0.1f), 0.3f, 0.3f, 0.4f);
        CreateBomb(dialog.TitleIcon.transform, new Vector3(208, 114, -0.1f), 0.2f, 0.2f, 0.5f);
        CreateBomb(dialog.TitleIcon.transform, new Vector3(65, 159, -0.1f), 0.2f, 0.2f, 0.6f);

        if (RealPlayer.WarTutorial)
        {
            RealPlayer.WarTutorial = false;
            TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.War"), 
                LangLibrary.GetTutorial("dictator_tutorial_23"));
            TutorialControl.Instance.Layer = Constants.DIALOG_LAYER;
        }

        return dialog;
    }
    
    /// <summary>
    /// Adds a Bomb sprite as a child of parent with uniform scale on the dialog layer. It switches
    /// the sprite's actions to local mode before starting the shared bomb animation, with its
    /// transparency and an onset of 0.8 s plus delay.
    /// </summary>
    static void CreateBomb(Transform parent, Vector3 posiiton, float scale, float transparent, float delay)
    {
        var bomb = new GameObject("bomb").AddComponent<KSprite>();
        bomb.transform.parent = parent;
        bomb.transform.localPosition = posiiton;
        bomb.transform.localScale = new Vector3(scale, scale, scale);
        bomb.gameObject.layer = Constants.DIALOG_LAYER;
        bomb.SortingOrder = 1;
        bomb.Load(Constants.ATLAS_GAMEPLAY, "Bomb");
        bomb.ActionsLocalMode = true;
        Animations.Bomb(bomb, transparent, 0.8f + delay);
    }

    /// <summary>
    /// AutoClose mode shows only the defeat text and title, with the lost-war sound and a red
    /// header.
    /// </summary>
    public static PopupDialog WarDefeatDialog(DialogHandler callBack)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.black;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetText("War.DefeatText");
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();
        
        var dialog = PopupDialog.Show(PopupDialog.MessageMode.AutoClose, text, LangLibrary.GetText("War.DefeatTitle").ToUpper(), "WarDefeatIcon", Color.white, Color.white, 0, PopupDialog.HeaderStyle.Center, Color.red, 0, callBack, Constants.SFX_PATH + "event_war_lost");
        return dialog;
    }

    /// <summary>
    /// Builds the AutoClose victory dialog with a shadow and two crack sprites under the title
    /// icon. After one second the cracks rotate 5 degrees apart while a shield sound plays, then a
    /// confetti burst falls from above the screen.
    /// </summary>
    public static PopupDialog WarVictoryDialog(DialogHandler callBack)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.black;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetText("War.VictoryText");
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();

        var msg = PopupDialog.Show(PopupDialog.MessageMode.AutoClose, text, LangLibrary.GetText("War.VictoryTitle").ToUpper(), "WarVictoryIcon", Color.white, Palette.Red, -70, PopupDialog.HeaderStyle.Center, Palette.FreeYellow, 0, callBack, Constants.SFX_PATH + "event_war_won");
        
        var shadow = new GameObject("Shadow").AddComponent<KSprite>();
        shadow.transform.parent = msg.TitleIcon.transform;
        shadow.transform.localPosition = new Vector3(0, -110, -0.1f);
        shadow.gameObject.layer = Constants.DIALOG_LAYER;
        shadow.SortingOrder = 1;
        shadow.Load(Constants.ATLAS_GAMEPLAY, "WarVictoryShadow");

        var crackL = new GameObject("CrackL").AddComponent<KSprite>();
        crackL.transform.parent = msg.TitleIcon.transform;
        crackL.transform.localPosition = new Vector3(-7, -80, -1);
        crackL.transform.Rotate(0,0,353.2933f);
        crackL.gameObject.layer = Constants.DIALOG_LAYER;
        crackL.SortingOrder = 1;
        crackL.Load(Constants.ATLAS_GAMEPLAY, "WarVictoryCrackL");

        var crackR = new GameObject("CrackR").AddComponent<KSprite>();
        crackR.transform.parent = msg.TitleIcon.transform;
        crackR.transform.localPosition = new Vector3(-7, -80, -1);
        crackR.transform.Rotate(0,0,7.658786f);
        crackR.gameObject.layer = Constants.DIALOG_LAYER;
        crackR.SortingOrder = 1;
        crackR.Load(Constants.ATLAS_GAMEPLAY, "WarVictoryCrackR");

        // The right crack rotates by −5 degrees over 0.5 s with exponential easing after a
        // one-second delay.
        crackR.RunAction(new ActionSequence(
                new ActionDelay(1),
                new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0, 0, -5), 0.5f))
        ));

        crackL.RunAction(new ActionSequence(
            new ActionDelay(1),
            new ActionCallFunc(arg => SoundManager.Instance.PlaySfx(Constants.SFX_PATH + "ui_shield_destroyed", false)),
            new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0, 0, 5), 0.5f)),
            new ActionCallFunc(arg =>
            {
                // Confetti is placed 50 units above the top of the target screen, centered, and
                // stretched across the screen width. It is not parented to the dialog.
                var confetti = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "Confetti"))).GetComponent<ParticleSystem>();
                confetti.transform.position = new Vector3(Help.ScreenCenter.x, Help.TargetScreenMax.y + 50, -1);
                confetti.transform.localScale = new Vector3(Help.ScreenSize.x, 1, 1);
                
                // This subscription is made only when the crack sequence reaches its last step.
                msg.OnClosed += delegate
                {
                    // The null check covers a confetti object already destroyed by Unity, which
                    // then compares equal to null.
                    if (confetti != null)
                        confetti.gameObject.layer = Constants.DEFAULT_PARTICLE_LAYER;
                };
            })
        ));
        
        return msg;
    }

    /// <summary>
    /// Builds the AutoClose disaster dialog with a roof sprite that rocks repeatedly and brick and
    /// car particles. Opening the dialog increments RealPlayer.Cataclysms. The first such dialog
    /// queues the shared cataclysm tutorial.
    /// </summary>
    public static PopupDialog CataclysmDialog(DialogHandler callBack)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.black;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetText("Cataclysm.Text");
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();

        var dialog = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose, text, LangLibrary.GetText("Action.Cataclysm").ToUpper(), "CataclysmIcon", Color.white, Color.white, 0, PopupDialog.HeaderStyle.Center, Palette.Red, 0, callBack, Constants.SFX_PATH + "event_disaster");

        var roof = new GameObject("Roof").AddComponent<KSprite>();
        roof.transform.parent = dialog.TitleIcon.transform;
        roof.transform.localPosition = new Vector3(209, -38, -0.1f);
        roof.gameObject.layer = Constants.DIALOG_LAYER;
        roof.SortingOrder = 1;
        roof.Load(Constants.ATLAS_GAMEPLAY, "Roof");
        // Each cycle waits 1 s, tilts to −25, −18 and −23 degrees over 1 s each, then bounces back
        // to 0 in 0.5 s: 4.5 s per repeat.
        roof.RunAction(new ActionRepeatForever(
            new ActionSequence(
                new ActionDelay(1),
                new ActionEaseExponentialOut(new ActionRotateTo(new Vector3(0,0,-25), 1)),
                new ActionEaseSinOut(new ActionRotateTo(new Vector3(0,0,-18), 1)),
                new ActionEaseSinIn(new ActionRotateTo(new Vector3(0,0,-23), 1)),
                new ActionEaseBounceOut(new ActionRotateTo(new Vector3(0,0,0), 0.5f))
                )));

        var bricks = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "Bricks"))).GetComponent<ParticleSystem>();
        bricks.transform.parent = dialog.transform;
        // Both emitters start at x equal to minus the screen center's x, minus 50, at the title
        // icon's world height and z −9.
        bricks.transform.position = new Vector3(-Help.ScreenCenter.x - 50, dialog.TitleIcon.transform.position.y, -9);

        var cars = ((GameObject) MonoBehaviour.Instantiate(Resources.Load(Constants.PARTICLES_PATH + "Cars"))).GetComponent<ParticleSystem>();
        cars.transform.parent = dialog.transform;
        cars.transform.position = new Vector3(-Help.ScreenCenter.x - 50, dialog.TitleIcon.transform.position.y, -9);
        dialog.OnCloseHandler += res =>
            {
                // Detaching lets the particles outlive the dialog's object. Turning off looping
                // lets existing particles finish without starting a new cycle.
                bricks.transform.parent = null;
                bricks.loop = false;
                cars.transform.parent = null;
                cars.loop = false;
            };
        // Once fully closed, the emitters move to the default particle layer, leaving the dialog
        // layer.
        dialog.OnClosed += delegate
        {
            bricks.gameObject.layer = Constants.DEFAULT_PARTICLE_LAYER;
            cars.gameObject.layer = Constants.DEFAULT_PARTICLE_LAYER;
        };
        dialog.OnOpened += () => RealPlayer.Cataclysms++;

        if (RealPlayer.CataclysmTutorial)
        {
            ShowCataclysmTutorial();
        }

        return dialog;
    }

    /// <summary>
    /// Reuses the cataclysm body text with a plague title, green header and epidemic sound. The
    /// dialog width becomes the title icon's width plus 2. Opening increments RealPlayer.Plagues.
    /// </summary>
    public static PopupDialog PlagueDialog(DialogHandler callBack)
    {
        var text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.black;
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Text = LangLibrary.GetText("Cataclysm.Text");
        text.MaxWidth = Help.ScreenSize.x * Constants.MAX_FILL;
        text.Load();

        var dialog = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose, text, LangLibrary.GetText("Action.Plague").ToUpper(), "PlagueIcon", Color.white, Color.white, 0, PopupDialog.HeaderStyle.Center, Palette.PlagueGreen, 0, callBack, Constants.SFX_PATH + "event_epidemic");
        dialog.Width = dialog.TitleIcon.Size.x + 2;
        dialog.OnOpened += () => RealPlayer.Plagues++;

        // Shares the cataclysm flag, so whichever of the two disaster dialogs appears first shows
        // the tutorial and the other never does.
        if (RealPlayer.CataclysmTutorial)
        {
            ShowCataclysmTutorial();
        }

        return dialog;
    }

    /// <summary>
    /// Clears CataclysmTutorial before queuing the step, making the tutorial one-shot across both
    /// disaster dialogs, and draws it on the dialog layer.
    /// </summary>
    static void ShowCataclysmTutorial()
    {
        RealPlayer.CataclysmTutorial = false;
        TutorialControl.Instance.AddStep(
            LangLibrary.GetText("Tutorial.Cataclysm"), 
            LangLibrary.GetTutorial("dictator_tutorial_25"));
        TutorialControl.Instance.Layer = Constants.DIALOG_LAYER;
    }

    public static PurchaseDialog BuyConsulDialog(DialogHandler callback)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.Consul, callback);
    }
    /// <summary>
    /// The multiplier is forwarded unchanged to PurchaseDialog.Show.
    /// </summary>
    public static PurchaseDialog BuyMoneyDialog(int multiplier, DialogHandler callback)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.Money, callback, multiplier);
    }

    public static PurchaseDialog BuySecurityDialog(DialogHandler callback)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.Security, callback);
    }
}
