/*
 * Builds the end-of-game screen as a vertical stack: the status header, the session's localized
 * marks on a fading background, a share title, then the result buttons. After layout it works out
 * the screenshot area for sharing and makes itself the gameplay root control. It sets the session
 * to the result state and starts a staggered entrance. It then updates the player's best turn
 * count and the social score, saves the player and submits the turns to the leaderboard. SaveState
 * and LoadState keep the portrait index, so a restored session rebuilds the same header.
 */
using System;
using UnityEngine;
using Alpha;
using uxLib;
using uxLib.Ads;
using uxLib.GameCenter;
using Action = System.Action;

public class ResultControl : KGUI, IGameState
{
	private const int ELEMENTS_LIST_OFFSET = 7;

	private StackPanel _panel;
	private ResultStatus _result;
	private StackPanel _elements;
	private RectMesh _elementsBack;
	private KText _share;
	private ResultButtons _buttons;

	/// <summary>
	/// -1 means no portrait chosen yet; ResultStatus then picks one and returns it.
	/// </summary>
	private int _icon = -1;
	public void Load(int iconId)
	{
		_icon = iconId;
		Load();
	}

	public override void Load()
	{
		transform.Translate(Help.ScreenCenter.x, Help.ScreenCenter.y, -0.2f);

		_panel = gameObject.AddComponent<StackPanel>();

		_result = new GameObject("Header").AddComponent<ResultStatus>();
		// Keeps the index ResultStatus actually used, so SaveState stores it even when the choice
		// was random.
		_icon = _result.Load(_icon);
		_panel.AddChild(_result);

		// An empty mark list gets a "Result.Nothing" key added to the session itself, so the list
		// shows at least one entry.
		if (GameSession.Current.Marks.Count == 0)
		{
			GameSession.Current.Marks.Add("Result.Nothing");
		}

		_elements = new GameObject("Elements").AddComponent<StackPanel>();
		_elements.Offset = ELEMENTS_LIST_OFFSET;
		_elements.VerticalMargin = 30;
		_elements.transform.Translate(0, 0, -2);

		for (int i = 0; i < GameSession.Current.Marks.Count; ++i)
		{
			var elem = new GameObject("Element" + i).AddComponent<TextTile>();
			elem.Text = LangLibrary.GetText(GameSession.Current.Marks[i]);
			elem.Color = Color.black;
			elem.FontPath = "Fonts/MyriadPro";
			elem.FontSize = 30;
			elem.Width = (int)(Help.ScreenSize.x * 0.8f);
			elem.Load();
			_elements.AddChild(elem);
		}
		_elements.Sort();

		_panel.AddChild(_elements);

		_elementsBack = new GameObject("Back").AddComponent<RectMesh>();
		_elementsBack.transform.parent = _elements.transform;
		_elementsBack.transform.localPosition = new Vector3(0, 0, 0.1f);
		// Width is the list's width plus 14. Height is the list's height plus (7 - 30) * 2 = -46,
		// so the background is 46 shorter than the stack.
		_elementsBack.Build(_elements.Size + new Vector2(14, (ELEMENTS_LIST_OFFSET - _elements.VerticalMargin) * 2), Palette.MiddleGray);

		// Starts fully transparent; AnimateIn fades the alpha to 1.
		_elementsBack.Color = new Color(_elementsBack.Color.r, _elementsBack.Color.g, _elementsBack.Color.b, 0);

		_share = new GameObject("ShareTitle").AddComponent<KText>();
		_share.Color = Color.black;
		_share.Text = LangLibrary.GetText("Result.Share");
		_share.FontPath = "Fonts/Rodchenko";
		_share.FontSize = 22;
		_share.Load();

		_panel.AddChild(_share);

		_buttons = new GameObject("Buttons").AddComponent<ResultButtons>();
		_buttons.OnResultClose += delegate
		{
			if (_result.RecordCrown != null) _result.RecordCrown.StopAllActions();
		};
		_buttons.Load();
		_panel.AddChild(_buttons);

		_panel.Sort();

		// X of 2 and a width of screen width minus 4 leave a 2-unit margin each side. Height is
		// the header height plus the background height, the list's vertical margin and two panel
		// offsets. So the capture covers the header and marks, not the share title or buttons.
		var screenShotRect = new Rect(2, _panel.transform.position.y + (_buttons.Size.y + _share.Size.y + _panel.Offset - _result.Size.y + ((_elements != null)
							? _elements.VerticalMargin - _elementsBack.Size.y - _elements.VerticalMargin - _panel.Offset * 2
							: 0)) * 0.5f, Help.ScreenSize.x - 4,
								  _result.Size.y + ((_elements != null) ? _elementsBack.Size.y + _elements.VerticalMargin + _panel.Offset * 2 : 0));
		_buttons.ScreenshotRect = screenShotRect;

		base.Load();

		// Close clears this only if it still points here.
		Gameplay.Instance.RootControl = this;
		GameSession.Current.State = GameSession.States.Result;

		AnimateIn();

		// The best count is raised first so the social check compares against it. For example, a
		// stored 40 and this game's 55 make both 55, and a social score of 50 is replaced with 55.
		var myTurns = Alpha.Player.RealPlayer.MaxTurnsInOneSession;
		if (myTurns < GameSession.Current.Turns)
			Alpha.Player.RealPlayer.MaxTurnsInOneSession = myTurns = GameSession.Current.Turns;

		if (FacebookHelper.User != null && FacebookHelper.User.Score < myTurns)
		{
			FacebookHelper.User.Score = myTurns;
			FacebookHelper.SubmitScores();
		}
		Alpha.Player.RealPlayer.SaveToFile();

		// The leaderboard gets this session's turns, not the stored best.
		uxGameCenter.Instance.Leaderboards.SetScore(uxAssembly.Instance.LeaderboardID_Turns, GameSession.Current.Turns);
		uxGameCenter.Instance.Synchronize(null);
	}

