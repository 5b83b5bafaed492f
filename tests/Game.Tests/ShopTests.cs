using System;
using Alpha;
using uxLib.InAppPurchases;
using Xunit;

// Jobs 14 (black market), 15 (brokers board) and 22 (ads), and the rules they rest on.
public class ShopTests {
	/// <summary>
	/// Both suites use the real player's saved state, so every test starts with Play.NewGame before
	/// touching it.
	/// </summary>
	static Player P => Player.RealPlayer;

	// The central button: Audience, then Brokers board.
	static void OpenBrokersBoard() {
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap("CentralButton");
		Play.Wait(3);
	}

	// From the brokers board: the upgrade costs more money than there is, its offer costs more star coins than there are.
	static void OpenBlackMarket() {
		OpenBrokersBoard();
		// Zeroed only after the board is open, so the upgrade costs more money than there is and
		// the treasury's offer costs more star coins than there are; the black market follows from
		// both.
		GameSession.Current.Money = 0;
		P.StarCoins = 0;
		Play.Tap("UpgradeButton");
		Play.Wait(2);
		Play.Tap("Panel/UpgradeButton");
		Play.Wait(2);
		Play.Tap("BuyButton");
		Play.Wait(2);
	}

	static KButton Button(string name) {
		return HostGame.Find(name).GetComponent<KButton>();
	}

