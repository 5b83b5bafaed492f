/*
 * Builds the settings page. It has a header, a back button to the general page, and a horizontal
 * carousel of language buttons with a selector marker. Below these are the audio control and a
 * column of four wide buttons for social login, restoring purchases, resetting hints and switching
 * graphics quality. Choosing a language stores it on the player, switches LanguageManager and
 * calls UpdateText, which re-reads every localized label and refreshes the back button and quest
 * control. The login and quality buttons change their label during a horizontal flip and are
 * disabled while it runs, and restoring purchases shows a waiting dialog that the IAP callback
 * closes with a positive or negative result.
 */
using System;
using Alpha;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine;
using uxLib;
using uxLib.InAppPurchases;

public class MMOptionsPage : MMPage
{
	private void Awake()
	{
		// The header label is kept so UpdateText can replace its text after a language change.
		this._title = this.CreateHeader(LangLibrary.GetText("Settings.Title"));
		KSprite icon = new GameObject("PageIcon").AddComponent<KSprite>();
		icon.transform.parent = base.transform;
		icon.transform.localPosition = new Vector3(Help.ScreenCenter.x, this._guiTopLevel, -1f);
		icon.Load("Atlases/MainMenu/MainMenu", "Settings");
		this._backButton = this.CreateBackButton();
		this._backButton.OnPressed += delegate(object sender, EventArgs e)
		{
			this._mm.SwithToPage(MainMenuPages.General);
		};
		float top = this._guiHeaderLevel - 120f;
		float bottom = 220f;
		// Marker for the current language. It is not parented to the page; instead it is moved
		// under whichever language button is selected.
		this._selectorSprite = new GameObject("CurrentLocale").AddComponent<KSprite>();
		this._selectorSprite.Load("Atlases/MainMenu/MainMenu", "CurrentLocale");
		this._selectorSprite.ActionsLocalMode = true;
		this._selectorSprite.Visible = false;
		this._languages = new GameObject("Languages").AddComponent<CarrouselListBox>();
		this._languages.transform.parent = base.transform;
		this._languages.transform.localPosition = new Vector3(Help.ScreenCenter.x, top, 0f);
		this._languages.ColliderSize = new Vector2(Help.TargetScreenSize.x - 100f, 130f);
		this._languages.ScaleStep = 0f;
		this._languages.ScaleToAlpha = 0f;
		this._languages.DistanceStep = 110f;
		this._languages.ChildsZMargin = -1f;
		this._languages.ScaleStep = 0.1f;
		this._languages.Load();
		// Each LangButton call may parent the selector to its button when the language matches the
		// stored one, which lets the loop below find it.
		this._languages.AddChilds(new KGUI[]
		{
			this.LangButton("pt", "pt-PT"),
			this.LangButton("es", "es-ES"),
			this.LangButton("ru", "ru-RU"),
			this.LangButton("de", "de-DE"),
			this.LangButton("en", "en-US"),
			this.LangButton("ja", "ja-JP"),
			this.LangButton("zh", "zh-CHS")
		});
		// Finds the button that holds the selector and makes it the carousel's selection. If no
		// language matched, no selection is set.
		for (int i = 0; i < this._languages.Count; i++)
		{
			if (this._selectorSprite.transform.parent == this._languages[i].transform)
			{
				this._languages.SetSelection(i);
				this._languages.CorrectSelection();
				break;
			}
		}
		// When this check holds, arrow sprites are placed 20 in from each side, with the left one
		// mirrored by a scale of −1 on x. Otherwise the carousel stops reacting to user input.
		if (Help.TargetScreenSize.x < this._languages.DistanceStep * this._languages[0].Size.x)
		{
			KSprite rightArrow = new GameObject("rArrow").AddComponent<KSprite>();
			rightArrow.transform.parent = base.transform;
			rightArrow.transform.localPosition = new Vector3(Help.TargetScreenMax.x - 20f, this._languages.transform.localPosition.y, 0f);
			rightArrow.Load("Atlases/MainMenu/MainMenu", "Arrow");
			KSprite leftArrow = new GameObject("lArrow").AddComponent<KSprite>();
			leftArrow.transform.parent = base.transform;
			leftArrow.transform.localPosition = new Vector3(Help.TargetScreenZero.x + 20f, this._languages.transform.localPosition.y, 0f);
			leftArrow.Load("Atlases/MainMenu/MainMenu", "Arrow");
			leftArrow.Sprite.scale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			this._languages.UserInteractive = false;
		}
		top -= 150f;
		this._audioControl = AudioControl.Create(-1f);
		this._audioControl.transform.parent = base.transform;
		this._audioControl.transform.localPosition = new Vector3(Help.ScreenCenter.x, top, -1f);
		this._audioControl.Load();
		// All four column buttons share this 380 × 75 size and stack upward from y 220 with a gap
		// of 20: login at 220, restore at 315, reset hints at 410 and quality at 505.
		Vector2 size = new Vector2(380f, 75f);
		this._btnFb = new GameObject("FbButton").AddComponent<KSlicedButton>();
		this._btnFb.transform.parent = base.transform;
		this._btnFb.transform.localPosition = new Vector3(Help.ScreenCenter.x, bottom, 0f);
		this._btnFb.CollectionPath = "Atlases/Gameplay/Gameplay";
		this._btnFb.NormalSpritePath = "Rect";
		this._btnFb.FontPath = "Fonts/MyriadPro";
		this._btnFb.FontSize = 30;
		this._btnFb.Text = string.Empty;
		this._btnFb.NormalColor = Palette.Facebook;
		this._btnFb.DisabledColor = Palette.Facebook;
		this._btnFb.Load();
		// Size is set after Load and before the next bottom step reads its height.
		this._btnFb.Size = size;
		this._btnFb.OnPressed += this.OnFbButtonPressed;
		this._btnFb.Label.transform.Translate(15f, 0f, 0f);
		base.UpdateFbStatus(false, true);
		bottom += this._btnFb.Size.y + 20f;
		KSprite fbIcon = new GameObject("Icon").AddComponent<KSprite>();
		fbIcon.Load("Atlases/MainMenu/MainMenu", "Fb2");
		fbIcon.transform.parent = this._btnFb.transform;
		// The icon sits 80 in from the button's left side. Vertically it is offset by minus half
		// the height difference plus 1; for a 50-high icon that is (75 − 50) × −0.5 + 1 = −11.5.
		fbIcon.transform.localPosition = new Vector3(size.x * -0.5f + 80f, (size.y - fbIcon.Size.y) * -0.5f + 1f, -0.1f);
		this._btnRestoreIap = new GameObject("RestoreButton").AddComponent<KSlicedButton>();
		this._btnRestoreIap.transform.parent = base.transform;
		this._btnRestoreIap.transform.localPosition = new Vector3(Help.ScreenCenter.x, bottom, 0f);
		this._btnRestoreIap.CollectionPath = "Atlases/Gameplay/Gameplay";
		this._btnRestoreIap.NormalSpritePath = "Rect";
		this._btnRestoreIap.FontPath = "Fonts/MyriadPro";
		this._btnRestoreIap.FontSize = 30;
		this._btnRestoreIap.Text = LangLibrary.GetText("IAP.RestorePurchases");
		this._btnRestoreIap.NormalColor = Palette.MoneyGreen;
		this._btnRestoreIap.TextColor = Palette.AlmostBlack;
		this._btnRestoreIap.Load();
		this._btnRestoreIap.Size = size;
		this._btnRestoreIap.OnPressed += this.OnRestoreIapPressed;
		bottom += this._btnRestoreIap.Size.y + 20f;
		this._btnResetHints = new GameObject("ResetHintsButton").AddComponent<KSlicedButton>();
		this._btnResetHints.transform.parent = base.transform;
		this._btnResetHints.transform.localPosition = new Vector3(Help.ScreenCenter.x, bottom, 0f);
		this._btnResetHints.CollectionPath = "Atlases/Gameplay/Gameplay";
		this._btnResetHints.NormalSpritePath = "Rect";
		this._btnResetHints.FontPath = "Fonts/MyriadPro";
		this._btnResetHints.FontSize = 30;
		this._btnResetHints.Text = LangLibrary.GetText("Settings.ResetHints");
		this._btnResetHints.NormalColor = Color.white;
		this._btnResetHints.TextColor = Palette.AlmostBlack;
		this._btnResetHints.Load();
		this._btnResetHints.Size = size;
		// Hides the quest button, resets the tutorial and starts gameplay right away through the
		// general page's StartGame.
		this._btnResetHints.OnPressed += delegate(object sender, EventArgs e)
		{
			QuestControl.Instance.HideButton(true);
			Player.RealPlayer.ResetTutorial();
			MMGeneralPage.StartGame();
		};
		bottom += this._btnResetHints.Size.y + 20f;
		this._btnQuality = new GameObject("QualityButton").AddComponent<KSlicedButton>();
		this._btnQuality.transform.parent = base.transform;
		this._btnQuality.transform.localPosition = new Vector3(Help.ScreenCenter.x, bottom, 0f);
		this._btnQuality.CollectionPath = "Atlases/Gameplay/Gameplay";
		this._btnQuality.NormalSpritePath = "Rect";
		this._btnQuality.FontPath = "Fonts/MyriadPro";
		this._btnQuality.FontSize = 30;
		this._btnQuality.Text = string.Empty;
		this._btnQuality.NormalColor = Color.white;
		this._btnQuality.Load();
		this._btnQuality.Size = size;
		this._btnQuality.OnPressed += delegate(object sender, EventArgs args)
		{
			// Switches the stored graphics setting first, so the flip's callback shows the new
			// value.
			Player.RealPlayer.SimpleGraphic = !Player.RealPlayer.SimpleGraphic;
			this.UpdateQualityButton(true);
		};
		// Applies the first quality label without animation. UpdateText then fills in the
		// remaining localized texts.
		this.UpdateQualityButton(false);
		this.UpdateText();
	}

