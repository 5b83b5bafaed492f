using uxLib.GameCenter;
using uxLib.InAppPurchases;

/// <summary>
/// The application's settings for the uxLib services: store ids and addresses, achievement and
/// leaderboard ids, in-app products. In the global namespace: the game and the library read it from everywhere.
/// </summary>
public class uxAssembly
{
    private static uxAssembly _instance;

    public static uxAssembly Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new uxAssembly();
            }
            return _instance;
        }
    }

    const string ApplicationID = "com.ixlaria.dictator";
    const string StoreUrl = "https://play.google.com/store/apps/details?id=";

    /// <summary>
    /// Cheats for testing the game: off.
    /// </summary>
    public readonly bool CheatMode = false;

    public readonly uxInAppPurchasesSettings InAppPurchases = new uxInAppPurchasesSettings { Enabled = true };
    public readonly uxGameCenterSettings GameCenter = new uxGameCenterSettings { Enabled = true };

    /// <summary>
    /// The paid version of the game.
    /// </summary>
    public readonly string PaidAppID = ApplicationID + ".paid";

    public readonly string LeaderboardID_Turns = ApplicationID + ".leaderboard.turns";

    public readonly uxIapProduct IAP_StarCoins1 = new uxIapProduct(ApplicationID + ".starcoins1", uxIapProductType.Consumable);
    public readonly uxIapProduct IAP_StarCoins2 = new uxIapProduct(ApplicationID + ".starcoins2", uxIapProductType.Consumable);
    public readonly uxIapProduct IAP_StarCoins3 = new uxIapProduct(ApplicationID + ".starcoins3", uxIapProductType.Consumable);
    public readonly uxIapProduct IAP_StarCoins3_Sale = new uxIapProduct(ApplicationID + ".starcoins3.sale", uxIapProductType.Consumable);
    public readonly uxIapProduct IAP_StarCoins4 = new uxIapProduct(ApplicationID + ".starcoins4", uxIapProductType.Consumable);
    public readonly uxIapProduct IAP_StarCoins5 = new uxIapProduct(ApplicationID + ".starcoins5", uxIapProductType.Consumable);
    public readonly uxIapProduct IAP_NoAds = new uxIapProduct(ApplicationID + ".noads", uxIapProductType.NotConsumable);

    private uxAssembly()
    {
    }

    /// <summary>
    /// The game-center id of the game's achievement of that name.
    /// </summary>
    public string GetAchievementId(string name)
    {
        return ApplicationID + ".achievement." + name;
    }

    /// <summary>
    /// The store page of an application: this one when appId is null.
    /// </summary>
    public string GetApplicationHttpUrl(string appId = null)
    {
        return StoreUrl + (appId ?? ApplicationID);
    }

    /// <summary>
    /// Where the player rates and reviews this application.
    /// </summary>
    public string GetRateAndReviewUrl()
    {
        return GetApplicationHttpUrl();
    }
}
