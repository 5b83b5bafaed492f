/*
 * Builds the main menu hub. A row of page buttons runs across the top, the logo has a spinning ray
 * burst behind it, and a title sprite, a campaign button that starts gameplay and a social login
 * button sit below. Awake creates everything and keeps the buttons in fields so
 * OnEnterTransitionComplete can play staggered bubble animations on them. The rate button exists
 * only while the player has not rated the app, which changes the button count and so where the row
 * starts. When GameConfig enables cross promotion, a coroutine later shows a promo button that
 * removes itself once pressed, and the back button on this page quits the application.
 */
using System;
using System.Collections;
using Alpha;
using uxLib;
using UnityEngine;
using uxLib.Ads;

public class MMGeneralPage : MMPage
{
	private void Awake()
	{
		// The rate button is counted only while the app is unrated, and the row is centred from
		// this count. With 4 buttons and 120 spacing the first x is centre − 180, giving −180,
		// −60, 60, 180. With 3 buttons the positions are −120, 0, 120.
		int buttonCount = (!Player.RealPlayer.IsApplicationRated) ? 4 : 3;
		float spacing = 120f;
		Vector3 position = new Vector3
		{
			x = Help.ScreenCenter.x - (buttonCount - 1) * spacing * 0.5f,
			y = this._guiTopLevel,
			z = 0f
		};
		this._btnAchievements = new GameObject("AchievementsButton").gameObject.AddComponent<KSpriteButton>();
		this._btnAchievements.transform.parent = base.transform;
		this._btnAchievements.transform.localPosition = position;
		this._btnAchievements.CollectionPath = "Atlases/MainMenu/MainMenu";
		this._btnAchievements.NormalSpritePath = "Achievements";
		this._btnAchievements.NormalColor = Color.white;
		this._btnAchievements.Load();
		this._btnAchievements.OnPressed += delegate(object sender, EventArgs e)
		{
			this._mm.SwithToPage(MainMenuPages.Achievements);
		};
		// Each button moves x on by one spacing, in the order achievements, rate (if shown),
		// statistics, options, which matches the count used above.
		position.x += spacing;
		if (!Player.RealPlayer.IsApplicationRated)
		{
			this._btnRate = new GameObject("RateButton").gameObject.AddComponent<KSpriteButton>();
			this._btnRate.transform.parent = base.transform;
			this._btnRate.transform.localPosition = position;
			this._btnRate.CollectionPath = "Atlases/MainMenu/MainMenu";
			this._btnRate.NormalSpritePath = "Rate";
			this._btnRate.NormalColor = Palette.FreeYellow;
			this._btnRate.Load();
			this._btnRate.OnPressed += delegate(object sender, EventArgs e)
			{
				SceneController.Instance.DialogsPool.ShowDialog(RateItDialog.Show(null));
			};
			position.x += spacing;
		}
		this._btnStatistic = new GameObject("StatisticButton").gameObject.AddComponent<KSpriteButton>();
		this._btnStatistic.transform.parent = base.transform;
		this._btnStatistic.transform.localPosition = position;
		this._btnStatistic.CollectionPath = "Atlases/MainMenu/MainMenu";
		this._btnStatistic.NormalSpritePath = "Stats";
		this._btnStatistic.NormalColor = Color.white;
		this._btnStatistic.Load();
		this._btnStatistic.OnPressed += delegate(object sender, EventArgs e)
		{
			this._mm.SwithToPage(MainMenuPages.Statistic);
		};
		position.x += spacing;
		this._btnOptions = new GameObject("OptionsButton").gameObject.AddComponent<KSpriteButton>();
		this._btnOptions.transform.parent = base.transform;
		this._btnOptions.transform.localPosition = position;
		this._btnOptions.CollectionPath = "Atlases/MainMenu/MainMenu";
		this._btnOptions.NormalSpritePath = "Settings";
		this._btnOptions.NormalColor = Color.white;
		this._btnOptions.Load();
		this._btnOptions.OnPressed += delegate(object sender, EventArgs e)
		{
			this._mm.SwithToPage(MainMenuPages.Options);
		};
		this._logo = new GameObject("Logo").AddComponent<KSprite>();
		this._logo.transform.parent = base.transform;
		this._logo.NativePosition(0.5f, 0.62f, -0.1f);
		this._logo.Load("Atlases/MainMenu/MainMenu", "Logo");
		// Empty container that holds the eight ray sprites so they can be rotated as one group.
		this._backRays = new GameObject("Rays").AddComponent<KGUI>();
		this._backRays.transform.parent = base.transform;
		position = this._logo.transform.localPosition;
		position.y += 100f;
		position.z = 0.1f;
		// Placed 100 above the logo, with z set to 0.1 and then moved a further 1 along z.
		this._backRays.transform.localPosition = Help.Translate(position, 0f, 0f, 1f);
		for (int i = 0; i < 8; i++)
		{
			KSprite ray = new GameObject(i.ToString()).AddComponent<KSprite>();
			ray.transform.parent = this._backRays.transform;
			ray.transform.localPosition = new Vector3(0f, 0f, 0f);
			// Eight rays 45 degrees apart cover the whole circle.
			ray.transform.Rotate(0f, 0f, 45 * i);
			ray.Color = new Color32(193, 0, 29, byte.MaxValue);
			ray.Load("Atlases/MainMenu/MainMenu", "Ray");
		}
		// Each step turns the group by −45° over 0.8 s, exactly one ray spacing. Every step
		// therefore ends on a pose that looks like its start, and the burst reads as a steady
		// spin. The four steps cover 180° and then repeat forever.
		this._backRays.RunAction(new ActionRepeatForever(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionRotateBy(new Vector3(0f, 0f, -45f), 0.8f),
			new ActionRotateBy(new Vector3(0f, 0f, -45f), 0.8f),
			new ActionRotateBy(new Vector3(0f, 0f, -45f), 0.8f),
			new ActionRotateBy(new Vector3(0f, 0f, -45f), 0.8f)
		})));
		KSprite gameName = new GameObject("Name").AddComponent<KSprite>();
		gameName.Load("Atlases/MainMenu/MainMenu", "Outbreak");
		gameName.transform.parent = base.transform;
		position = this._logo.transform.localPosition;
		// Starts from the logo's left edge, 382 below the logo's centre.
		position.x -= this._logo.Size.x * 0.5f;
		position.y -= 382f;
		gameName.transform.localPosition = position;
		Vector2 size = new Vector2(404f, 100f);
		position.y -= 25f;
		// Lines the button's left edge up with the logo's left edge: logo x + (−logoWidth + 404) /
		// 2. For a 500-wide logo that is x − 48, which puts the left edge at x − 250.
		position.x = this._logo.transform.localPosition.x + (-this._logo.Size.x + size.x) * 0.5f;
		this._btnCampaign = new GameObject("Campaign").gameObject.AddComponent<KSkewedSimpleButton>();
		this._btnCampaign.transform.parent = base.transform;
		this._btnCampaign.transform.localPosition = Help.Translate(position, 0f, 0f, -0.1f);
		this._btnCampaign.Size = size;
		this._btnCampaign.Skew = new Vector2(0f, 0.12f);
		this._btnCampaign.NormalColor = new Color32(227, byte.MaxValue, 36, byte.MaxValue);
		this._btnCampaign.FontPath = "Fonts/Rodchenko";
		this._btnCampaign.FontSize = 90;
		this._btnCampaign.TextColor = Color.black;
		this._btnCampaign.Text = LangLibrary.GetText("MainMenu.Campaign");
		this._btnCampaign.Load();
		this._btnCampaign.Label.transform.Translate(0f, -7f, -4f);
		this._btnCampaign.OnPressed += delegate(object sender, EventArgs args)
		{
			// Disabled as soon as it is pressed, before StartGame switches scenes.
			this._btnCampaign.State = KButton.States.Disabled;
			MMGeneralPage.StartGame();
		};
		this._btnFb = new GameObject("Fb").gameObject.AddComponent<KSpriteButton>();
		this._btnFb.CollectionPath = "Atlases/MainMenu/MainMenu";
		this._btnFb.NormalSpritePath = "Fb1";
		this._btnFb.NormalColor = Color.white;
		this._btnFb.PressedColor = Palette.Teal;
		// Loaded before positioning, because the x calculation below reads its Size.
		this._btnFb.Load();
		position.y -= 113f;
		// Uses the same left-edge alignment as the campaign button, with this button's own width,
		// 113 lower.
		position.x = this._logo.transform.localPosition.x + (-this._logo.Size.x + this._btnFb.Size.x) * 0.5f;
		this._btnFb.transform.parent = base.transform;
		this._btnFb.transform.localPosition = position;
		this._btnFb.OnPressed += this.OnFbButtonPressed;
		base.UpdateFbStatus(false, true);
		uxAppodeal.Instance.HideBanner();
		if (GameConfig.CrossPromoEnabled)
		{
			base.StartCoroutine(this.ShowCrossPromo());
		}
	}

	/// <summary>
	/// Shared entry into gameplay, also used by the options page's reset-hints button. It stops the
	/// music, plays the click sound, resets the game and then switches to the Gameplay scene with a
	/// left linear transition.
	/// </summary>
	public static void StartGame()
	{
		SoundManager.Instance.StopMusic();
		SoundManager.Instance.PlaySfx("Audio/SFX/ui_click_play", false);
		Help.ResetGame(true);
		SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
	}

	internal protected override void OnEnterTransitionComplete(bool effect)
	{
		if (effect)
		{
			// With the rate button, the top row bubbles at 0.5, 0.6, 0.7 and 0.8 s; without it, at
			// 0.5, 0.6 and 0.7 s. The delay is then reset, so the campaign and login buttons start
			// at 0.5 and 0.6 s.
			float delay = 0.4f;
			if (this._btnAchievements != null)
			{
				Animations.MMBubble(this._btnAchievements, delay += 0.1f);
			}
			if (this._btnRate != null)
			{
				Animations.MMBubble(this._btnRate, delay += 0.1f);
			}
			Animations.MMBubble(this._btnStatistic, delay += 0.1f);
			Animations.MMBubble(this._btnOptions, delay += 0.1f);
			delay = 0.4f;
			Animations.MMBubble(this._btnCampaign, delay += 0.1f);
			Animations.MMBubble(this._btnFb, delay += 0.1f);
		}
		base.OnEnterTransitionComplete(effect);
	}

	/// <summary>
	/// Coroutine that shows the cross-promo button after a delay, and only while the player's promo
	/// flag is still set.
	/// </summary>
	private IEnumerator ShowCrossPromo()
	{
		yield return new WaitForSeconds(2f);
		// Waits 2 s, then keeps checking every 2 s while quest content is visible, so the promo
		// appears only after that content is hidden.
		while (QuestControl.Instance.ContentVisible)
		{
			yield return new WaitForSeconds(2f);
		}
		// Checked after the waiting, so a flag cleared in the meantime still stops the promo.
		if (!Player.RealPlayer.EnabledMyMajestyPromo)
		{
			yield break;
		}
		// Remembered so the press handler brings the quest button back only if it was visible
		// before.
		bool questButtonVisisble = QuestControl.Instance.ButtonVisible;
		if (questButtonVisisble)
		{
			QuestControl.Instance.HideButton(true);
		}
		// Anchored at the right edge of the target screen, at z −2.
		Vector3 p = new Vector3(Help.TargetScreenMax.x, 0f, -2f);
		KSprite sprite = new GameObject("PromoBack").AddComponent<KSprite>();
		sprite.Load("Atlases/MainMenu/MainMenu", "PromoBack");
		sprite.transform.parent = base.transform;
		sprite.transform.localPosition = p;
		// The backdrop starts at zero scale and grows to full size over 0.5 s. The wait below lets
		// it finish before the button appears on top.
		sprite.Scale = Vector3.zero;
		sprite.RunAction(new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.5f, Axes.All)));
		yield return new WaitForSeconds(0.5f);
		KSpriteButton btn = new GameObject("MyMajesty").AddComponent<KSpriteButton>();
		btn.CollectionPath = "Atlases/MainMenu/MainMenu";
		btn.NormalSpritePath = "MyMajesty";
		btn.NormalColor = Color.white;
		btn.Load();
		btn.transform.parent = base.transform;
		btn.transform.localScale = new Vector3(0f, 0f, 0f);
		btn.transform.localPosition = Help.Translate(p, 0f, 0f, -0.1f);
		btn.RunAction(new ActionEaseElasticOut(new ActionScaleTo(1f, 0.5f, Axes.All), 0.7853982f));
		btn.OnPressed += delegate(object sender, EventArgs args)
		{
			// Clearing this flag stops the promo from showing on later visits.
			Player.RealPlayer.EnabledMyMajestyPromo = false;
			Application.OpenURL(uxAssembly.Instance.GetApplicationHttpUrl("com.ixlaria.mymajesty"));
			// Stops the entry animation and disables the button. Then the button and the backdrop
			// each shrink over 0.5 s and are destroyed.
			btn.StopAllActions();
			btn.State = KButton.States.Disabled;
			btn.RunAction(new ActionSequence(new ActionFiniteTime[]
			{
				new ActionEaseExponentialIn(new ActionScaleTo(0f, 0.5f, Axes.All)),
				new ActionDestroy(btn.gameObject)
			}));
			sprite.RunAction(new ActionSequence(new ActionFiniteTime[]
			{
				new ActionEaseExponentialIn(new ActionScaleTo(0f, 0.5f, Axes.All)),
				new ActionDestroy(sprite.gameObject)
			}));
			if (questButtonVisisble)
			{
				QuestControl.Instance.ShowButton(true);
			}
		};
		yield break;
	}

	/// <summary>
	/// Back on the hub page exits the application instead of switching pages.
	/// </summary>
	internal protected override void OnBackButtonPressed(MainMenuController mm)
	{
		Application.Quit();
	}

	/// <summary>
	/// Adds a child named "V". OnFbLoggedOut finds this mark by that exact name.
	/// </summary>
	protected override void OnFbLoggedIn(bool animate)
	{
		KSprite mark = new GameObject("V").AddComponent<KSprite>();
		mark.transform.parent = this._btnFb.transform;
		mark.transform.localPosition = new Vector3(0f, -45f, -1f);
		mark.Load("Atlases/MainMenu/MainMenu", "Connected");
		if (animate)
		{
			Animations.DropDown(mark, 0f, null, null, null);
		}
	}

	protected override void OnFbLoggedOut(bool animate)
	{
		Transform transform = this._btnFb.transform.FindChild("V");
		if (transform == null)
		{
			// No mark means there is nothing to remove.
			return;
		}
		KSprite v = transform.GetComponent<KSprite>();
		if (animate)
		{
			// Fades the mark and destroys it in the completion callback. Without animation it is
			// destroyed at once.
			Animations.FadeOut(v, 0f, 2f, delegate
			{
				UnityEngine.Object.Destroy(v.gameObject);
			}, 0f);
		}
		else
		{
			UnityEngine.Object.Destroy(v.gameObject);
		}
	}

	private KSprite _logo;

	private KGUI _backRays;

	private KSpriteButton _btnAchievements;

	/// <summary>
	/// Stays null when the app has already been rated.
	/// </summary>
	private KSpriteButton _btnRate;

	private KSpriteButton _btnStatistic;

	private KSpriteButton _btnOptions;

	private KSkewedSimpleButton _btnCampaign;

	private KSpriteButton _btnFb;
}
