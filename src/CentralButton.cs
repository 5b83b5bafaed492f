/*
 * A round button that switches between three roles (audience, consul and brokers board), with a
 * second statue button placed beside it. SetType flips the button out, swaps the sprite, consul
 * badge, banknotes, stroke and position in the flip-out callback, then flips it back in;
 * _isFlipping blocks presses until that flip-in finishes. Update keeps the brokers-board visuals
 * in step with BrokersBoard.IsFull: falling banknotes while it is not full, and a pulsing stroke
 * once it is. Show and Hide set _isHidden, which SetType checks before flipping back in. Load must
 * run first, because it creates the child objects and StatueButton that every other member uses.
 */
using Alpha;
using UnityEngine;
using System;
using Action = System.Action;

public class CentralButton : KSpriteButton
{
    public enum Types
    {
        Audience,
        Consul,
        BrokersBoard
    }

    public bool NextTurn;
    public int LastAudienceRegion = -1;

    KSprite _icon;
    KText _counter;

    /// <summary>
    /// -1 is the "no type yet" marker. Show(bool) does nothing while _type is negative unless
    /// forced, and Show(Types) resets _type to it so SetType cannot return early.
    /// </summary>
    Types _type = (Types)(-1);
    /// <summary>
    /// Target type of the flip in progress. SetType compares against it so that repeated requests
    /// for a pending type are ignored. The flip-out callback copies it into _type.
    /// </summary>
    Types _newType = (Types)(-1);

    /// <summary>
    /// Vertical spacing of banknotes: note i starts at y = 20 * (i + 1), so at 20, 40 and 60 for
    /// three notes, and Update wraps a fallen note back to 3 * 20 = 60.
    /// </summary>
    const int MONEY_OFFSET = 20;
    readonly Vector3 MONEY_POINT = new Vector3(-2, 20, -0.1f);
    GameObject _bn;
    KSprite[] _fallingBanknotes;

    KSprite _stroke;
    float _tick;

    public KSpriteButton StatueButton;

    /// <summary>
    /// Setting the state mirrors it to StatueButton except for Pressed, so the statue greys out
    /// with this button but never shows a press. The setter dereferences StatueButton, so it needs
    /// Load to have created it.
    /// </summary>
    public override States State
    {
        get
        {
            return base.State;
        }
        set
        {
            base.State = value;
            if (value != States.Pressed)
            {
                StatueButton.State = value;
            }
        }
    }

    bool _isFlipping;
    bool _isHidden;

