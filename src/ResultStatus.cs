/*
 * Builds the results header: a title over a panel holding a portrait, a turns counter and a money
 * counter with their sprites, plus an optional friend photo and an animated record crown. Load
 * builds all of these. It picks a random portrait when the index is -1 and returns the index it
 * used. AnimateIn places the panel and flips its parts in. The owner calls LoadFriend or LoadCrown
 * later to add the crown. Size reads the counters and sprites, so it is usable only after Load.
 */
using System;
using UnityEngine;
using Alpha;

public class ResultStatus : KGUI
{
	private const int STATUS_ICON_SIZE = 145;
	private const int PANEL_INNER_OFFSET = 20;
	private const int STATUS_PANEL_OFFSET = 80;

	KText _status;
	RectIcon _statusIcon;
	TitledCounter _totalTurns;
	TitledCounter _totalMoney;
	KSprite _turnsIcon;
	KSprite _moneyIcon;
	FriendControl _friend;
	GameObject _panel;
	public KSprite RecordCrown;
	public int BottomOffset = 0;

	private int _icon = -1;
	/// <summary>
	/// Sprite names in the result atlas, picked by _icon.
	/// </summary>
	private readonly string[] ICONS = new string[] {
		"Abdulla",
		"Castro",
		"Chaves",
		"Cheushesku",
		"Mao",
		"Mussolini",
		"Pinochet",
		"Stalin",
		"Sukharto",
		"TestIcon",
	};

	public override Vector2 Size
	{
		get
		{
			var turnsSize = _totalTurns.Size;
			var moneySize = _totalMoney.Size;
			// Width is 145 plus the wider counter-and-sprite row plus 40. Height is 145 plus the
			// title height, 20 and BottomOffset.
			var width = STATUS_ICON_SIZE + Mathf.Max(turnsSize.x + _turnsIcon.Size.x, moneySize.x + _moneyIcon.Size.x) + PANEL_INNER_OFFSET * 2;
			return new Vector2(width, STATUS_ICON_SIZE + _status.Size.y + PANEL_INNER_OFFSET + BottomOffset);
		}
	}

	public int Load(int iconId)
	{
		_icon = iconId;
		Load();
		return _icon;
	}

	public override void Load()
	{
		float panelOffset = STATUS_ICON_SIZE * 0.5f;

		_status = new GameObject("Title").AddComponent<KText>();
		_status.transform.parent = transform;
		_status.transform.localPosition = new Vector3(0, 82.5f, 0);
		_status.Text = LangLibrary.GetText("Result.Title");
		_status.Color = Color.black;
		_status.FontPath = "Fonts/Rodchenko";
		_status.FontSize = 58;
		_status.Load();

		_panel = new GameObject("Panel");
		_panel.transform.parent = transform;

		_statusIcon = new GameObject("Status").AddComponent<RectIcon>();
		_statusIcon.transform.parent = _panel.transform;
		_statusIcon.transform.localPosition = new Vector3(0, 0, -1);

		// A random index is drawn with ICONS.Length - 1 as the bound. An index passed in from
		// LoadState is used as is, and one outside ICONS throws here.
		if (_icon == -1)
			_icon = Help.Random.Next(ICONS.Length - 1);

		_statusIcon.Build(new Vector3(STATUS_ICON_SIZE, STATUS_ICON_SIZE, 0), Palette.Red, "Atlases/Result/Result", ICONS[_icon]);

		_totalTurns = new GameObject("Turns").AddComponent<TitledCounter>();
		_totalTurns.transform.parent = _panel.transform;
		_totalTurns.TextColor = Palette.Red;
		_totalTurns.TitleColor = Palette.Red;
		_totalTurns.TitleText = LangLibrary.GetText("Result.Turns");
		_totalTurns.Value = GameSession.Current.Turns;
		_totalTurns.Load();
		_totalTurns.transform.localPosition = new Vector3(panelOffset + PANEL_INNER_OFFSET,
														  39, 0);

		_totalMoney = new GameObject("Money").AddComponent<TitledCounter>();
		_totalMoney.transform.parent = _panel.transform;
		_totalMoney.TitleText = LangLibrary.GetText("Result.Money");
		_totalMoney.Value = GameSession.Current.MoneySpend;
		_totalMoney.Load();
		_totalMoney.transform.localPosition = new Vector3(panelOffset + PANEL_INNER_OFFSET,
														  -42, 0);

		_turnsIcon = new GameObject("TurnsIcon").AddComponent<KSprite>();
		_turnsIcon.transform.parent = _totalTurns.transform;
		// The sprite is a child of the counter, so it sits just past the counter's inner width and
		// moves when the counter is animated.
		_turnsIcon.transform.localPosition = new Vector3(_totalTurns.InnerSize.x + 20, 10, 0);
		_turnsIcon.Load("Atlases/Result/Result", "TurnsIcon");

		_moneyIcon = new GameObject("MoneyIcon").AddComponent<KSprite>();
		_moneyIcon.transform.parent = _totalMoney.transform;
		_moneyIcon.Load("Atlases/Gameplay/Gameplay", "MoneyIcon");
		_moneyIcon.transform.localPosition = new Vector3(_totalMoney.InnerSize.x + PANEL_INNER_OFFSET + _moneyIcon.Size.x * 0.5f,
														 -_totalMoney.GetTitleHeight(), 0);

		base.Load();
	}

