/*
 * Audience screen: a header, one FactionButton per session faction in rows of three, and a
 * reputation hint that reveals reputations while held. Load builds and animates everything, makes
 * itself the gameplay root and sets the session state; tapping a faction records the audience,
 * flips the other buttons away and card-flips the chosen one into the faction splash. Close flips
 * everything out without a choice. Touch is re-enabled only when the first button's flip-in
 * finishes.
 */
using UnityEngine;
using System;
using Alpha;
using Action = System.Action;

public class AudienceFactions : KGUI, IGameState
{
	public const int MARGIN = 2;

	const int IN_ROW = 3;

	ConsulHeader _header;
	FactionButton[] _items;
	KSprite _repHint;

	public Action OnPreviewClose;

	public override void Load()
	{
		_header = new GameObject("Header").AddComponent<ConsulHeader>();
		_header.transform.parent = transform;
		_header.transform.localPosition = new Vector3(0, 340, -2);
		_header.Text = LangLibrary.GetText("Game.Audience");
		_header.Load();

		// create content

		_items = new FactionButton[GameSession.Current.Factions.Length];

		// With more than three factions the first row sits at y=+102 and later rows at -102;
		// otherwise the single row is at y=0.
		float btnOff = GameSession.Current.Factions.Length > IN_ROW ? 102 : 0;
		float xOff = 0;
		for(int i = 0, j = 0; i < GameSession.Current.Factions.Length; i++, j++)
		{
			if(j == 0)
			{
				//2 или 4 кнопки - специфическое отображение 
				if((GameSession.Current.Factions.Length <= IN_ROW && GameSession.Current.Factions.Length % 2 == 0) || (GameSession.Current.Factions.Length > IN_ROW && i == 0))
				{
					xOff = (GameSession.Current.Factions.Length - IN_ROW) % 2 == 0 ? -102 : 0;
				}
			}
			else if(j == IN_ROW)
			{
				j = 0;
				if((GameSession.Current.Factions.Length - IN_ROW) % 2 == 0)
					xOff = -102;
				else
					xOff = 0;
			}
			else
			{
				// Each further button alternates side: a zero or positive x moves one step of 204
				// (200 plus twice MARGIN) left of its negation, a negative x mirrors to the right.
				// Example for 4 factions: top row 0, -204, 204, bottom row 0; for 3 it is 0, -204,
				// 204 at y=0.
				if(xOff < 0)
				{
					xOff = -xOff;
				}
				else
				{
					xOff = -xOff - 200 - MARGIN * 2;
				}
			}

			Faction faction = GameSession.Current.Factions.Ordered(i);

			// A faction under an attempt disorder brings up the security button while security
			// isn't bought; this can run once per such faction.
			if(faction.ActiveDisorder != null && faction.ActiveDisorder.Type == Disorder.Types.Attempt && !GameSession.Current.SecurityBought)
			{
				//отображаем кнопку поддержки
				Gameplay.Instance.ShowSecurityButton();
			}
			
			_items[i] = new GameObject(faction.Name).AddComponent<FactionButton>();
			_items[i].transform.parent = transform;
			_items[i].transform.localPosition = new Vector3(xOff, i >= IN_ROW ? -btnOff : btnOff);
			_items[i].Load(faction, GameSession.Current.LastAudienceFaction == faction);
			// Touch goes off and the button is disabled first so no second tap lands, then the
			// preview closes, progress and both audience counters rise, and the screen is torn
			// down with the splash shown once the chosen card finishes.
			_items[i].OnPressed += delegate(System.Object sender, EventArgs e)
			{
				SceneController.Instance.TouchEnabled = false;

				FactionButton btn = sender as FactionButton;
				btn.State = KButton.States.Disabled;

				if(OnPreviewClose != null)
					OnPreviewClose();

				//получение результата...
				AchievementProgress.IncreaseBy("Thinker", 1);

				Player.RealPlayer.SetAudienceCount(btn.Faction, Player.RealPlayer.GetAudienceCount(btn.Faction) + 1);
				Player.RealPlayer.SetTotalAudienceCount(btn.Faction, Player.RealPlayer.GetTotalAudienceCount(btn.Faction) + 1);

				Destroy(btn, delegate
				{
					Gameplay.Instance.ShowSplash(btn.Faction, btn.Icon);
				});
			};
		}

		_repHint = new GameObject("RepHint").AddComponent<KSprite>();
		_repHint.transform.parent = transform;
		// Placed at 82% of the target screen width from its left edge, less 12, at the GUI bottom;
		// it starts fully transparent and fades in during AnimateIn.
		_repHint.transform.position = new Vector3(Help.TargetScreenSize.x * .82f + Help.TargetScreenZero.x - 12.0f, GameConst.GUI_BOTTOM, -0.1f);
		Color c = Palette.SoftGray;
		c.a = 0.0f;
		_repHint.Color = c;
		_repHint.Load("Atlases/Gameplay/Gameplay", "RepHint");

		// add touch
		BoxCollider2D col = _repHint.gameObject.AddComponent<BoxCollider2D>();
		// The collider is sized to the minimum touch area so the sprite is easy to press.
		col.size = Help.TouchAreaMinSize;
		// Pressing shows every button's reputation; the release gesture below hides them again.
		_repHint.gameObject.AddComponent<TouchScript.Gestures.PressGesture>().StateChanged += delegate(System.Object sender, TouchScript.Gestures.GestureStateChangeEventArgs e)
		{
			if(e.State != TouchScript.Gestures.Gesture.GestureState.Ended)
				return;
			
			for(int i = 0; i < _items.Length; i++)
			{
				_items[i].ShowReputation();
			}

		};
		_repHint.gameObject.AddComponent<TouchScript.Gestures.ReleaseGesture>().StateChanged += delegate(System.Object sender, TouchScript.Gestures.GestureStateChangeEventArgs e)
		{
			if(e.State != TouchScript.Gestures.Gesture.GestureState.Ended)
				return;
			
			for(int i = 0; i < _items.Length; i++)
			{
				_items[i].HideReputation();
			}
		};

		base.Load();

		// post action
		Gameplay.Instance.CentralButton.SetType(CentralButton.Types.BrokersBoard);
		Gameplay.Instance.RootControl = this;
		GameSession.Current.State = GameSession.States.Audience;
		AnimateIn();

		// A staged interstitial, shown after a one-second delay when its count runs out.
		AdHelper.ShowStagedInterstitial(1.0f);
	}