    public void SetType(Types value, Action action = null)
    {
        // A request for the current type, or for one already pending, starts no second flip.
        if (_type == value || _newType == value)
        {
            return;
        }

        _newType = value;

        _isFlipping = true;
        StopAllActions();

        // The statue button appears only for the brokers board from turn 5 on. It sits at x = -80
        // while the flip-out callback moves this button to x = 80; in every other case this button
        // returns to x = 0.
        if (value == Types.BrokersBoard && GameSession.Current.Turns >= 5)
        {
            StatueButton.transform.localPosition = new Vector3(-80, StatueButton.transform.localPosition.y, StatueButton.transform.localPosition.z);
            // The statue is not flipped in if it is already showing or if the button has been
            // hidden.
            if (!StatueButton.gameObject.activeInHierarchy && !_isHidden)
            {
                StatueButton.gameObject.SetActive(true);
                StatueButton.StopAllActions();
                Animations.VerticalFlipIn(StatueButton, 0.3f, null, 1);
            }
        }
        else
        {
            if (StatueButton.gameObject.activeInHierarchy)
            {
                StatueButton.StopAllActions();
                Action statueOut = delegate { StatueButton.gameObject.SetActive(false); };
                Animations.VerticalFlipOut(StatueButton, 0, null, statueOut);
            }
        }

        // All visual changes happen in the flip-out completion, while the button is edge-on, so
        // the swap is never seen. The callback tests the argument value, not _newType.
        Animations.VerticalFlipOut(this, 0, null, delegate
        {
            _type = _newType;
            SetSprite();

            _sprite.SetSprite(_data, State == States.Disabled ? DisabledSpritePath : NormalSpritePath);

            _icon.gameObject.SetActive(value == Types.Consul);

            var isFull = BrokersBoard.IsFull;

            // Banknotes show for the brokers board only while it is not full, and the stroke only
            // while it is full. They restart from their top positions each time.
            if (value == Types.BrokersBoard && !isFull)
            {
                ResetBanknotesPosition();
                _bn.SetActive(true);
            }
            else
            {
                _bn.SetActive(false);
            }

            _stroke.gameObject.SetActive(value == Types.BrokersBoard && isFull);

            if (value == Types.BrokersBoard && GameSession.Current.Turns >= 5)
            {
                transform.localPosition = new Vector3(80, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
            }

            State = States.Normal;

            if (action != null)
            {
                action();
            }

            // If Hide ran meanwhile, the button stays flipped out and _isFlipping stays true, so
            // presses remain blocked until a Show call.
            if (!_isHidden)
            {
                Animations.VerticalFlipIn(this, 0, delegate { _isFlipping = false; }, 1);
            }
        });
    }

    public override void Load()
    {
        NormalColor = Color.white;
        CollectionPath = "Atlases/Gameplay/Gameplay";
        NormalSpritePath = "BrokerButton";

        // Consul badge with the counter label. It is visible in the Consul role, or through
        // ShowNotification.
        _icon = new GameObject("StatusBack").AddComponent<KSprite>();
        _icon.transform.parent = gameObject.transform;
        _icon.Color = Palette.Gold;
        _icon.transform.localPosition = new Vector3(28, -41, -0.1f);
        _icon.Load("Atlases/Gameplay/Gameplay", "ConsulCounter");

        _counter = new GameObject("StatusText").AddComponent<KText>();
        _counter.transform.parent = _icon.gameObject.transform;
        _counter.FontPath = "Fonts/Rodchenko";
        _counter.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        _counter.VerticalAlignment = TextLabel.VerticalAlignment.Center;
        _counter.FontSize = 36;
        _counter.Color = Color.black;
        _counter.transform.localPosition = new Vector3(0, -3, -4);
        _counter.Text = Alpha.Player.RealPlayer.Consul.ToString();
        _counter.Load();
        // ConsulUpdater is attached to this button and given the counter label.
        gameObject.AddComponent<ConsulUpdater>().Load(_counter);

        _bn = new GameObject("BankNotes");
        _bn.transform.parent = transform;
        _bn.transform.localPosition = MONEY_POINT;
        // Three banknotes, cycled by Update.
        _fallingBanknotes = new KSprite[3];

        for (int i = 0; i < _fallingBanknotes.Length; i++)
        {
            var sprite = new GameObject("bn" + i).AddComponent<KSprite>();
            sprite.transform.parent = _bn.transform;
            sprite.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            sprite.Load("Atlases/Gameplay/Gameplay", "BrokerMoney");
            _fallingBanknotes[i] = sprite;
        }
        ResetBanknotesPosition();

        _stroke = new GameObject("Stroke").AddComponent<KSprite>();
        _stroke.transform.parent = transform;
        _stroke.transform.localPosition = new Vector3(0, 0, 0.01f);
        _stroke.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        _stroke.Load("Atlases/Gameplay/Gameplay", "Round");
        _stroke.Color = Palette.FreeYellow;

        // Presses during a flip are ignored. The brokers board and audience roles hand over to
        // each other after a press; the Consul role keeps its type.
        OnPressed += delegate
        {
            if (_isFlipping)
            {
                return;
            }

            switch (_type)
            {
                case Types.BrokersBoard:
                    {
                        // The button and touch input are disabled before RootControl closes, so no
                        // second tap lands during the close. The board is built only in the close
                        // callback.
                        State = States.Disabled;
                        SceneController.Instance.TouchEnabled = false;
                        Gameplay.Instance.RootControl.Close(() =>
                        {
                            var brokersBoard = new GameObject("BrokersBoard").AddComponent<BrokersBoard>();
                            brokersBoard.transform.parent = Gameplay.Instance.transform;
                            brokersBoard.Load();
                        });

                        SetType(Types.Audience);
                        break;
                    }
                case Types.Audience:
                    {
                        State = States.Disabled;
                        SceneController.Instance.TouchEnabled = false;
                        // With no RootControl open, the statue is hidden and the audience starts
                        // at once with the session's NeedToCheckEvents flag; after a close it
                        // starts with false.
                        if (Gameplay.Instance.RootControl != null)
                        {
                            Gameplay.Instance.RootControl.Close(() =>
                            {
                                Gameplay.Instance.StartAudience(null, false);
                            });
                        }
                        else
                        {
                            Gameplay.Instance.HideStatue();
                            Gameplay.Instance.StartAudience(null, GameSession.Current.NeedToCheckEvents);
                        }
                        SetType(Types.BrokersBoard);
                        break;
                    }
                case Types.Consul:
                    {
                        // With at least one consul, a confirm dialog spends one and counts it as
                        // used. With none, a buy dialog adds 10 and then calls InvokePress.
                        if (Alpha.Player.RealPlayer.Consul > 0)
                        {
                            SceneController.Instance.DialogsPool.ShowDialog(UseConsulDialog.Show(res =>
                            {
                                if (res != DialogResult.Positive)
                                {
                                    return;
                                }

                                SceneController.Instance.TouchEnabled = false;
                                State = States.Disabled;
                                Alpha.Player.RealPlayer.Consul--;
                                Alpha.Player.RealPlayer.ConsulUsed++;
                                AchievementProgress.IncreaseBy("Brain", 1);

                                // Tutorial steps are queued only during the consul tutorial and
                                // outside the question tutorial. The first step clears the consul
                                // flag; the second shows the quest button.
                                if (Alpha.Player.RealPlayer.IsConsulTutorial && !Alpha.Player.RealPlayer.IsQuestionTutorial)
                                {
                                    TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.ConsulYay"), LangLibrary.GetTutorial("dictator_tutorial_11"), delegate { Alpha.Player.RealPlayer.IsConsulTutorial = false; });
                                    TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.ThatIsAll"), LangLibrary.GetTutorial("dictator_tutorial_15"), delegate { QuestControl.Instance.ShowButton(true); });
                                }
                            }, null));
                        }
                        else
                        {
                            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.BuyConsulDialog(res =>
                                {
                                    if (res != DialogResult.Positive)
                                    {
                                        return;
                                    }
                                    Alpha.Player.RealPlayer.Consul += 10;
                                    InvokePress();
                                }));
                        }
                    }
                    break;
            }
        };

        base.Load();

        // StatueButton is created after base.Load and placed as a sibling at this button's
        // position. Its x scale is 0 and it starts inactive, so it stays collapsed until
        // VerticalFlipIn.
        StatueButton = new GameObject("StatueButton").AddComponent<KSpriteButton>();
        StatueButton.transform.parent = transform.parent;
        StatueButton.transform.localPosition = transform.localPosition;
        StatueButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        StatueButton.NormalSpritePath = "StatueButton";
        StatueButton.Load();
        StatueButton.NormalColor = StatueButton.DisabledColor = Color.white;
        StatueButton.transform.localScale = new Vector3(0, 1, 1);
        StatueButton.gameObject.SetActive(false);

        // The statue press disables this button (and, through the State setter, the statue). It
        // then shows the statue, closing RootControl first if one is open.
        StatueButton.OnPressed += delegate
        {
            State = States.Disabled;
            if (Gameplay.Instance.RootControl != null)
            {
                Gameplay.Instance.RootControl.Close(() =>
                {
                    Gameplay.Instance.ShowStatue(false, false);
                });
            }
            else
            {
                Gameplay.Instance.ShowStatue(false, false);
            }
        };
    }

