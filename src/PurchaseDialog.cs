/*
 * Quotes a star-coin price for consuls, money or security and closes with Positive when Buy is
 * pressed; it neither takes stars nor grants the item, leaving both to the callback. Load picks
 * the icon, amount and cost for the product, then builds the card, text, item and buy button into
 * the panel.
 */
using UnityEngine;

/// <summary>
/// Покупка консулов, денег или охраны за звёздные монеты. Оплатив, отвечает Positive; купленное выдаёт вызывающий.
/// </summary>
public class PurchaseDialog : PanelDialog
{
    public enum Product
    {
        Consul,
        Money,
        Security
    }

    /// <summary>
    /// The multiplier affects only the Money product.
    /// </summary>
    public static PurchaseDialog Show(Product product, DialogHandler callback, int multiplier = 1)
    {
        var dialog = new GameObject("PurchaseDialog").AddComponent<PurchaseDialog>();
        dialog.Load(product, multiplier);

        if (callback != null)
            dialog.OnCloseHandler += callback;

        return dialog;
    }

    private void Load(Product product, int multiplier)
    {
        // Closing without pressing Buy answers Cancel.
        DefaultCloseAnswer = DialogResult.Cancel;

        string icon;
        int count, cost;

        switch (product)
        {
            case Product.Consul:
                icon = "UseConsulButton";
                count = GameConst.CONSULS_IN_PACK;
                cost = GameConst.STARS_FOR_CONSUL;
                break;
            case Product.Money:
                icon = "MoneyIcon";
                // Both amount and price scale together, e.g. a multiplier of 3 gives three times
                // the money for three times the stars.
                count = GameConst.MONEY_FOR_STARS * multiplier;
                cost = GameConst.STARS_FOR_MONEY * multiplier;
                break;
            // Security and any other enum value land here, always one unit.
            default:
                icon = "SecurityIcon";
                count = 1;
                cost = GameConst.STARS_FOR_SECURITY;
                break;
        }

        LoadCard(LangLibrary.GetText("Market.Title"), Color.black, Color.white);

        // The text key is built from the enum name, e.g. Purchase.Money.
        var text = CreateText("Text", LangLibrary.GetText("Purchase." + product), 28);

        var item = new GameObject("Item").AddComponent<PurchaseItem>();
        item.Load(icon, count, Palette.MoneyGreen);

        var buyButton = new GameObject("BuyButton").AddComponent<DialogButton>();
        buyButton.Load(LangLibrary.GetText("Purchase.Buy"), DialogButton.Resource.Stars, cost);
        buyButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Positive);

        LoadPanel(Palette.MiddleGray, text, item, buyButton);

        base.Load();
    }
}
