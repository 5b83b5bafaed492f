using NiceJson;
using uxLib.AppConfigurator;

// The game's settings in the application configuration (Resources/appconf holds their defaults).
public class GameConfig : IAppConfigService
{
	// Show the promotion of the maker's other game on the main menu.
	public static bool CrossPromoEnabled = true;

	// An interstitial is shown once in Min..Max-1 staged points (answers and reports).
	public static int StagedInterstitialMin = 3;
	public static int StagedInterstitialMax = 6;

	public void ApplyConfig(AppConfig config)
	{
		JsonNode json = config.ToJson();
		if (json.ContainsKey("CrossPromoEnabled"))
			CrossPromoEnabled = json["CrossPromoEnabled"];
		StagedInterstitialMin = json.GetInt("StagedInterstitialMin", StagedInterstitialMin);
		StagedInterstitialMax = json.GetInt("StagedInterstitialMax", StagedInterstitialMax);
	}
}