	[Fact]
	public void BlackMarketOpensWhenStarCoinsAreShortAndTheStoreAnswersUnpaid() {
		Play.NewGame();
		OpenBlackMarket();
		string screen = Play.Screen;
		foreach (var offer in new[] { "Coins Bundle 1", "Coins Bundle 2", "Coins Bundle 3", "Coins Bundle 4", "No Ads" }) {
			// The leading space and trailing newline match each offer as a whole entry on the
			// screen, not as part of a longer name.
			Assert.Contains(" " + offer + "\n", screen);
		}
		Assert.DoesNotContain("Rewarded Video", screen);   // no video is loaded: none is offered

		// Time for the store to answer; with no price, the label reads N/A and the button stays
		// usable.
		Play.Wait(6);
		Assert.Equal("N/A", Play.Text("Coins Bundle 1/AcceptButton/Label"));
		Assert.Equal(KButton.States.Normal, Button("Coins Bundle 1/AcceptButton").State);
		Play.Tap("Coins Bundle 1/AcceptButton");   // no price from the store: it is asked again
		// While the price is asked again the button is disabled; it is back to normal six seconds
		// later.
		Assert.Equal(KButton.States.Disabled, Button("Coins Bundle 1/AcceptButton").State);
		Play.Wait(6);
		Assert.Equal(KButton.States.Normal, Button("Coins Bundle 1/AcceptButton").State);
		Assert.Equal("N/A", Play.Text("Coins Bundle 1/AcceptButton/Label"));
		Assert.Equal(0, P.StarCoins);

		Play.Tap("Header/CloseButton");
		Play.Wait(2);
		Assert.Null(HostGame.Find("BlackMarketDialog"));
		// Closing the black market returns to the purchase dialog it was opened from.
		Assert.NotNull(HostGame.Find("PurchaseDialog"));

		// No Ads as offered after a game: the purchase is asked of the store, which answers unpaid
		Play.Tap("PurchaseDialog/CloseButton");
		Play.Wait(2);
		Play.Tap("BrokersBoardDialog/CloseButton");
		Play.Wait(2);
		SceneController.Instance.DialogsPool.ShowDialog(NoAdsDialog.Create(null));
		Play.Wait(6);
		Play.Tap("NoAdsDialog/Panel/BuyButton");
		Play.Wait(6);
		Assert.Equal(LangLibrary.GetText("IAP.TransactionCanceled"), Play.Text("NoAdsDialog/Panel/Text"));
		Assert.False(P.IsNoAdsPurchased);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AStorePurchaseGivesItsRewardOnceOnlyWhenPaid() {
		Play.NewGame();
		// Installed before the market opens, so every purchase goes to this store; the first
		// answer is Cancelled.
		var store = TestStore.Install(IapResultCodes.Cancelled);
		OpenBlackMarket();

		Play.Tap("Coins Bundle 2/AcceptButton");
		Play.Wait(2);
		Assert.Equal(LangLibrary.GetText("IAP.TransactionCanceled"), Play.Text("splash/Text"));
		Assert.Equal(0, P.StarCoins);
		Play.Tap("OkButton");
		Play.Wait(2);

		store.Answer = IapResultCodes.Ok;
		Play.Tap("Coins Bundle 2/AcceptButton");
		Play.Wait(3);
		Assert.Equal(250 + 50, P.StarCoins);

		// the sale of bundle 3 ends with its purchase: the usual bundle 3 takes its place
		Assert.True(GameSession.Current.GetCoinsBundleSaleTime() > 0);
		Play.Tap("Coins Bundle 3/AcceptButton");
		Play.Wait(3);
		// Bundle 3 on sale adds 700 + 200 to the earlier 300, which makes 1200.
		Assert.Equal(300 + 700 + 200, P.StarCoins);
		Assert.Equal(0f, GameSession.Current.GetCoinsBundleSaleTime());
		Assert.Contains(LangLibrary.GetText("Market.Popular"), Play.Text("Coins Bundle 3/Description"));

		// No Ads: ads off, its money bonus, and the biggest bundle in its place
		long money = GameSession.Current.Money;
		Play.Tap("No Ads/AcceptButton");
		Play.Wait(3);
		Assert.True(P.IsNoAdsPurchased);
		Assert.Equal(money + GameConst.IAP_REMOVE_ADS_BONUS, GameSession.Current.Money);
		Assert.Null(HostGame.Find("No Ads"));
		Assert.NotNull(HostGame.Find("Coins Bundle 5"));

		// Every request counts, the cancelled one included: bundle 2 twice, bundle 3 and No Ads.
		Assert.Equal(4, store.Purchases);
		// No Ads adds money only, so the 1200 from the two bundles stands.
		Assert.Equal(1200, P.StarCoins);
		Play.NoScriptErrors();
	}

	[Fact]
	public void CoinsBundleSaleLastsItsTimeThenTheUsualBundleReturns() {
		Play.NewGame();
		// The stamp is kept in local time; one further ahead than a sale lasts means no sale at
		// all.
		P.CoinsBundleOfferTimeStamp = P.SafeUtcNow.ToLocalTime().AddSeconds(GameConst.COINS_BUNDLE_SALE_TIME + 60);
		Assert.Equal(0f, GameSession.Current.GetCoinsBundleSaleTime());   // further than a sale lasts: none
		P.CoinsBundleOfferTimeStamp = P.SafeUtcNow.ToLocalTime().AddSeconds(-60);
		Assert.Equal(0f, GameSession.Current.GetCoinsBundleSaleTime());   // over
		P.CoinsBundleOfferTimeStamp = P.SafeUtcNow.ToLocalTime().AddSeconds(3);
		// The range allows for time passing between setting the stamp and reading it.
		Assert.InRange(GameSession.Current.GetCoinsBundleSaleTime(), 1f, 3f);

		OpenBlackMarket();
		// Under ten seconds are left, so the time reads 0:00:0x.
		Assert.StartsWith(LangLibrary.GetText("Market.TimeLeft") + ": 0:00:0", Play.Text("Coins Bundle 3/Description"));
		P.CoinsBundleOfferTimeStamp = P.SafeUtcNow.ToLocalTime();   // as the seconds go by
		Play.Wait(4);
		Assert.Contains(LangLibrary.GetText("Market.Popular"), Play.Text("Coins Bundle 3/Description"));
		Assert.Null(HostGame.Find("Coins Bundle 3/OldPrice"));
		Play.NoScriptErrors();
	}

	[Fact]
	public void MoneyIsBoughtWithStarCoins() {
		Play.NewGame();
		P.StarCoins = 1000;

		// money: an upgrade dearer than the treasury offers to print it
		OpenBrokersBoard();
		GameSession.Current.Money = 500000;
		Play.Tap("UpgradeButton");
		Play.Wait(2);
		Play.Tap("Panel/UpgradeButton");
		Play.Wait(2);
		// Money is shown with dots between thousands. 500,000 + 2,000,000 = 2,500,000, bought for
		// 200 of the 1000 star coins.
		Assert.Equal("2.000.000", Play.Text("Item/Count"));
		Play.Tap("BuyButton");
		Play.Wait(2);
		Assert.Equal(2500000, GameSession.Current.Money);
		Assert.Equal(800, P.StarCoins);
		Assert.Equal(0, P.BrokerLevel);   // bought the money, not yet the upgrade
		Play.NoScriptErrors();
	}

	[Fact]
	public void BrokersBoardCollectsTapsAndUpgrades() {
		Play.NewGame();
		OpenBrokersBoard();
		P.BrokerLastUse = P.SafeUtcNow.AddSeconds(-100);
		// More than a second, so the label is refreshed at least once. 100 seconds give 2,500.
		Play.Wait(1.1f);
		Assert.Equal("2.500", Play.Text("CollectButton/Label"));

		long money = GameSession.Current.Money;
		Play.Tap("CollectButton");
		Play.Wait(3);
		Assert.Equal(money + 2500, GameSession.Current.Money);
		Assert.Equal("0", Play.Text("CollectButton/Label"));
		Assert.Equal(0, P.BrokerIncome);

		Play.Tap("Art");
		Play.Wait(3);
		// A tap on the art pays 25 at level 0.
		Assert.Equal(money + 2500 + 25, GameSession.Current.Money);

		GameSession.Current.Money = 2500000;
		Play.Tap("UpgradeButton");
		Play.Wait(2);
		Play.Tap("Panel/UpgradeButton");
		Play.Wait(3);
		// The level 0 upgrade costs 2,000,000: 2,500,000 − 2,000,000 = 500,000.
		Assert.Equal(500000, GameSession.Current.Money);
		Assert.Equal(1, P.BrokerLevel);
		// The level is shown one-based: level 1 reads 2.
		Assert.Equal("2", Play.Text("LevelBack/Level"));
		Play.NoScriptErrors();
	}

	[Fact]
	public void BrokerIncomeStopsAtTheCapacityAndOutlivesTheUpgrade() {
		Play.NewGame();
		// A day of income exceeds the level 0 capacity of 500,000, so the board is full.
		P.BrokerLastUse = P.SafeUtcNow.AddDays(-1);
		Assert.True(BrokersBoard.IsFull);
		OpenBrokersBoard();
		Play.Wait(1.1f);
		Assert.Equal("500.000", Play.Text("CollectButton/Label"));
		Assert.NotNull(HostGame.Find("MaxBack"));

		GameSession.Current.Money = 2000000;
		Play.Tap("UpgradeButton");
		Play.Wait(2);
		Play.Tap("Panel/UpgradeButton");
		Play.Wait(3);
		// The money given equals the upgrade cost exactly, so nothing is left.
		Assert.Equal(0, GameSession.Current.Money);
		Assert.Equal(500000, P.BrokerIncome);
		Assert.False(BrokersBoard.IsFull);   // room up to 700.000 now
		Assert.Equal(1, P.BrokerLevel);

		// beyond the table the levels go on growing
		var level = BrokersBoard.GetLevel(12);
		// Level 12 is three steps past the table's last level: income 350, capacity 2,600,000,
		// upgrade 30,000,000.
		Assert.Equal(200 + 50 * 3, level.Income);
		Assert.Equal(2000000 + 200000 * 3, level.Capacity);
		Assert.Equal(15000000 + 5000000 * 3, level.Upgrade);
		Play.NoScriptErrors();
	}

	[Fact]
	public void TappingTheArtNowAndThenDropsAGiftOfStarCoins() {
		Play.NewGame();
		OpenBrokersBoard();
		// a gift comes once in 1500 to 2000 taps: the board has counted all but two of them
		var board = UnityEngine.Object.FindObjectOfType<BrokersBoard>();
		var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		int target = (int)typeof(BrokersBoard).GetField("_tapTarget", flags).GetValue(board);
		Assert.InRange(target, GameConst.MIN_CLICK_VALUE, GameConst.MAX_CLICK_VALUE);
		// Private fields, used as they stand. With the count two short, the first tap reaches
		// target − 1 without a gift and the second reaches the target.
		typeof(BrokersBoard).GetField("_taps", flags).SetValue(board, target - 2);

		Play.Tap("Art");
		Assert.Null(HostGame.Find("Gift"));
		Play.Tap("Art");
		Assert.NotNull(HostGame.Find("Gift"));
		int coins = P.StarCoins;
		Play.Tap("Gift");
		Play.Wait(3);
		Assert.InRange(P.StarCoins - coins, GameConst.STARS_IN_GIFT_MIN, GameConst.STARS_IN_GIFT_MAX);
		Play.NoScriptErrors();
	}

	[Fact]
	public void StagedInterstitialsFindNoAdAndTheGameGoesOn() {
		Play.NewGame();
		foreach (var faction in new[] { "Oligarchs", "Police", "People" })
			Play.Turn(faction, "NoButton");
		Assert.Equal(3, GameSession.Current.Turns);
		// Sound is left unmuted when the interstitials find no ad.
		Assert.False(SoundManager.Instance.MuteMusic);
		Assert.False(SoundManager.Instance.MuteSfx);
		bool? watched = null;
		AdHelper.ShowRewaredVideo(finished => watched = finished);
		// With no video, the callback runs with false before the call returns.
		Assert.False(watched);
		Play.NoScriptErrors();
	}
}