    /// <summary>
    /// Puts note i at y = 20 * (i + 1) and z = -0.1 * i: (0,20,0), (0,40,-0.1), (0,60,-0.2).
    /// </summary>
    void ResetBanknotesPosition()
    {
        for (int i = 0; i < _fallingBanknotes.Length; i++)
        {
            var pos = Vector3.zero;

            pos.y += MONEY_OFFSET * (i + 1);
            pos.z = -0.1f * i;

            _fallingBanknotes[i].transform.localPosition = pos;
        }
    }

    protected virtual void Update()
    {
        if (_type == Types.BrokersBoard)
        {
            if (BrokersBoard.IsFull)
            {
                _bn.SetActive(false);
                _stroke.gameObject.SetActive(true);
            }
            else
            {
                _bn.SetActive(true);
                _stroke.gameObject.SetActive(false);
            }
        }

        if (_stroke.gameObject.activeInHierarchy)
        {
            // _tick drives a 1-second stroke pulse. Alpha rises over 0.8 s and falls over 0.2 s:
            // tick 0.4 gives 0.5, tick 0.9 gives 1 - 0.1 / 0.2 = 0.5. Above 1, alpha is 0 for that
            // frame and the loop wraps the tick back into range.
            _tick += Time.deltaTime;
            var color = _stroke.Color;
            color.a = _tick > 1 ? 0 : _tick <= 0.8f ? _tick / 0.8f : 1 - (_tick - 0.8f) / 0.2f;
            _stroke.Color = color;

            while (_tick > 1)
            {
                _tick--;
            }
        }

        // Banknotes are moved only while their group is active.
        if (!_bn.activeInHierarchy)
        {
            return;
        }

        for (int i = 0; i < _fallingBanknotes.Length; i++)
        {
            // Each note falls 20 * 1.5 = 30 units per second while its z grows by 0.1 per second.
            // Below y = 3 it jumps back to y = 60 at z = -0.5.
            _fallingBanknotes[i].transform.localPosition += new Vector3(0, -20 * Time.deltaTime * 1.5f, Time.deltaTime * 0.1f);

            if (_fallingBanknotes[i].transform.localPosition.y < 3)
            {
                _fallingBanknotes[i].transform.localPosition = new Vector3(0, _fallingBanknotes.Length * MONEY_OFFSET, -0.5f);
            }

            var y = _fallingBanknotes[i].transform.localPosition.y;
            // Alpha is 1 at y ≤ 40, 0 at y ≥ 65, and linear in between. A note wrapped to y = 60
            // shows at 1 - 20 / 25 = 0.2, and at y = 52.5 it reaches 0.5.
            var a = y >= 65 ? 0 : y <= 40 ? 1 : 1 - (y - 40) / 25;
            _fallingBanknotes[i].Color = new Color(1, 1, 1, a);
        }
    }

