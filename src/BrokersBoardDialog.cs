/*
 * Builds the dialog for upgrading the brokers' board. It shows the next level's income and
 * capacity, and an upgrade button priced at the current level's Upgrade cost in money. Pressing
 * the button closes the dialog with Positive; any other close answers Cancel.
 */
using UnityEngine;

/// <summary>
/// Улучшение биржи: доход и вместимость следующего уровня и кнопка оплаты деньгами.
/// Оплатив, отвечает Positive (Confirm) - уровень поднимает BrokersBoard.
/// </summary>
public class BrokersBoardDialog : PanelDialog
{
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

        LoadCard(LangLibrary.GetText("Broker.Upgrade"), Color.black, Color.white);

        var stats = CreateText("Stats", string.Format(LangLibrary.GetText("Broker.Stats"), next.Income, Help.FormatMoney(next.Capacity)), 30);

        var upgradeButton = new GameObject("UpgradeButton").AddComponent<DialogButton>();
        upgradeButton.Load(LangLibrary.GetText("Broker.Upgrade"), DialogButton.Resource.Money, current.Upgrade);
        // Closing with Positive only reports the payment; the caller's handler raises the level.
        upgradeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Positive);

        LoadPanel(Palette.MiddleGray, stats, upgradeButton);

        base.Load();
    }
}
