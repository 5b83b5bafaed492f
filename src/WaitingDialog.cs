/*
 * Waiting dialog on a red sliced background with text, an indicator and a hidden Ok button; Create
 * builds and loads it and attaches the optional close handler. While the indicator exists, the
 * back button gets no action. The first SetDialogResult call sets the success or cancel text,
 * removes the indicator and shows Ok. Ok then closes the dialog with the stored result.
 */
using System.Collections.Generic;
using Alpha;
using UnityEngine;

public class WaitingDialog : BaseAnimationDialog
{
    private KText _text;
    private UIWaitingIndicator _indicator;
    private KSlicedButton _button;

    public static WaitingDialog Create(DialogHandler onClose = null)
    {
        var dialog = new GameObject("WaitingDialog").AddComponent<WaitingDialog>();

        dialog.Load();

        if (onClose != null)
        {
            dialog.OnCloseHandler += onClose;
        }
        
        return dialog;
    }

    public override void Load()
    {
        _targets = new Dictionary<IActionTarget, bool>();
        // 95 % of screen width by 500 units, for example 684 × 500 on a 720-wide screen.
        Size = new Vector2(Help.ScreenSize.x * 0.95f, 500f);
        
        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.Layer = Constants.DIALOG_LAYER;
        _back.transform.parent = transform;
        _back.transform.localPosition = Vector3.zero;
        _back.Load("Atlases/Gameplay/Gameplay", "DialogBack");
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        _back.Color = Palette.Red;
        _back.Size = Size;

        _text = new GameObject("Test").AddComponent<KText>();
        _text.gameObject.layer = Constants.DIALOG_LAYER;
        _text.FontPath = "Fonts/MyriadPro";
        _text.FontSize = 30;
        _text.MaxWidth = Size.x * 0.9f;
        _text.Color = Color.white;
        _text.Text = LangLibrary.GetText("IAP.PleaseWait");
        _text.Load();
        _text.transform.parent = transform;
        _text.transform.localPosition = new Vector3(0, 50, -0.1f);
        _targets.Add(_text,false);

        _indicator = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
        _indicator.transform.parent = transform;
        _indicator.transform.localPosition = new Vector3(0, -60f, -0.1f);
        _indicator.transform.localScale = new Vector3(1,1,1);
        _indicator.LayerId = Constants.DIALOG_LAYER;
        _indicator.Color = Color.white;
        _targets.Add(_indicator, false);

        _button = new GameObject("ResetHintsButton").AddComponent<KSlicedButton>();
        _button.transform.parent = transform;
        // 100 units above the bottom edge: with a height of 500, y = −250 + 100 = −150.
        _button.transform.localPosition = new Vector3(0, -Size.y * 0.5f + 100, -0.1f);
        _button.CollectionPath = "Atlases/Gameplay/Gameplay";
        _button.NormalSpritePath = "Rect";
        _button.FontPath = "Fonts/MyriadPro";
        _button.FontSize = 30;
        _button.Text = "Ok";
        _button.NormalColor = Palette.MoneyGreen;
        _button.TextColor = Palette.AlmostBlack;
        _button.Load();
        _button.Layer = Constants.DIALOG_LAYER;
        _button.Size = new Vector2(250, 80);
        // Hidden until SetDialogResult supplies a result.
        _button.gameObject.SetActive(false);
        // DefaultCloseAnswer is read at press time, so the result set by SetDialogResult is the
        // one used.
        _button.OnPressed += (object sender, System.EventArgs args) => InvokeClosing(DefaultCloseAnswer);
        _targets.Add(_button, false);
        
        base.Load();
    }

    public override System.Action OnBackButtonPressed
    {
        // Gives no action while waiting; once SetDialogResult clears _indicator, the base action
        // applies.
        get { return _indicator != null ? null : base.OnBackButtonPressed;}
    }

    public void SetDialogResult(DialogResult result)
    {
        // _indicator doubles as the waiting flag, so only the first call has any effect.
        if (_indicator == null)
            return;
        
        DefaultCloseAnswer = result;
        // Any result other than Positive shows the cancel message.
        if (result == DialogResult.Positive)
        {
            _text.Text = LangLibrary.GetText("Market.RestoreSuccess");
        }
        else
        {
            _text.Text = LangLibrary.GetText("IAP.TransactionCanceled");
        }
        _indicator.gameObject.SetActive(false);
        // Clearing the reference ends the waiting state for this method and OnBackButtonPressed.
        _indicator = null;
        _button.gameObject.SetActive(true);
    }

}
