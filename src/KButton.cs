/*
 * Touch button built on TouchScript gestures. Load creates a child KText label only when FontPath
 * is set, then adds press, release and tap gestures and a BoxCollider2D, and finally runs the base
 * Load. A press that ends sets Pressed, or on a disabled button plays the inactive sound. A
 * release returns the button to Normal and plays the click sound, and a completed tap fires
 * OnPressed. The State setter drives the look through alpha, and Text, SortingOrder and Layer are
 * copied to the label whenever it exists.
 */
using TouchScript.Gestures;
using UnityEngine;

public class KButton : KGUI
{
    /// <summary>
    /// States are compared by reference; the protected constructor lets subclasses add more.
    /// </summary>
    public class States
    {
        public static readonly States Normal = new States("Normal");
        public static readonly States Pressed = new States("Pressed");
        public static readonly States Disabled = new States("Disabled");
        
        protected States(string value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }

        public string Value { get; private set; }
    }

    /// <summary>
    /// Shared fallback for every button whose ClickSfx is null; it may itself be null.
    /// </summary>
    public static AudioClip ClickDefaultSfx = null;

    protected States _state = States.Normal;
    protected BoxCollider2D collider;

    [Header("Appearance")]
    public string FontPath = string.Empty;
    public int FontSize = 36;
    public TextLabel.HorizontalAlignment TextHorizontalAnchor;
    public TextLabel.VerticalAlignment TextVerticalAnchor;
    public float TextOffsetX;
    /// <summary>
    /// Keeps text set before Load so it can be copied into the label when the label is created.
    /// </summary>
    private string _text = string.Empty;
    public Color TextColor = new Color(1f, 1f, 1f, 1f);

    [Header("Sounds")]
    public AudioClip ClickSfx;
    public AudioClip InactiveClickSfx;

    [Header("Button style")]
    public float ScaleFactor = 0.92f;
    /// <summary>
    /// Alpha used for the button and its label while Disabled; 0.6 means 60 % opacity.
    /// </summary>
    public float TransparencyFactor = 0.6f;
    /// <summary>
    /// Local Y of the label inside the button; TextOffsetX gives its X.
    /// </summary>
    public float TextOffsetY = 0.08f;

    public event System.EventHandler OnPressed;

    private KText _label;

    private PressGesture _pressGesture;
    private ReleaseGesture _releaseGesture;
    private TapGesture _tapGesture;

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }

        set
        {
            base.SortingOrder = value;
            if (Label != null) Label.SortingOrder = value;
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }

        set
        {
            base.Layer = value;
            if (Label != null) Label.Layer = value;
        }
    }

    public virtual States State
    {
        get
        {
            return _state;
        }

        set
        {
            _state = value;

            // The label keeps its RGB tint and only its alpha changes, while the button itself is
            // set to white with the chosen alpha.
            if (_state == States.Disabled)
            {
                Color = new Color(1f, 1f, 1f, TransparencyFactor);
                if (Label != null) Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, TransparencyFactor);
            }
            else
            {
                Color = new Color(1f, 1f, 1f, 1f);
                if (Label != null) Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, 1f);
            }
        }
    }

    public virtual string Text
    {
        get
        {
            // With no label, either before Load or when FontPath is empty, the cached string is
            // returned.
            if (Label == null)
            {
                return _text;
            }

            return Label.Text;
        }

        set
        {
            _text = value;
            if (Label != null) Label.Text = value;
        }
    }

    public KText Label
    {
        get
        {
            return _label;
        }
        protected set
        {
            _label = value;
        }
    }

    protected virtual void Awake()
    {
        // Set in Awake, before Load, so the fallback clip is in place before the gestures are
        // wired.
        if (InactiveClickSfx == null)
            InactiveClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_can_not_select");
    }

    public override void Load()
    {
        // With no font path no label is made, and Text lives only in _text.
        if (FontPath != string.Empty)
        {
            _label = new GameObject("Label").AddComponent<KText>();
            _label.Layer = Layer;
            _label.transform.parent = gameObject.transform;
            _label.SortingOrder = SortingOrder;
            // The label is offset by -2 on z relative to the button.
            _label.transform.localPosition = new Vector3(TextOffsetX, TextOffsetY, -2);
            _label.FontPath = FontPath;
            _label.FontSize = FontSize;
            _label.Text = _text;
            _label.Color = TextColor;
            _label.HorizontalAlignment = TextHorizontalAnchor;
            _label.VerticalAlignment = TextVerticalAnchor;
            _label.Load();
        }

        _pressGesture = gameObject.AddComponent<PressGesture>();
        _releaseGesture = gameObject.AddComponent<ReleaseGesture>();
        _tapGesture = gameObject.AddComponent<TapGesture>();

        collider = gameObject.AddComponent<BoxCollider2D>();
        // Grows the collider per axis to at least the minimum touch size. For example, if the
        // minimum were (88, 88), a (40, 200) collider would become (88, 200).
        collider.size = Vector3.Max(collider.size, Help.TouchAreaMinSize);

        _pressGesture.StateChanged += (object sender, TouchScript.Gestures.GestureStateChangeEventArgs args) =>
        {
            if (args.State == Gesture.GestureState.Ended)
            {
                // A disabled button calls OnInactivePress and plays the clip only when
                // InactiveClickSfx is set; otherwise nothing happens.
                if (State != States.Disabled)
                    OnPress();
                else if (InactiveClickSfx != null)
                {
                    OnInactivePress();
                    SoundManager.Instance.PlaySfx(InactiveClickSfx, false);
                }
            }
        };

        _releaseGesture.StateChanged += (object sender, TouchScript.Gestures.GestureStateChangeEventArgs args) =>
        {
            // A release on a disabled button does nothing, so the button stays Disabled instead of
            // being reset to Normal.
            if (args.State == Gesture.GestureState.Ended && State != States.Disabled)
                OnUnpress();
        };

        _tapGesture.StateChanged += (object sender, TouchScript.Gestures.GestureStateChangeEventArgs args) =>
        {
            // OnPressed fires only from a completed tap on an enabled button that has at least one
            // subscriber.
            if (args.State == Gesture.GestureState.Ended && OnPressed != null && State != States.Disabled)
                InvokePress();
        };

        // Runs last, after the label and collider exist, and marks the button as loaded.
        base.Load();
    }

    /// <summary>
    /// Lets code fire the handlers without a touch; it ignores State.
    /// </summary>
    public virtual void InvokePress()
    {
        if (OnPressed != null)
            OnPressed.Invoke(this, System.EventArgs.Empty);
    }

    protected virtual void OnPress()
    {
        State = States.Pressed;
    }

    protected virtual void OnInactivePress()
    {
    }

    /// <summary>
    /// Returning to Normal also restores full alpha; the click uses ClickSfx or, if that is null,
    /// the shared default.
    /// </summary>
    protected virtual void OnUnpress()
    {
        State = States.Normal;

        SoundManager.Instance.PlaySfx(ClickSfx != null ? ClickSfx : ClickDefaultSfx, false);
    }
}
