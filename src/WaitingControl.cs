/*
 * A shop overlay for the time a purchase runs. Load builds a backdrop in Palette.MarketDark, the
 * localized IAP.PleaseWait text, a waiting indicator and a hidden Ok button, and leaves the
 * control at zero height. Show flips it open. Alert turns it into a message with Ok. Close, called
 * directly or through Ok, flips it shut and destroys it. Load must run before Show or Alert,
 * because they use the objects Load creates.
 */
using Alpha;
using UnityEngine;
using Action = System.Action;

/// <summary>
/// Заставка ожидания в магазине на время покупки; умеет показать сообщение с кнопкой "Ok"
/// </summary>
public class WaitingControl : KGUI
{
    private KSlicedSprite _back;
    private KText _text;
    private UIWaitingIndicator _indicator;
    private KSlicedButton _button;
    /// <summary>
    /// Set only by Alert and passed to Close when Ok is pressed; the button stays hidden until
    /// Alert runs, so Ok cannot fire before this is set.
    /// </summary>
    private Action _onAlertClosed;

    public override void Load()
    {
        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.transform.parent = transform;
        _back.transform.localPosition = Vector3.zero;
        _back.Layer = Layer;
        _back.Load(GameOffer.OfferAtlas, "Rect");
        _back.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        _back.Color = Palette.MarketDark;
        // The backdrop fills the control's whole Size, and the other children are placed relative
        // to its centre.
        _back.Size = Size;

        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = transform;
        _text.transform.localPosition = new Vector3(0, 50, -0.1f);
        _text.Layer = Layer;
        _text.FontPath = "Fonts/MyriadPro";
        _text.FontSize = 30;
        // Text wraps at 90% of the control's width; for example, a Size.x of 600 gives a MaxWidth
        // of 540.
        _text.MaxWidth = Size.x * 0.9f;
        _text.Color = Color.white;
        _text.Text = LangLibrary.GetText("IAP.PleaseWait");
        _text.Load();

        _indicator = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
        _indicator.transform.parent = transform;
        _indicator.transform.localPosition = new Vector3(0, -60f, -0.1f);
        _indicator.LayerId = Layer;
        _indicator.Color = Color.white;

        _button = new GameObject("OkButton").AddComponent<KSlicedButton>();
        _button.transform.parent = transform;
        // Puts the button's centre 100 units above the bottom edge; for example, a Size.y of 800
        // gives y = -400 + 100 = -300.
        _button.transform.localPosition = new Vector3(0, -Size.y * 0.5f + 100, -0.1f);
        _button.CollectionPath = GameOffer.OfferAtlas;
        _button.NormalSpritePath = "Rect";
        _button.FontPath = "Fonts/MyriadPro";
        _button.FontSize = 30;
        _button.Text = "Ok";
        _button.NormalColor = Palette.MoneyGreen;
        _button.TextColor = Palette.AlmostBlack;
        _button.Load();
        _button.Layer = Layer;
        _button.Size = new Vector2(250, 80);
        // Hidden while waiting; Alert is the only place that shows it.
        _button.gameObject.SetActive(false);
        _button.OnPressed += (sender, args) =>
        {
            // The button is disabled before closing and never re-enabled, because Close destroys
            // the whole control once its animation ends.
            _button.State = KButton.States.Disabled;
            Close(_onAlertClosed);
        };

        // The control starts with a y scale of 0, so nothing shows until Show's flip animation
        // opens it.
        Scale = new Vector3(1, 0, 1);

        // Called last, after every child object exists.
        base.Load();
    }

    /// <summary>
    /// Показать ожидание; callBack - когда заставка открылась
    /// </summary>
    public void Show(Action callBack)
    {
        Animations.HorizontalFlipIn(this, 0, callBack);
    }

    /// <summary>
    /// Убрать заставку (она уничтожается); callBack - когда она закрылась
    /// </summary>
    public override void Close(Action callBack)
    {
        // Running actions are stopped first, so a Close that comes during an unfinished flip-in
        // from Show does not overlap with it.
        StopAllActions();
        Animations.HorizontalFlipOut(this, 0, () =>
        {
            // The control is destroyed, so a closed WaitingControl cannot be shown again; the next
            // wait needs a new one.
            Destroy(gameObject);

            if (callBack != null)
                callBack();
        });
    }

    /// <summary>
    /// Вместо ожидания показать сообщение; по "Ok" заставка закрывается и вызывается callBack
    /// </summary>
    public void Alert(string text, Action callBack)
    {
        // Alert does not close the control; it stays open until Ok is pressed, and a later Alert
        // replaces the text and the callback.
        _onAlertClosed = callBack;
        _text.Text = text;
        _indicator.gameObject.SetActive(false);
        _button.gameObject.SetActive(true);
    }
}
