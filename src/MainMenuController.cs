/*
 * Provides the shared base for main-menu pages and the controller that switches between them.
 * MMPage stores the controller in Load, draws a full-screen red backing, builds the header and
 * back button, and checks the Facebook login state every frame, calling OnFbLoggedIn or
 * OnFbLoggedOut when it changes. MainMenuController builds the gradient and version label, opens
 * the General page, starts the menu music and registers for the hardware back button. It then
 * either moves on to the Gameplay scene or marks the session as being in the main menu.
 * SwithToPage slides the old page out and the new one in and turns touch off during the slide.
 * OnEnterTransitionComplete turns touch back on when the new page arrives.
 */
using uxLib.Ads;
using System;
using Alpha;
using Facebook.Unity;
using uxLib.GameCenter;
using UnityEngine;

public abstract class MMPage : KGUI
{
	#region fields

	/// <summary>
	/// These field initializers run before the page's Awake, so subclasses can use both heights
	/// there: 100 units below the top of the screen for icons and 220 units below it for the
	/// header.
	/// </summary>
	protected readonly float _guiTopLevel = Help.ScreenSize.y - 100.0f;

	protected readonly float _guiHeaderLevel = Help.ScreenSize.y - 220.0f;

	private KSlicedSprite _back;

	protected MainMenuController _mm;

	public KText Header;

	public KSimpleButton BackButton;
	#endregion

	#region static fields

	/// <summary>
	/// The field is static, so every page shares it; a new page gets login callbacks only if the
	/// state has changed since the last check or the update is forced.
	/// </summary>
	private static bool _fbIsLoggedIn;
	#endregion

	#region events

	/// <summary>
	/// The controller calls this after AddComponent has already run the page's Awake; the
	/// background sits at z = 2, behind the page content.
	/// </summary>
	public virtual void Load(MainMenuController mm)
	{
		_mm = mm;

		_back = new GameObject("back").AddComponent<KSlicedSprite>();
		_back.transform.parent = transform;
		_back.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.ScreenCenter.y, 2);
		_back.Load("Atlases/MainMenu/MainMenu", "Rect");
		_back.Size = Help.TargetScreenSize;
		_back.Color = Palette.MainMenuRed;
	}
	#endregion

	#region methods

	protected KText CreateHeader(string text)
	{
		Header = new GameObject("Header").AddComponent<KText>();
		Header.transform.parent = transform;
		// z = -4 puts the header in front of the background and the other content.
		Header.transform.localPosition = new Vector3(Help.ScreenCenter.x, _guiHeaderLevel, -4.0f);
		Header.FontPath = "Fonts/Rodchenko";
		Header.FontSize = 80;
		Header.Color = Color.white;
		Header.Text = text.ToUpper();
		Header.Load();

		return Header;
	}

	protected KSimpleButton CreateBackButton()
	{
		BackButton = new GameObject("BackButton").AddComponent<KSimpleButton>();
		BackButton.transform.parent = transform;
		BackButton.transform.localPosition = new Vector3(Help.ScreenCenter.x, 120, 0);
		BackButton.FontPath = "Fonts/Rodchenko";
		BackButton.FontSize = 29;
		BackButton.Text = LangLibrary.GetText("Message.Back");
		BackButton.Size = KSimpleButton.DEFAULT_SIZE;
		BackButton.NormalColor = Color.black;
		BackButton.TextColor = Color.white;
		BackButton.Load();

		return BackButton;
	}

	/// <summary>
	/// Re-reads the localized text; this needs CreateBackButton to have run first, otherwise
	/// BackButton is null.
	/// </summary>
	protected void UpdateBackButtonView()
	{
		BackButton.Text = LangLibrary.GetText("Message.Back");
	}
	#endregion

	#region virtual methods

	/// <summary>
	/// Turns touch back on after SwithToPage turned it off for the slide; an override that skips
	/// the base call leaves touch disabled.
	/// </summary>
	internal protected virtual void OnEnterTransitionComplete(bool effect)
	{
		SceneController.Instance.TouchEnabled = true;
	}

	internal protected virtual void OnBackButtonPressed(MainMenuController mm)
	{
		mm.SwithToPage(MainMenuPages.General);
	}

	protected virtual void Update()
	{
		UpdateFbStatus(true);
	}
	#endregion

	#region event delegate methods

	/// <summary>
	/// When logged in, a dialog is shown and only a Negative result logs out; otherwise a login is
	/// started, and only if it succeeds is user data requested and FBFirstLogin cleared.
	/// </summary>
	protected void OnFbButtonPressed(object sender, EventArgs eventArgs)
	{
		if (FB.IsLoggedIn)
		{
			SceneController.Instance.DialogsPool.ShowDialog(Dialogs.LogoutDialog("Facebook", (DialogHandler)delegate(DialogResult res)
			{
				if (res == DialogResult.Negative)
				{
					FacebookHelper.Logout();
				}
			}));
		}
		else
		{
			FacebookHelper.Login(delegate(ILoginResult res)
			{
				if (FB.IsLoggedIn)
				{
					FacebookHelper.RequestUserData();

					if (Player.RealPlayer.FBFirstLogin)
					{
						Player.RealPlayer.FBFirstLogin = false;
					}
				}
			});
		}
	}
	#endregion

	#region event handler methods

	/// <summary>
	/// The new state is stored before the callback runs, so a handler that calls this again does
	/// not fire a second time; force re-fires the current state even when nothing has changed.
	/// </summary>
	protected void UpdateFbStatus(bool animate, bool force = false)
	{
		if (force || FB.IsLoggedIn != _fbIsLoggedIn)
		{
			_fbIsLoggedIn = FB.IsLoggedIn;

			if (_fbIsLoggedIn)
			{
				OnFbLoggedIn(animate);
			}
			else
			{
				OnFbLoggedOut(animate);
			}
		}
	}

	protected virtual void OnFbLoggedIn(bool animate)
	{
	}

	protected virtual void OnFbLoggedOut(bool animate)
	{
	}
	#endregion
}