    /// <summary>
    /// Maps _type to its sprite name. A negative type leaves NormalSpritePath unchanged.
    /// </summary>
    void SetSprite()
    {
        switch (_type)
        {
            case Types.Audience:
                NormalSpritePath = "AudienceButton";
                break;

            case Types.Consul:
                NormalSpritePath = "ConsulButton";
                break;

            case Types.BrokersBoard:
                NormalSpritePath = "BrokerButton";
                break;
        }
    }

    /// <summary>
    /// Shows the consul badge with a flip-in, whatever the current role.
    /// </summary>
    public void ShowNotification()
    {
        _icon.gameObject.SetActive(true);
        Animations.VerticalFlipIn(_icon, 0, null, 1);
    }

    public void HideNotification()
    {
        Animations.VerticalFlipOut(_icon, 0, null, delegate { _icon.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Reveals the button in its current role, and the statue too for the brokers board from turn
    /// 5. Presses stay blocked until the flip-in ends.
    /// </summary>
    public void Show(bool force = false)
    {
        if ((int)_type < 0 && !force)
        {
            return;
        }

        _isHidden = false;
        _isFlipping = true;
        gameObject.SetActive(true);
        StopAllActions();
        State = States.Normal;

        if (!StatueButton.gameObject.activeInHierarchy && _type == Types.BrokersBoard && GameSession.Current.Turns >= 5)
        {
            StatueButton.StopAllActions();
            StatueButton.gameObject.SetActive(true);
            Animations.VerticalFlipIn(StatueButton, 0, null, 1);
        }

        Animations.VerticalFlipIn(this, 0, delegate { _isFlipping = false; }, 1);
    }

    /// <summary>
    /// Resetting _type to -1 makes SetType apply value even when it equals the old type.
    /// </summary>
    public void Show(Types value, Action action = null)
    {
        _isHidden = false;
        gameObject.SetActive(true);
        StopAllActions();
        _type = (Types)(-1);
        SetType(value, action);
    }

    /// <summary>
    /// Marks the button hidden and disabled at once, then flips it and the statue out. The callback
    /// runs after this object is deactivated.
    /// </summary>
    public void Hide(Action callBack = null)
    {
        _isHidden = true;
        _isFlipping = true;

        StopAllActions();
        State = States.Disabled;

        if (StatueButton.gameObject.activeInHierarchy)
        {
            StatueButton.StopAllActions();
            Action statueOut = delegate { StatueButton.gameObject.SetActive(false); };
            Animations.VerticalFlipOut(StatueButton, 0, null, statueOut);
        }

        Animations.VerticalFlipOut(this, 0, null, delegate
        {
            gameObject.SetActive(false);
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// Only the alpha of value reaches the badge and the counter label; each keeps its own RGB, so
    /// fades move all three together.
    /// </summary>
    public override Color Color
    {
        get { return base.Color; }
        set 
        { 
            base.Color = value; 
            _icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
            _counter.Color = new Color(_counter.Color.r, _counter.Color.g, _counter.Color.b, value.a);
        }
    }
}