	/// <summary>
	/// The friend is placed 65 left of the portrait. The panel then eases right by half the
	/// friend's width over 0.3 s to recentre, and the crown lands on the friend.
	/// </summary>
	public void LoadFriend(Texture2D friendPhoto, int turns)
	{
		_friend = new GameObject("Friend").AddComponent<FriendControl>();
		_friend.transform.parent = _panel.transform;
		_friend.transform.localPosition = new Vector3(-65, 0, -2);
		_friend.Load(friendPhoto, turns);

		new ActionTransformTarget(_panel.transform).RunAction(new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(_friend.Size.x * 0.5f, 0, 0),
				0.3f)));

		LoadCrown();
	}

	/// <summary>
	/// The crown stays hidden for 1 s and then appears on the portrait (15 up) or on the friend,
	/// 0.1 back in depth. It rises 70, moves 5 toward the camera and bounces down 25, ending 45
	/// above where it appeared. With onMe false, _friend must already exist, as it does when called
	/// from LoadFriend.
	/// </summary>
	public void LoadCrown(bool onMe = false)
	{
		RecordCrown = new GameObject("Crown").AddComponent<KSprite>();
		RecordCrown.transform.parent = transform;
		RecordCrown.Load("Atlases/Result/Result", "FriendCrown");
		RecordCrown.GetComponent<Renderer>().enabled = false;
		RecordCrown.RunAction(
			new ActionSequence(
				new ActionDelay(1),
				new ActionCallFunc(fu =>
				{
					RecordCrown.GetComponent<Renderer>().enabled = true;
					RecordCrown.transform.position = (onMe ? _statusIcon.transform.position + new Vector3(0, 15, 0) : _friend.GetCrownPosition()) + new Vector3(0, 0, 0.1f);
				}),
				new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(0, 70, 0), 0.3f)),
				new ActionCallFunc(fu => RecordCrown.transform.Translate(0, 0, -5)),
				new ActionEaseBounceOut(new ActionPositionBy(new Vector3(0, -25, 0), 0.3f))
			));
	}

	public void AnimateIn(float timeStep)
	{
		// The screen widths cancel, leaving (145 - Size.x) / 2; a Size.x of 445 gives -150. Y
		// lowers the panel by half of the title height plus 20.
		_panel.transform.localPosition = new Vector3((Help.TargetScreenSize.x + STATUS_ICON_SIZE - Help.TargetScreenSize.x - Size.x) * 0.5f,
													 (_status.Size.y + PANEL_INNER_OFFSET) * -0.5f, 0);

		// The title flips at once, the portrait after two steps, turns after three and money after
		// four.
		Animations.HorizontalFlipIn(_status);
		Animations.VerticalFlipIn(new ActionMeshRendererTarget(_statusIcon.GetComponent<Renderer>() as MeshRenderer), timeStep * 2);
		Animations.HorizontalFlipIn(_totalTurns, timeStep * 3);
		Animations.HorizontalFlipIn(_totalMoney, timeStep * 4);
	}
}