public class MainMenuController : KGUI, IBackCatcher
{
	#region fields

	private KText _txtVersion;

	private MMPage _currentPageObject;

	private MainMenuPages _currentPageId;

	/// <summary>
	/// Set for the length of a slide so the back handler ignores presses until the new page has
	/// arrived.
	/// </summary>
	private bool _inSwitchAction;
	#endregion

	#region events

	protected void Awake()
	{
		RadialGradient gradient = new GameObject("gradient").AddComponent<RadialGradient>();
		gradient.transform.parent = transform;
		gradient.transform.localPosition = Help.TargetScreenZero;
		gradient.ContentSize = Help.TargetScreenSize;
		gradient.Color1 = new Color32(0, 0, 95, 225);
		gradient.Color2 = Palette.MainMenuRed;
		gradient.Proportional = false;
		gradient.Opacity = 0.4f;
		gradient.UvShift = 0.169f;
		gradient.UvSpread = 0.153f;
		gradient.Load();

		_txtVersion = new GameObject("version").AddComponent<KText>();
		_txtVersion.transform.parent = transform;
		_txtVersion.FontPath = "Fonts/MyriadPro";
		_txtVersion.FontSize = 22;

		_txtVersion.Text = "v1.0.2";

		_txtVersion.Load();
		Vector3 versionPos = Help.ScreenSize;
		// Puts the label in the bottom-left corner: its centre is half its width plus 10 from the
		// target screen's left edge and half its height plus 10 up, at z = -2.
		versionPos.x = _txtVersion.Size.x * 0.5f + 10 + Help.TargetScreenZero.x;
		versionPos.y = _txtVersion.Size.y * 0.5f + 10;
		versionPos.z = -2;
		_txtVersion.transform.localPosition = versionPos;

		// No page exists yet, so SwithToPage places this one directly without animating.
		SwithToPage(MainMenuPages.General);

        if (!SoundManager.Instance.IsMusicPlaying)
        {
            SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_menu_theme_loud");
        }
		
		QuestControl.Instance.ShowButton(true);

		BackButtonHelper.Instance.Add(this);

		// If the session is not in the main-menu state and no scene transition is running, the
		// controller moves straight on to the Gameplay scene; otherwise it records MainMenu as the
		// session state.
		if (!SceneTranslatorManager.Instance.TransitionInProgress && GameSession.Current.State != GameSession.States.MainMenu)
		{
			SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
		}
		else
		{
			GameSession.Current.State = GameSession.States.MainMenu;
		}
	}

	protected override void OnDestroy()
	{
		// Unregisters from the back-button helper so it does not keep a reference to a destroyed
		// controller.
		BackButtonHelper.Instance.Free(this);

		base.OnDestroy();
	}
	#endregion