	/// <summary>
	/// The locale string names the object and its sprite. The language code is what is stored on
	/// the player and passed to LanguageManager.
	/// </summary>
	private KSpriteButton LangButton(string locale, string language)
	{
		KSpriteButton button = new GameObject(locale).AddComponent<KSpriteButton>();
		button.CollectionPath = "Atlases/MainMenu/MainMenu";
		button.NormalSpritePath = locale;
		button.NormalColor = Color.white;
		button.Load();
		button.OnPressed += delegate(object sender, EventArgs args)
		{
			this._selectorSprite.Visible = true;
			this._selectorSprite.StopAllActions();
			// Reparenting keeps the selector's world position. The action then eases it to local
			// (0, 0, 0.1) at scale 1 under the pressed button.
			this._selectorSprite.transform.parent = button.transform;
			this._selectorSprite.RunAction(new ActionEaseElasticOut(new ActionUnion(new ActionFiniteTime[]
			{
				new ActionPositionTo(0f, 0f, 0.1f, 0.3f),
				new ActionScaleTo(1f, 0.3f, Axes.All)
			}), 0.7853982f));
			Player.RealPlayer.Language = language;
			LanguageManager.Instance.ChangeLanguage(language);
			this.UpdateText();
		};
		// Only the first button whose language matches gets the selector when it is created,
		// because the selector becomes visible at that point.
		if (!this._selectorSprite.Visible && Player.RealPlayer.Language == language)
		{
			this._selectorSprite.transform.parent = button.transform;
			this._selectorSprite.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			this._selectorSprite.Visible = true;
		}
		return button;
	}

