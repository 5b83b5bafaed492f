using System;
using System.IO;
using Alpha;
using uxLib.InAppPurchases;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way the host does, on a data folder of its own, and drives it with the host's commands.
public static class Play {
	public static string NewDataFolder() {
		// A new GUID folder for every start keeps tests off each other's saves; the folders are
		// never removed.
		string path = Path.Combine(Path.GetTempPath(), "dictator-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	public static string Start(string data = null) {
		// With null there is a new folder; passing back the returned path restarts on the same
		// save.
		data = data ?? NewDataFolder();
		// what lives only in the process goes with it: a new start of the host begins without it
		Player.RealPlayer = null;
		GameSession.Current = null;
		// The private static field "_instanceInternal" is cleared by name; if it is renamed,
		// GetField returns null and this throws.
		typeof(Events).GetField("_instanceInternal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		HostGame.Start(data);
		return data;
	}

	// A new game from the main menu, the tutorial already done (the tutorial is its own job).
	public static GameSession NewGame(string data = null) {
		Start(data);
		Player.RealPlayer.SkipTutorial();
		Tap("Campaign");
		Wait(3);
		return GameSession.Current;
	}

	// One turn: the central button (Audience), a faction, an answer, the report read to its end and closed.
	public static void Turn(string faction, string answer) {
		Tap("CentralButton");
		Wait(2);
		Tap(faction);
		Wait(4);
		Tap(answer);
		Wait(5);
		Tap("ContinueButton");
		Wait(2);
	}

	public static string Screen => HostGame.Screen();

	// the text of the last active label of that name (or path)
	public static string Text(string name) {
		return HostGame.Find(name).GetComponent<Alpha.TextLabel.TextLabel>().Text;
	}

	public static Alpha.Achievement Achievement(string name) {
		// Achievements are looked up by the id mapped from the name; the cast fails for any other
		// achievement type.
		return (Alpha.Achievement)uxLib.GameCenter.uxGameCenter.Instance.Achievements.Find(uxAssembly.Instance.GetAchievementId(name));
	}

	// the six factions' reputations, by faction id
	public static int[] Reputations() {
		var r = new int[6];
		for (int i = 0; i < 6; i++)
			r[i] = GameSession.Current.Factions[i].Reputation;
		return r;
	}

	public static void Tap(string name) {
		// The failure message carries the whole screen dump, to show what was active instead.
		Assert.True(HostGame.Tap(name), "no active object " + name + " on\n" + Screen);
	}

	public static void Wait(float seconds) {
		HostGame.Wait(seconds);
	}

	// The host quits (OnApplicationQuit) and its process ends: what only lives in the process (SceneController's
	// shutting-down flag) goes with it, so the next Start is a new start of the host.
	public static void Quit() {
		HostGame.Quit();
		Exited();
	}

	public static void Exited() {
		// This only clears the flag and calls nothing in the game; it is used after the host has
		// quit by itself (Main returning).
		typeof(Alpha.SceneController).GetField("_isShuttingDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	public static void NoScriptErrors() {
		// All the exceptions are joined into the message so one failure shows every script error.
		Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
	}
}

// A store of the test's own, in the place of the store stand-in: it gives prices, and answers purchases and restores
// as the test says (a restore: the No Ads product).
public class TestStore : uxIapManager {
	public IapResultCodes Answer;
	public int Purchases;

	public static TestStore Install(IapResultCodes answer) {
		// The old manager is destroyed at once so the new one is the only instance from here on;
		// Instance must already exist.
		UnityEngine.Object.DestroyImmediate(Instance.gameObject);
		var store = new GameObject("uxIapManager").AddComponent<TestStore>();
		store.Answer = answer;
		// There is no native side, so the SDK is started here by hand.
		store.StartSdk();
		return store;
	}

	protected override void CreateNativeInstance() { }
	protected override void DestroyNativeInstance() { }
	protected override void StartSdkImpl() { }
	protected override bool CanMakePaymentImpl => true;
	protected override void AddVerifierImpl(uxIapVerifier verifier) { }

	protected override void RestorePurchasesImpl(IapEventHandler callback) {
		// A restore always reports No Ads with the chosen code, whatever was bought.
		callback(this, new IapEventArgs(Answer) { Products = new[] { uxAssembly.Instance.IAP_NoAds } });
	}

	protected override void RequestProductsDataImpl(uxIapProduct[] products, string[] ids, bool reset, IapEventHandler callback) {
		foreach (var product in products) {
			// Every product gets the same price and the call always answers Ok, whatever Answer
			// is.
			product.FormattedPrice = "$0.99";
			product.State = uxIapProductState.Updated;
		}
		callback(this, new IapEventArgs(IapResultCodes.Ok) { Products = products });
	}

	protected override void PurchaseProductImpl(uxIapProduct product, IapEventHandler callback) {
		// Purchases are counted even when Answer is a failure.
		Purchases++;
		callback(this, new IapEventArgs(Answer) { Products = new[] { product } });
	}
}
