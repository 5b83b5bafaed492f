/*
 * Builds one report row for a faction. The row holds an icon, a panel of X crosses counting its
 * reputation, a signed counter of changes, and optional jail, attempt and heart markers. Load
 * creates every child and then calls UpdateValue, which animates crosses from the previous
 * reputation to the current one. Each cross that drops or fades calls IncreseCounter or
 * DecreseCounter, so the counter follows the animation. Pressing the row flips it to show the
 * faction name, and releasing flips it back. UpdateValue reads _faction, _xPanel and Items, so
 * Load must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Alpha;
using TouchScript.Gestures;

public class FactionReport : KSlicedSprite {

	private const int MARGIN = 80;

	public KSprite Icon;

	protected int _offset = 6;
	protected Vector2 xSize = Vector2.zero;

	public List<KGUI> Items = new List<KGUI>();

	protected Faction _faction;
	
	private KCounterText _changes;

	private KText _name;

	private BoxCollider2D _collider;

	protected KGUI _xPanel;

	public int Changes;
	
	private int _oldRep;

	public static int Height;

	protected virtual Color flipColor {
		get { return Palette.Teal; }
	}

	protected virtual Color positiveColor {
		get { return Palette.Teal; }
	}

	protected virtual Color normalColor {
		get { return Palette.Gray; }
	}

	public override void Load()	{
		throw new System.NotSupportedException("Faction Report: Loading without parameters not supported!");
	}

	/// <summary>
	/// Live mode draws every current cross and lets the reputation change since load drive the
	/// animation. Otherwise it draws Reputation - changes crosses and animates the rest. Example:
	/// reputation 7, changes 3, not live: four crosses are drawn here, then UpdateValue drops three
	/// teal crosses at delays 0, 0.2 and 0.4, and the counter reaches +3.
	/// </summary>
	public virtual void Load(Faction faction, Color color, int changes = 0, bool live = true, bool isPassion = false) {
		_faction = faction;
		Changes = changes;
		_oldRep = faction.Reputation;
		if (live) {
			changes = 0;
		}
		Icon = new GameObject("Icon").AddComponent<KSprite>();
		Icon.transform.parent = transform;
		Icon.Load("Atlases/Gameplay/Gameplay", faction.KeyName);
		Icon.SetInnerScale(0.5f, 0.5f);

		_xPanel = new GameObject("XPanel").AddComponent<KGUI>();
		_xPanel.transform.parent = transform;
		// Above ten, the first ten crosses form a black top row and the extras form a second row,
		// so the panel is raised half a cross to center both rows.
		if (faction.Reputation - changes > 10) {
			for (int i = 0; i < 10; i++) {
				CreateCross(i, Color.black);
			}

			for (int i = 10; i < faction.Reputation - changes; i++) {
				CreateCross(i - 10, i == GameConst.OVERFLOW_WARNING_ZONE ? Palette.Orange : (i > GameConst.OVERFLOW_WARNING_ZONE ? Palette.Red : Palette.Gold), true);
			}
			// Crosses sit at index times (width + offset), so shifting by 4.5 pitches centers a
			// ten-cross row.
			_xPanel.transform.localPosition = new Vector3(-4.5f * (xSize.x + _offset), xSize.y * 0.5f, -0.1f);
		} else {
			for (int i = 0; i < faction.Reputation - changes; i++) {
				CreateCross(i, faction.Reputation - changes <= GameConst.REPUTATION_WARNING_LEVEL ? Palette.Red : faction.Jailed > 0 ? Palette.MiddleGray : Color.black);
			}

			// With no crosses, CreateCross never sets xSize, so it is set here for the layout math
			// below.
			if (faction.Reputation - changes <= 0) {
				xSize = Help.ReportCrossSize;
			}
			_xPanel.transform.localPosition = new Vector3(-4.5f * (xSize.x + _offset), 0, -0.1f);
		}
		Icon.transform.localPosition = new Vector3(_xPanel.transform.localPosition.x - MARGIN, 0, -0.1f);

		if (faction.ActiveDisorder != null && faction.ActiveDisorder.Type == Disorder.Types.Attempt) {
			// The attempt icon animates only for factions that are not jailed.
			CreateStatusIcon("AttemptIcon", faction.Jailed == 0);
		}

		if (_faction.Jailed > 0) {
			var sprite = new GameObject("Icon").AddComponent<KSprite>();
			sprite.transform.parent = Icon.transform;
			sprite.transform.localPosition = new Vector3(0, 0, -0.1f);
			sprite.Load("Atlases/Gameplay/Gameplay", "ReportJail");
			if (_faction.Jailed == 4) {
				Animations.DropDown(sprite, 1, () => SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_in_jail"));
			}
		}

		if (isPassion) {
			var heart = Instantiate(Resources.Load<GameObject>("Particles/ReportHeart"));
			heart.transform.parent = Icon.transform;
			heart.transform.localPosition = new Vector3(0, 0, -0.1f);
		}
		
		_changes = new GameObject("Changes").AddComponent<KCounterText>();
		_changes.transform.parent = transform;
		// The counter sits right of the panel's center, five pitches plus MARGIN plus 20.
		_changes.transform.localPosition = new Vector3(((xSize.x + _offset) * 5.0f) + MARGIN + 20, 0, -4);
		_changes.FontPath = "Fonts/Rodchenko";
		_changes.FontSize = 40;
		_changes.Color = normalColor;
		_changes.Value = 0;
		_changes.Formatter = RepFormatter;
		
		Load("Atlases/Gameplay/Gameplay", "Rect");

		Color = color;
		Size = new Vector3(Help.TargetScreenSize.x, Height);
		// Both gesture closures share this variable. The press stores the counter color and the
		// release restores it.
		Color changesColor = Color.black;

		_collider = gameObject.AddComponent<BoxCollider2D>();
		// ReSharper disable ImplicitlyCapturedClosure
		gameObject.AddComponent<PressGesture>().StateChanged += (sender, e) => {
			if (e.State != Gesture.GestureState.Ended) {
				return;
			}
			// Cancels a flip still running, so a quick press and release do not stack.
			StopAllActions();

			// The name label is created lazily on the first press and stays hidden until the flip
			// callback shows it.
			if (_name == null) {
				_name = new GameObject("Name").AddComponent<KText>();
				_name.transform.parent = transform;
				_name.transform.localPosition = new Vector3(_xPanel.transform.localPosition.x - (xSize.x * 0.5f), 0, -0.1f);
				_name.transform.localScale = new Vector3(1, 1, 1);
				_name.FontPath = "Fonts/Rodchenko";
				_name.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
				_name.VerticalAlignment = TextLabel.VerticalAlignment.Center;
				_name.FontSize = 40;
				_name.Color = Color.black;
				_name.Text = _faction.Name;
				_name.Load();
				_name.gameObject.SetActive(false);
			}

			// The color is captured only while the panel is visible, so a repeated press during
			// the name view cannot store the black name-view color.
			if (_xPanel.gameObject.activeSelf) {
				changesColor = _changes.Color;
			}
			
			
			Animations.HorizontalFlip(this, () => {
				_name.gameObject.SetActive(true);
				_changes.Color = Color.black;
				this.Color = flipColor;
						_xPanel.gameObject.SetActive(false);
			});
		};

		/// Back from Name to Panel
		gameObject.AddComponent<ReleaseGesture>().StateChanged += (sender, e) => {
			if (e.State != Gesture.GestureState.Ended) {
				return;
			}
			
			StopAllActions();
			Animations.HorizontalFlip(this, () => {
					_changes.Color = changesColor;
					this.Color = color;
					_xPanel.gameObject.SetActive(true);
					_name.gameObject.SetActive(false);
			});
		};
		UpdateValue(Changes, live);
	}

	/// <summary>
	/// Returns the displayed reputation, clamped to 0..REPUTATION_MAX_TWICE. Jailed factions return
	/// the raw reputation with no animation.
	/// </summary>
	public virtual int UpdateValue(int changes = 0, bool live = true) {
		if (_faction.Jailed > 0) {
			return _faction.Reputation;
		}
		
		// _oldRep is the reputation at Load, so diff is the change since the row was built.
		int diff = _faction.Reputation - _oldRep;

		int oldValue = _faction.Reputation;
		int newValue = _faction.Reputation;
		if (live) {
			oldValue -= diff;
		} else {
			oldValue -= changes;
		}
		
		if (newValue < 0) {
			newValue = 0;
		}
		if (newValue > GameConst.REPUTATION_MAX_TWICE) {
			newValue = GameConst.REPUTATION_MAX_TWICE;
		}

		// Adding the explicit changes gives the direction that picks the grow or shrink branch.
		diff += changes;

		if (diff > 0) {
			// Rising past the warning level turns the existing red crosses black.
			if (oldValue <= GameConst.REPUTATION_WARNING_LEVEL && newValue > GameConst.REPUTATION_WARNING_LEVEL) {
				for (int i = 0; i < oldValue; i++) {
					Animations.ApplyColor(Items[i], Color.black, 0);
				}
				SoundManager.Instance.PlaySfx("Audio/SFX/reputation_grow");
			}

			// When the second row first appears, the panel slides up half a cross to stay
			// centered.
			if (newValue > 10 && Items.Count <= 10) {
				_xPanel.RunAction(new ActionEaseExponentialIn(new ActionPositionBy(0, xSize.y * 0.5f, 0, 0.2f)));

				SoundManager.Instance.PlaySfx("Audio/SFX/reputation_grow_gold");
			}

			// Above REPUTATION_MAX_TWICE, gold crosses are squeezed so the second row spans nine
			// pitches. The gap is maxw divided by (count - 1), minus the cross width, computed for
			// the old count and for the new count.
			var maxw = (xSize.x + _offset) * 9.0f;
			var deltaSpace = newValue < 10 ? _offset : (maxw / (oldValue - 10 - 1) - xSize.x);
			var newSpace = newValue < 10 ? _offset : (maxw / (newValue - 10 - 1) - xSize.x);
			
			for (var i = oldValue; i < newValue; i++) {
				if (i >= 10) {
					var tempCol = Palette.Gold;
					if (i == GameConst.OVERFLOW_WARNING_ZONE) {
						tempCol = Palette.Orange;
					} else if (i > GameConst.OVERFLOW_WARNING_ZONE) {
						tempCol = Palette.Red;
					}
					var item = CreateCross(i - 10, tempCol, true, true);
					if (item == null) {
						continue;
					}
					
					// Drops are staggered 0.2 s apart, and each one adds one to the counter when
					// it lands.
					Animations.DropDown(item, 0.2f * (i - oldValue), IncreseCounter);

					if (newValue > GameConst.REPUTATION_MAX_TWICE && i < newValue - 1) {
						// In live mode CreateCross puts a new gold cross in the last slot, so it
						// slides left to its squeezed place.
						item.RunAction(new ActionPositionBy(new Vector3(-((xSize.x + newSpace) * (newValue - i - 1)), 0f, 0f), 0.3f));
					}
				} else {
					Animations.DropDown(CreateCross(i, Palette.Teal), 0.2f * (i - oldValue), IncreseCounter);
				}
			}
			
			if (newValue > GameConst.REPUTATION_MAX_TWICE) {
				// Existing gold crosses shift left, each in proportion to its index past ten, to
				// make room in the squeezed row.
				for (var i = 10; i < oldValue; i++) {
					Items[i].RunAction(new ActionEaseExponentialOut(new ActionPositionBy(
						-(((deltaSpace + xSize.x) *
						   (newValue - (oldValue < GameConst.REPUTATION_MAX_TWICE ? GameConst.REPUTATION_MAX_TWICE : oldValue))
						   - newSpace + (oldValue >= GameConst.REPUTATION_MAX_TWICE ? deltaSpace : 0))
						  / (newValue - 10)) * (i - 10), 0f, 0f, 0.3f)));
				}
			}
			
		} else if (diff < 0) {
			// Crosses fade from the end backwards, the last one first, and each fade takes one off
			// the counter.
			for (int i = Items.Count - 1; i >= newValue; i--) {
				Animations.ShadeVoid(Items[i], 0.05f * (Items.Count - i), DecreseCounter);
			}

			// Falling to the warning level turns the remaining crosses red and bubbles the icon.
			if (oldValue > GameConst.REPUTATION_WARNING_LEVEL && newValue <= GameConst.REPUTATION_WARNING_LEVEL) {
				for (var i = newValue - 1; i >= 0; i--) {
					Animations.ApplyColor(Items[i], Palette.Red, 0.05f * (newValue - i));
				}
				Animations.Bubble(Icon);

				SoundManager.Instance.PlaySfx("Audio/SFX/reputation_fall");
			}
		}

		if (newValue == 19) {
			AchievementProgress.IncreaseBy("Adored", 1);
		}

		return newValue;
	}

	/// <summary>
	/// From -1 to 0 the color returns to normal, and from 0 or above it turns positive. Below -1
	/// the red color stays, for example going from -3 to -2.
	/// </summary>
	protected void IncreseCounter() {
		if (_changes.Value == -1) {
			_changes.Color = normalColor;
		} else if (_changes.Value > -1) {
			_changes.Color = positiveColor;
		}
		_changes.Value++;
		Changes = _changes.Value;
		
		SoundManager.Instance.PlaySfx("Audio/SFX/ui_x_appear");
	}

	protected void DecreseCounter() {
		// From 1 to 0 the color returns to normal, and from 0 or below it turns red. Above 1 it is
		// unchanged.
		if (_changes.Value <= 1) {
			_changes.Color = _changes.Value == 1 ? normalColor : Palette.Red;
		}
		
		_changes.Value--;
		Changes = _changes.Value;
		
		SoundManager.Instance.PlaySfx("Audio/SFX/ui_gray_x");
	}

	/// <summary>
	/// Formats 3 as "+3", 0 as "0" and -2 as "-2".
	/// </summary>
	string RepFormatter(int value) {
		return value > 0 ? value.ToString("+0") : value.ToString();
	}

	protected void CreateStatusIcon(string name, bool animate = false) {
		KSprite statusIcon = new GameObject("Status").AddComponent<KSprite>();
		statusIcon.transform.parent = transform;
		// Set in world space, MARGIN to the left of the faction icon.
		statusIcon.transform.position = Icon.transform.position + new Vector3(-MARGIN, 0, -0.1f);
		statusIcon.Load("Atlases/Gameplay/Gameplay", name);

		if (animate) {
			if (name == "AttemptIcon") {
				SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_threat", true);
			}
			Animations.DropDown(statusIcon);
		}
	}
	
	/// <summary>
	/// Every cross is appended to Items, whose order UpdateValue relies on. The first top-row cross
	/// sets xSize, and gold crosses sit one row below (height + offset).
	/// </summary>
	protected virtual KGUI CreateCross(int index, Color color, bool isGold = false, bool live = false) {
		KSprite item = new GameObject("X").AddComponent<KSprite>();
		item.transform.parent = _xPanel.transform;
		item.Color = color;
		item.Load("Atlases/Gameplay/Gameplay", "X");
		Items.Add(item);
		if (index == 0 && !isGold) {
			xSize = Help.ReportCrossSize;
		}
		if (isGold) {
			if (_faction.Reputation > GameConst.REPUTATION_MAX_TWICE) {
				// When built at load over the max, gold crosses are placed squeezed directly. Live
				// crosses start in slot nine and UpdateValue slides them into place.
				if (!live) {
					var maxw = (xSize.x + _offset) * 9.0f;
					var newSpace = maxw / (_faction.Reputation - 10 - 1) - xSize.x;
					item.transform.localPosition = new Vector3(index * (xSize.x + newSpace), -xSize.y - _offset, 0);
				} else {
					item.transform.localPosition = new Vector3(9* (xSize.x + _offset), -xSize.y - _offset, 0);
				}
			} else {
				item.transform.localPosition = new Vector3(index * (xSize.x + _offset), -xSize.y - _offset, 0);
			}
		} else {
			item.transform.localPosition = new Vector3(index * (xSize.x + _offset), 0, 0);
		} 
		
		return item;
	}

	/// <summary>
	/// Does nothing until Load has added the collider.
	/// </summary>
	public void SetInput(bool value) {
		if (_collider != null) {
			_collider.enabled = value;
		}
	}

	public void BlowItUp(System.Action callBack) {
		transform.Translate(0, 0, -1);
		
		foreach (var item in Items) {
			Animations.MagneticBlowUp(item, transform.position);
		}
		Animations.MagneticBlowUp(Icon, transform.position);
		Animations.MagneticBlowUp(_changes, transform.position);
		
		// Waits 2 s, plays the explosion sound, tilts by a random whole angle in [-10, 10) over 1
		// s, then calls callBack if it is not null.
		RunAction(new ActionSequence(
			new ActionDelay(2),
			new ActionCallFunc((arg) => SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_explode")),
			new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-10, 10)), 1)),
			new ActionCallFunc((arg) => {if (callBack != null) callBack();})));

		SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_pre_explode", true);
	}
}
