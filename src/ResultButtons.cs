/*
 * Builds the results screen's three buttons and lays them out: share on top, and menu and replay
 * on a row below. The menu button, the replay button and the back key all go through OnClose.
 * OnClose disables every button, releases back-key handling and raises OnResultClose. It then
 * shows the rate prompt if the player hasn't rated the app, and the no-ads offer if ads haven't
 * been bought, before running the scene switch. Share captures ScreenshotRect, which the owner
 * must set, and hands the image to the share service with a turn-count message. AnimateIn
 * registers for the back key and flips the buttons in one after another.
 */
using System;
using UnityEngine;
using Alpha;
using uxLib;
using uxLib.Social;
using Action = System.Action;

public class ResultButtons : KGUI, IBackCatcher
{
	/// <summary>
	/// Size of the menu and replay buttons; the share button is resized to 350 by 114 after its own
	/// Load.
	/// </summary>
	private readonly static Vector3 BUTTONS_SIZE = new Vector3(280, 114);
	private const float X_SOCIAL_MARGIN = 12;
	private const float Y_SOCIAL_MARGIN = 20;
	private SocialButton _shareButton;
	private KSimpleButton _menuButton;
	private KSimpleButton _againButton;
	public Rect ScreenshotRect;
	public Action OnResultClose;

	public override void Load()
	{
		_menuButton = new GameObject("MenuButton").AddComponent<KSimpleButton>();
		_menuButton.transform.parent = transform;
		_menuButton.NormalColor = Color.black;
		_menuButton.TextColor = Color.white;
		_menuButton.Text = LangLibrary.GetText("Result.Menu");
		_menuButton.FontPath = "Fonts/Rodchenko";
		_menuButton.FontSize = 40;
		_menuButton.Size = BUTTONS_SIZE;
		_menuButton.Load();

		// Menu leaves through the same close chain as the back key, so both get the rate and
		// no-ads dialogs before the main menu loads.
		_menuButton.OnPressed += delegate
		{
			OnClose(delegate
			{
				GoToMainMenu();
			});
		};

		_againButton = new GameObject("AgainButton").AddComponent<KSimpleButton>();
		_againButton.transform.parent = transform;
		_againButton.transform.Translate(BUTTONS_SIZE.x * 0.5f + 2, 0, 0);
		_againButton.NormalColor = Palette.Red;
		_againButton.TextColor = Color.white;
		_againButton.Text = LangLibrary.GetText("Result.Again");
		_againButton.FontPath = "Fonts/Rodchenko";
		_againButton.FontSize = 40;
		_againButton.Size = BUTTONS_SIZE;
		_againButton.Load();
		// Replay resets the game and slides into the Gameplay scene, but only once the close
		// chain's dialogs have finished.
		_againButton.OnPressed += delegate
		{
			OnClose(
				delegate
				{
					Alpha.SoundManager.Instance.PlaySfx("Audio/SFX/ui_click_play", false);
					QuestControl.Instance.FadeInButton();
					Help.ResetGame(true);
					SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
				}
			);
		};

		_shareButton = new GameObject("Facebook").AddComponent<SocialButton>();
		_shareButton.transform.parent = transform;
		_shareButton.OnPressed += delegate(object sender, EventArgs args)
		{
			// Waiting hides the label, shows an indicator and disables the button until the
			// screenshot callback below clears it.
			_shareButton.Waiting = true;
			SceneController.Instance.TakeScreenshot(ViewType.World, ScreenshotRect, delegate(Texture2D tex)
			{
				var turns = GameSession.Current.Turns;
				// The template comes from GetNumeral keyed on the turn count, and the same count
				// is then formatted into it; the app URL goes on a new line.
				string text = string.Format(LangLibrary.GetNumeral(turns, "Share.Result"), turns);
				text += "\n" + uxAssembly.Instance.GetApplicationHttpUrl(null);

				ShareUtil.Instance.Share(text, tex);
				_shareButton.Waiting = false;
			});
		};
		_shareButton.FontPath = "Fonts/Rodchenko";
		_shareButton.FontSize = 40;
		// Only the first space-separated word of "Result.Share" becomes the label; ResultControl
		// shows the full string as a title above the buttons.
		_shareButton.Text = LangLibrary.GetText("Result.Share").Split(' ')[0];
		_shareButton.Load();
		// Set after Load, so this 350-wide size replaces the square size SocialButton's Load
		// assigns.
		_shareButton.Size = new Vector3(350, 114);

		// With 280-by-114 buttons and margins 12 and 20, menu goes to (-146, -67), replay to (146,
		// -67) and share to (0, 67). That leaves a 12-unit gap between the bottom pair and a
		// 20-unit gap above them.
		_menuButton.transform.localPosition = new Vector3((_againButton.Size.x + X_SOCIAL_MARGIN) * -0.5f,
														  (_shareButton.Size.y + Y_SOCIAL_MARGIN) * -0.5f, 0f);

		_againButton.transform.localPosition = new Vector3((_menuButton.Size.x + X_SOCIAL_MARGIN) * 0.5f,
														   (_shareButton.Size.y + Y_SOCIAL_MARGIN) * -0.5f, 0f);

		_shareButton.transform.localPosition = new Vector3(0, (_menuButton.Size.y + Y_SOCIAL_MARGIN) * 0.5f, 0f);

		base.Load();
	}