	private void AnimateIn()
	{
		// Starting at step 5 with 0.1 per step, the list background waits 0.5 s before a 0.3 s
		// fade. Each mark starts 0.1 s after the one before. With three marks, they start at 0.5,
		// 0.6 and 0.7, the share title at 0.8, and the buttons from step 9.
		int t = 5;
		_result.AnimateIn(0.1f);
		if (_elements != null)
		{
			new ActionMeshRendererTarget(_elementsBack.GetComponent<Renderer>() as MeshRenderer).RunAction(
				new ActionSequence(
					new ActionDelay(0.1f * t),
					new ActionColorTo(new Color(_elementsBack.Color.r, _elementsBack.Color.g, _elementsBack.Color.b, 1), 0.3f)
			));
			for (int i = 0; i < _elements.ChildsCount; ++i)
			{
				Animations.HorizontalFlipIn(_elements.GetChild(i), 0.1f * t, null, 1);
				++t;
			}
		}

		Animations.HorizontalFlipIn(_share, 0.1f * t, delegate
			{
				// When the share title has flipped in, the header shows the social leader's photo
				// and score, or the player's own if there is no leader. Without a picture, the
				// crown goes on the player's own portrait.
				var user = FacebookHelper.Leader;
				if (user == null && FacebookHelper.User != null)
					user = FacebookHelper.User;

				if (user != null && user.Picture != null)
					_result.LoadFriend(user.Picture, user.Score);
				else
					_result.LoadCrown(true);
			});
		++t;


		_buttons.AnimateIn(0.1f, t);

	}

	public override void Close(Action callBack)
	{
		if (Gameplay.Instance.RootControl == this)
			Gameplay.Instance.RootControl = null;

		base.Close(callBack);
	}

	public void SaveState(GameSession session)
	{
		session.AddValue("Icon", _icon);
	}

	/// <summary>
	/// Reads the "Icon" value written by SaveState and runs the full Load, so the whole screen is
	/// rebuilt with that portrait.
	/// </summary>
	public void LoadState(GameSession session)
	{
		var iconId = (int)session.StateValues["Icon"].Value;
		Load(iconId);
	}
}