	#region methods

	/// <summary>
	/// pagePos serves both as the new page's starting offset and, negated, as the old page's move;
	/// for Options at (+W, 0), the old page moves by (-W, 0) while the new one slides from +W to 0.
	/// </summary>
	public void SwithToPage(MainMenuPages page)
	{
		MMPage newPage = null;
		Vector3 pagePos = Vector3.zero;

		switch (page)
		{
			case MainMenuPages.General:
				newPage = new GameObject("MenuPage").AddComponent<MMGeneralPage>();
				pagePos = new Vector3(0, 0, -1);

				// _currentPageId still names the page being left, so General arrives from the side
				// opposite to where that page came from; leaving Statistic, General starts at -H
				// and the old page moves up by +H.
				switch (_currentPageId)
				{
					case MainMenuPages.Options:
						pagePos.x = -Help.TargetScreenSize.x;
						break;
					case MainMenuPages.Achievements:
						pagePos.x = +Help.TargetScreenSize.x;
						break;
					case MainMenuPages.Statistic:
						pagePos.y = -Help.TargetScreenSize.y;
						break;
				}

				// The version label fades in on General and fades out on every other page.
				_txtVersion.StopAllActions();
				_txtVersion.RunAction(new ActionEaseExponentialIn(new ActionOpacityTo(1.0f, 0.5f)));
				break;
			case MainMenuPages.Achievements:
				newPage = new GameObject("MenuPage").AddComponent<MMAchievementsPage>();
				pagePos = new Vector3(-Help.TargetScreenSize.x, 0, -2);

				_txtVersion.StopAllActions();
				_txtVersion.RunAction(new ActionEaseExponentialOut(new ActionOpacityTo(0.0f, 0.5f)));
				break;
			case MainMenuPages.Statistic:
				newPage = new GameObject("MenuPage").AddComponent<MMStatisticPage>();
				pagePos = new Vector3(0, Help.TargetScreenSize.y, -2);

				_txtVersion.RunAction(new ActionEaseExponentialOut(new ActionOpacityTo(0.0f, 0.5f)));
				break;
			case MainMenuPages.Options:
				newPage = new GameObject("MenuPage").AddComponent<MMOptionsPage>();
				pagePos = new Vector3(Help.TargetScreenSize.x, 0, -2);

				_txtVersion.RunAction(new ActionEaseExponentialOut(new ActionOpacityTo(0.0f, 0.5f)));
				break;
		}

		// The page's Awake has already run inside AddComponent, so Load comes after it.
		newPage.Load(this);

		// On the first call there is no animation and touch is not changed; only the else branch
		// records _currentPageId.
		if (_currentPageObject == null)
		{
			_currentPageObject = newPage;
			_currentPageObject.transform.parent = transform;
			_currentPageObject.transform.localPosition = new Vector3(0, 0, pagePos.z);
			_currentPageObject.OnEnterTransitionComplete(true);
		}
		else
		{
			SceneController.Instance.TouchEnabled = false;

			// The outgoing page moves by the negated offset and then destroys its own GameObject.
			_currentPageObject.RunAction(new ActionSequence(
				new ActionEaseExponentialInOut(new ActionPositionBy(-pagePos.x, -pagePos.y, 0, duration: 0.5f)),
				new ActionDestroy(_currentPageObject.gameObject)));

			_inSwitchAction = true;

			_currentPageId = page;
			_currentPageObject = newPage;
			_currentPageObject.transform.parent = transform;
			_currentPageObject.transform.localPosition = pagePos;
			_currentPageObject.RunAction(new ActionSequence(
				new ActionEaseExponentialInOut(new ActionPositionTo(0, 0, pagePos.z, duration: 0.5f)),
				new ActionCallFunc(delegate
				{
					// This reads _currentPageObject when the slide ends, which is the page set
					// just above unless another switch has started in the meantime.
					_currentPageObject.OnEnterTransitionComplete(false);
					_inSwitchAction = false;
				})));
		}
	}
	#endregion

	#region event catcher

	public System.Action OnBackButtonPressed
	{
		get
		{
			// Each get returns a new delegate; presses are ignored while a slide is running or
			// before any page exists.
			return () =>
			{
				if (_inSwitchAction || _currentPageObject == null)
				{
					return;
				}

				_currentPageObject.OnBackButtonPressed(this);
			};
		}
	}
	#endregion
}