	private void GoToMainMenu()
	{
		SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_menu_theme_loud");
		SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Right));
	}

	/// <summary>
	/// Each read returns a new delegate that closes to the main menu, the same as the menu button.
	/// </summary>
	public Action OnBackButtonPressed
	{
		get { return delegate
		{
			OnClose(
				delegate
				{
					GoToMainMenu();
				}
			);
		}; }
	}

	/// <summary>
	/// Runs the shared close sequence; closeAction goes last, after any dialogs. It runs once the
	/// rate dialog calls back, or at once when already rated, and then through ShowNoAdsDialog.
	/// </summary>
	private void OnClose(Action closeAction)
	{
		_menuButton.State = KButton.States.Disabled;
		_againButton.State = KButton.States.Disabled;
		_shareButton.State = KButton.States.Disabled;
		// Undoes the Add done in AnimateIn, so the back key no longer reaches this control once
		// closing starts.
		BackButtonHelper.Instance.Free(this);
		if (OnResultClose != null)
			OnResultClose();

		if (Alpha.Player.RealPlayer.IsApplicationRated)
		{
			ShowNoAdsDialog(closeAction);
		}
	    else
	    {
			Alpha.SceneController.Instance.DialogsPool.ShowDialog(RateItDialog.Show(delegate
			{
				ShowNoAdsDialog(closeAction);
			}));
        }
	}

    /// <summary>
    /// Runs closeAction directly if no-ads is owned. Otherwise it shows the offer: a Negative
    /// answer runs closeAction at once, and any other answer plays a skippable video first.
    /// closeAction then runs whatever the ad result.
    /// </summary>
    private void ShowNoAdsDialog (Action closeAction)
	{
        if (!Alpha.Player.RealPlayer.IsNoAdsPurchased)
		{
            Alpha.SceneController.Instance.DialogsPool.ShowDialog(NoAdsDialog.Create(delegate(DialogResult res)		
			{
				if (res != DialogResult.Negative)
				{
					AdHelper.ShowSkippableVideo(delegate(bool adRes)
					{
						closeAction();
					});
				}
				else
				{
					closeAction();
				}
			}));
		}
		else
		{
			closeAction();
		}
	}

	public override Vector2 Size
	{
		get
		{
			// With the shown sizes this is 280 + 280 + 12 = 572 wide and 114 + 114 + 20 = 248
			// high, matching the layout in Load.
			return new Vector2(_menuButton.Size.x + _againButton.Size.x + X_SOCIAL_MARGIN, _menuButton.Size.y + _shareButton.Size.y + Y_SOCIAL_MARGIN);
		}
	}

	/// <summary>
	/// t is a step index. Each Range uses t for its lower bound, and the post-increment in the
	/// upper bound moves t on for the next button. With timeStep 0.1 and t 9, share starts in [0.9,
	/// 1.2], menu in [1.0, 1.3] and replay in [1.1, 1.4].
	/// </summary>
	public void AnimateIn(float timeStep, int t)
	{
		BackButtonHelper.Instance.Add(this);
		Animations.HorizontalFlipIn(_shareButton, UnityEngine.Random.Range(timeStep * t, timeStep * t++ + 0.3f), null, 1);
		Animations.HorizontalFlipIn(_menuButton, UnityEngine.Random.Range(timeStep * t, timeStep * t++ + 0.3f), null, 1);
		Animations.HorizontalFlipIn(_againButton, UnityEngine.Random.Range(timeStep * t, timeStep * t++ + 0.3f), delegate
		{
			// Touch is turned on from the replay button's completion callback only.
			Alpha.SceneController.Instance.TouchEnabled = true;
		}, 1);
	}
}