	/// <summary>
	/// Re-reads every label on the page in the current language, and is called after each language
	/// change.
	/// </summary>
	private void UpdateText()
	{
		this._title.Text = LangLibrary.GetText("Settings.Title").ToUpper();
		this._btnRestoreIap.Text = LangLibrary.GetText("IAP.RestorePurchases");
		this._btnResetHints.Text = LangLibrary.GetText("Settings.ResetHints");
		// The login label is chosen from the current FB.IsLoggedIn value.
		this._btnFb.Text = (FB.IsLoggedIn ? LangLibrary.GetText("Settings.Logout") : LangLibrary.GetText("Settings.Login"));
		this._audioControl.UpdateText();
		base.UpdateBackButtonView();
		// Re-applies the quality label, which is also localized.
		this.UpdateQualityButton(false);
		QuestControl.Instance.UpdateLocalization();
	}

	private void OnRestoreIapPressed(object sender, EventArgs e)
	{
		// The waiting dialog is shown at once and stays up until the restore callback sets its
		// result.
		WaitingDialog dlg = WaitingDialog.Create(null);
		SceneController.Instance.DialogsPool.ShowDialogImmediate(dlg);
		uxIapManager.Instance.RestorePurchases(delegate(object sndr, IapEventArgs args)
		{
			if (args.IsSucceeded)
			{
				// Only the no-ads product is checked among the restored ones. A successful restore
				// without it still closes the dialog as positive.
				if (args.FindProduct(uxAssembly.Instance.IAP_NoAds.Id) != null)
				{
					Player.RealPlayer.IsNoAdsPurchased = true;
				}
				dlg.SetDialogResult(DialogResult.Positive);
			}
			else
			{
				dlg.SetDialogResult(DialogResult.Negative);
			}
		});
	}

