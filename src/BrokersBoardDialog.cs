using System.Collections.Generic;
using Alpha;
using UnityEngine;

/// <summary>
/// Улучшение биржи: доход и вместимость следующего уровня и кнопка оплаты деньгами.
/// Оплатив, отвечает Positive (Confirm) - уровень поднимает BrokersBoard.
/// </summary>
public class BrokersBoardDialog : BaseAnimationDialog
{
    private const int OFFSET = 40;

    private KSpriteButton _closeButton;

    public override Vector2 Size => _back.Size;

    public static BrokersBoardDialog Show(BrokersBoard.Level current, BrokersBoard.Level next, DialogHandler onClose)
    {
        var dialog = new GameObject("BrokersBoardDialog").AddComponent<BrokersBoardDialog>();
        dialog.Load(current, next);

        if (onClose != null)
            dialog.OnCloseHandler += onClose;

        return dialog;
    }

    private void Load(BrokersBoard.Level current, BrokersBoard.Level next)
    {
        DefaultCloseAnswer = DialogResult.Cancel;

        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        _back.Load(Constants.ATLAS_GAMEPLAY, Constants.BACK);
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = Constants.DIALOG_LAYER;

        var contentWidth = Help.ScreenSize.x * 0.9f;

        var title = new GameObject("Title").AddComponent<KText>();
        title.FontPath = Constants.CAPTION_FONT_PATH;
        title.FontSize = 42;
        title.Color = Color.black;
        title.Text = LangLibrary.GetText("Broker.Upgrade");
        title.Load();

        var stats = new GameObject("Stats").AddComponent<KText>();
        stats.FontPath = Constants.BOOK_FONT_PATH;
        stats.FontSize = 30;
        stats.Color = Color.black;
        stats.MaxWidth = contentWidth * 0.9f - 16;
        stats.Text = string.Format(LangLibrary.GetText("Broker.Stats"), next.Income, Help.FormatMoney(next.Capacity));
        stats.Load();

        var upgradeButton = new GameObject("UpgradeButton").AddComponent<DialogButton>();
        upgradeButton.Load(LangLibrary.GetText("Broker.Upgrade"), DialogButton.Resource.Money, current.Upgrade);
        upgradeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Positive);

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = OFFSET;
        _panel.transform.localPosition = new Vector3(0f, 0f, -0.1f);

        _panel.AddChild(title);
        _targets.Add(title, false);
        _panel.AddChild(stats);
        _targets.Add(stats, false);
        _panel.AddChild(upgradeButton);
        _targets.Add(upgradeButton, false);
        _panel.Sort();

        _back.Size = new Vector3(contentWidth + 16f, _panel.Size.y + OFFSET + 80, 0f);
        title.transform.Translate(0f, 0f, -4f);
        stats.transform.Translate(0f, 0f, -2f);

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = _back.transform;
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 56, _back.Size.y * 0.5f - 60, -0.01f);
        _closeButton.gameObject.layer = Constants.DIALOG_LAYER;
        _closeButton.SortingOrder = 1;
        _closeButton.CollectionPath = Constants.ATLAS_GAMEPLAY;
        _closeButton.NormalSpritePath = Constants.CLOSE_BUTTON;
        _closeButton.NormalColor = Palette.MiddleGray;
        _closeButton.Load();
        _closeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Cancel);

        base.Load();
    }
}