	void AnimateIn()
	{
		_repHint.RunAction(new ActionOpacityTo(1.0f, 0.4f));
		for(int i = 0; i < _items.Length; i++)
		{
			if(i == 0)
			{
				Action onComplete = delegate{
					SceneController.Instance.TouchEnabled = true;
				};

				Animations.VerticalFlipIn(_items[i], null, onComplete, 1);
			}
			else
				Animations.VerticalFlipIn(_items[i], null, null, 1);
		}
	}

	public void DisableAllButtons()
	{
		for(int i = 0; i < _items.Length; i++)
		{
			// The last faction given an audience is left untouched by both methods;
			// EnableAllButtons also skips jailed factions.
			if(_items[i].Faction != GameSession.Current.LastAudienceFaction)
				_items[i].State = KButton.States.Disabled;
		}
	}

	public void EnableAllButtons()
	{
		for(int i = 0; i < _items.Length; i++)
		{
			if(_items[i].Faction != GameSession.Current.LastAudienceFaction && _items[i].Faction.Jailed <= 0)
				_items[i].State = KButton.States.Normal;
		}
	}

	public void FixHintPosition()
	{
		// Only y is reset to the GUI bottom; x and z stay.
		_repHint.transform.position = new Vector3(_repHint.transform.position.x, GameConst.GUI_BOTTOM, _repHint.transform.position.z);
	}

	void Destroy(FactionButton target, Action callBack = null)
	{
		Gameplay.Instance.DestroyAdditionalButton(false);

		target.StopAllActions();

		_header.AnimateOut();

		foreach(FactionButton fb in _items)
		{
			if(fb != target)
			{
				Animations.VerticalFlipOut(fb, delay:null, sound:SoundManager.Instance.GetClip(Audio.FlipSfx), callBack:null);
			}
		}

		// The chosen card flips while the others flip away; on completion the callback runs and
		// then this screen is destroyed. The second delegate hides the card's status and plays the
		// fold sound.
		Animations.CardFlip(target, 0.5f, delegate{
			if(callBack != null)
				callBack();

			Destroy(gameObject);
		}, delegate{
			if(target.Status != null)
				target.Status.gameObject.SetActive(false);
			SoundManager.Instance.PlaySfx("Audio/SFX/ui_icon_big_fold", false);
		});

		_repHint.RunAction(new ActionOpacityTo(0, 0.4f));
	}

	public override void Close(Action callBack)
	{
		Gameplay.Instance.DestroyAdditionalButton(false);
		_header.AnimateOut();

		// One random button flips out after 0.5 s and drives completion; the rest flip at once.
		int randomIndex = Help.Random.Next(0, _items.Length);
		FactionButton exceptButton = _items[randomIndex];

		AudioClip flipSound = SoundManager.Instance.GetClip(Audio.FlipSfx);
		for(int i = 0; i < _items.Length; i++)
		{
			if(i != randomIndex)
				Animations.VerticalFlipOut(_items[i], null, flipSound);
		}

		Animations.VerticalFlipOut(exceptButton, 0.5f, flipSound, delegate{
			if(callBack != null)
				callBack();

			// Clears RootControl only if no other screen has replaced it.
			if(Gameplay.Instance.RootControl == this)
				Gameplay.Instance.RootControl = null;

			Destroy(gameObject);
		});

		_repHint.RunAction(new ActionOpacityTo(0, 0.4f));
	}

	#region IGameState

	public void SaveState(GameSession session)
	{
		//Nothing to save here
	}

	/// <summary>
	/// Nothing is saved, so restoring rebuilds the screen from the session via Load.
	/// </summary>
	public void LoadState(GameSession session)
	{
		Load();
	}

	#endregion
}