	private void UpdateQualityButton(bool animate = true)
	{
		this._btnQuality.StopAllActions();
		if (!animate)
		{
			// Simple graphics use the transparent rect with a white label; high graphics use the
			// solid rect with a dark label.
			if (Player.RealPlayer.SimpleGraphic)
			{
				this._btnQuality.NormalSpritePath = "TransparentRect";
				this._btnQuality.NormalColor = Color.white;
				this._btnQuality.Label.Color = Color.white;
				this._btnQuality.Text = LangLibrary.GetText("Settings.SimpleGraphic");
			}
			else
			{
				this._btnQuality.NormalSpritePath = "Rect";
				this._btnQuality.NormalColor = Color.white;
				this._btnQuality.Label.Color = Palette.AlmostBlack;
				this._btnQuality.Text = LangLibrary.GetText("Settings.HighGraphic");
			}
			this._btnQuality.State = this._btnQuality.State;
			return;
		}
		// The button is disabled while it flips. The first callback applies the new look through
		// the non-animated path, and the second sets it back to Normal.
		this._btnQuality.State = KButton.States.Disabled;
		Animations.HorizontalFlip(this._btnQuality, 0f, delegate
		{
			this.UpdateQualityButton(false);
		}, delegate
		{
			this._btnQuality.State = KButton.States.Normal;
		});
	}

	protected override void OnFbLoggedIn(bool animate)
	{
		// With animation the label changes during a flip while the button is disabled; without it
		// the label is set directly.
		if (animate)
		{
			this._btnFb.State = KButton.States.Disabled;
			Animations.HorizontalFlip(this._btnFb, 0f, delegate
			{
				this._btnFb.Text = LangLibrary.GetText("Settings.Logout");
			}, delegate
			{
				this._btnFb.State = KButton.States.Normal;
			});
		}
		else
		{
			this._btnFb.Text = LangLibrary.GetText("Settings.Logout");
		}
	}

	protected override void OnFbLoggedOut(bool animate)
	{
		if (animate)
		{
			this._btnFb.State = KButton.States.Disabled;
			Animations.HorizontalFlip(this._btnFb, 0f, delegate
			{
				this._btnFb.Text = LangLibrary.GetText("Settings.Login");
			}, delegate
			{
				this._btnFb.State = KButton.States.Normal;
			});
		}
		else
		{
			this._btnFb.Text = LangLibrary.GetText("Settings.Login");
		}
	}

	private KText _title;

	private KSimpleButton _backButton;

	private CarrouselListBox _languages;

	private AudioControl _audioControl;

	private KSlicedButton _btnResetHints;

	private KSlicedButton _btnQuality;

	private KSlicedButton _btnRestoreIap;

	private KSlicedButton _btnFb;

	/// <summary>
	/// Current-language marker that moves between the language buttons as its parent changes.
	/// </summary>
	private KSprite _selectorSprite;
}
