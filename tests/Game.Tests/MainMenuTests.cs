/*
 * Drives the main menu through the Play helpers and HostGame, then asserts on the printed screen
 * listing and on Player, SoundManager and GameConfig state. A restart keeps the string that
 * Play.Start returns, calls HostGame.Pause(true) and passes that string back to Play.Start, so the
 * tests can check what survives a restart. Printed captures console output by swapping Console.Out
 * around an action. Most tests end with Play.NoScriptErrors.
 */
using System;
using System.IO;
using Alpha;
using Facebook.Unity;
using UnityEngine;
using uxLib;
using uxLib.GameCenter;
using uxLib.InAppPurchases;
using Xunit;

public class MainMenuTests {
	/// <summary>
	/// Null means no page of that type is live, which is how the tests tell which page is showing.
	/// </summary>
	static T Page<T>() where T : MMPage {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Reads the header of whichever MMPage FindObjectOfType returns first; the language tests
	/// compare this text before and after a switch.
	/// </summary>
	static string HeaderText {
		get { return UnityEngine.Object.FindObjectOfType<MMPage>().Header.Text; }
	}

	// a tap, then the time for the page or dialog to come in (touch is off while it moves)
	static void Open(string name) {
		Play.Tap(name);
		Play.Wait(0.5f);
	}

	// what Application.OpenURL printed while the action ran (and a second after)
	static string Printed(System.Action action) {
		// The one-second wait sits inside the try, so output written during it is captured too.
		// The finally puts the old writer back even if the action throws, so later tests don't
		// print into this StringWriter.
		var output = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try {
			action();
			Play.Wait(1);
		}
		finally {
			Console.SetOut(output);
		}
		return sw.ToString();
	}

	[Fact]
	public void StartShowsTheGeneralPage() {
		Play.Start();
		string screen = Play.Screen;
		foreach (var name in new[] { "Logo", "Campaign", "AchievementsButton", "StatisticButton", "OptionsButton", "Fb", "RateButton" }) {
			Assert.Contains(" " + name, screen);
		}
		Assert.Equal(GameSession.States.MainMenu, GameSession.Current.State);
		Play.NoScriptErrors();
	}

	// A scene without the tk2d camera: the controller is made from its prefab on first use and starts the app once.
	[Fact]
	public void AControllerMadeOnDemandStartsTheAppOnce() {
		Play.Start();
		Engine.Reset();
		Assert.NotNull(SceneController.Instance);
		Assert.Equal(30, uxGameCenter.Instance.Achievements.Count);
		Play.NoScriptErrors();
	}

	// The host's own start reads the commands: a wait without its seconds is answered, and play goes on.
	[Fact]
	public void TheHostAnswersAWaitWithoutItsSeconds() {
		// The script gives a bare "wait", a "wait soon" with no number, and a tap. The host's
		// non-public static Program.Main is found by reflection and invoked with the start data as
		// its only argument.
		string data = Play.Start();
		var input = Console.In;
		Console.SetIn(new StringReader("wait\nwait soon\ntap OptionsButton\n"));
		string printed;
		try {
			var main = typeof(HostGame).Assembly.GetType("Program").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			printed = Printed(() => main.Invoke(null, new object[] { new[] { data } }));
		}
		finally {
			// Console.In is restored and Play.Exited runs even when Main throws.
			Console.SetIn(input);
			Play.Exited();
		}
		// The bad wait gets an answer, and the tap after it still runs, so one bad command does
		// not stop the script.
		Assert.Contains("wait needs a number of seconds: soon", printed);
		Assert.Contains("tapped OptionsButton", printed);
	}

	[Fact]
	public void EachPageSlidesInAndBackReturnsToGeneral() {
		Play.Start();
		Open("AchievementsButton");
		Assert.NotNull(Page<MMAchievementsPage>());
		Assert.Null(Page<MMGeneralPage>());
		Open("BackButton");
		Assert.NotNull(Page<MMGeneralPage>());
		Assert.Null(Page<MMAchievementsPage>());

		// a back pressed while the page still slides in is not taken; then back returns to General
		TouchScript.TouchManager.Tap(HostGame.Find("OptionsButton"));
		Play.Wait(0.1f);
		HostGame.Back();
		Assert.NotNull(Page<MMOptionsPage>());
		Assert.Null(Page<MMGeneralPage>());
		HostGame.Back();
		Assert.NotNull(Page<MMGeneralPage>());
		Play.NoScriptErrors();
	}

	[Fact]
	public void OptionsSoundAndLanguageStayAfterARestart() {
		string data = Play.Start();
		Open("OptionsButton");
		string english = HeaderText;
		Play.Tap("SFX");
		Play.Tap("Music");
		Play.Tap("ru");
		Assert.True(SoundManager.Instance.MuteSfx);
		Assert.True(SoundManager.Instance.MuteMusic);
		string russian = HeaderText;
		Assert.NotEqual(english, russian);
		Assert.Equal("ru-RU", Player.RealPlayer.Language);

		// Sound mutes and the Russian header must come back after the restart with the same data.
		HostGame.Pause(true);
		Play.Start(data);
		Assert.True(SoundManager.Instance.MuteSfx);
		Assert.True(SoundManager.Instance.MuteMusic);
		Open("OptionsButton");
		Assert.Equal(russian, HeaderText);
		Assert.Contains("SFX [Checked]", Play.Screen);
		Assert.Contains("Music [Checked]", Play.Screen);

		Play.Tap("SFX");
		Play.Tap("Music");
		Play.Tap("en");
		Assert.False(SoundManager.Instance.MuteSfx);
		Assert.False(SoundManager.Instance.MuteMusic);
		Assert.Equal(english, HeaderText);
		// The switch back (sound on, English) must persist too, checked here through the player's
		// SfxEnabled.
		HostGame.Pause(true);
		Play.Start(data);
		Assert.False(SoundManager.Instance.MuteMusic);
		Assert.True(Player.RealPlayer.SfxEnabled);
		Play.NoScriptErrors();
	}

	[Fact]
	public void OptionsRestoreAnswersUnpaidInAWaitingDialog() {
		Play.Start();
		Open("OptionsButton");
		Open("RestoreButton");
		// With no store installed, Restore answers with a waiting dialog. Its ResetHintsButton
		// child appears only once the cancel text is shown, and tapping it closes the dialog.
		var dialog = UnityEngine.Object.FindObjectOfType<WaitingDialog>();
		Assert.NotNull(dialog);
		Assert.Contains("\"" + LangLibrary.GetText("IAP.PleaseWait") + "\"", Play.Screen);
		Assert.Null(HostGame.Find("WaitingDialog/ResetHintsButton"));
		Play.Wait(5);
		Assert.Contains("\"" + LangLibrary.GetText("IAP.TransactionCanceled") + "\"", Play.Screen);
		Assert.False(Player.RealPlayer.IsNoAdsPurchased);
		Play.Tap("WaitingDialog/ResetHintsButton");
		Play.Wait(1);
		Assert.Null(UnityEngine.Object.FindObjectOfType<WaitingDialog>());
		Assert.NotNull(Page<MMOptionsPage>());
		Play.NoScriptErrors();
	}

	[Fact]
	public void OptionsRestoreOfOwnedNoAdsRecordsIt() {
		Play.Start();
		// Installed before Restore is tapped, so the restore answers Ok and marks No-Ads as
		// bought.
		TestStore.Install(IapResultCodes.Ok);
		Open("OptionsButton");
		Open("RestoreButton");
		Assert.True(Player.RealPlayer.IsNoAdsPurchased);
		Assert.Contains("\"" + LangLibrary.GetText("Market.RestoreSuccess") + "\"", Play.Screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void OptionsQualityFacebookAndResetHints() {
		Play.Start();
		Open("OptionsButton");
		bool simple = Player.RealPlayer.SimpleGraphic;
		Play.Tap("QualityButton");
		Play.Wait(1);
		Assert.Equal(!simple, Player.RealPlayer.SimpleGraphic);
		// The button label names the other mode: when graphics were simple it offers high, and the
		// reverse.
		Assert.Contains("\"" + LangLibrary.GetText(simple ? "Settings.HighGraphic" : "Settings.SimpleGraphic") + "\"", Play.Screen);
		Play.Tap("QualityButton");
		Play.Wait(1);
		Assert.Equal(simple, Player.RealPlayer.SimpleGraphic);

		// the Facebook stand-in cancels the login: still logged out
		Play.Tap("FbButton");
		Assert.False(FB.IsLoggedIn);
		Assert.Contains("\"" + LangLibrary.GetText("Settings.Login") + "\"", Play.Screen);

		// hints back on, the consul given by the consul hint given back, and a new game starts with the advisor's welcome
		Player.RealPlayer.SkipTutorial();
		int consul = Player.RealPlayer.Consul;
		Play.Tap("ResetHintsButton");
		Play.Wait(1);
		Assert.True(Player.RealPlayer.IsMainTutorial);
		Assert.True(Player.RealPlayer.IsConsulTutorial);
		Assert.Equal(consul + 1, Player.RealPlayer.Consul);
		Assert.NotNull(Gameplay.Instance);
		Assert.Contains("Tutor", Play.Screen);
		Assert.Equal(LangLibrary.GetText("Tutorial.Welcome"), Play.Text("Tutor/Cloud/Text"));
		Play.NoScriptErrors();
	}

	[Fact]
	public void StatisticsShowTheSavedLifetimeFigures() {
		string data = Play.Start();
		var player = Player.RealPlayer;
		// Set before the restart, so the statistics page must show them as saved and loaded. Rows
		// below the visible part are listed with "(scrolled out)".
		player.TotalTurns = 123;
		player.LongestRule = 45;
		player.TotalMoneySpend = 2500000;
		player.ConsulUsed = 6;
		player.Revolutions = 7;
		player.WarsVictored = 8;
		player.Cataclysms = 9;
		Play.Achievement("Monarch").Value = 30;
		HostGame.Pause(true);

		Play.Start(data);
		Open("StatisticButton");
		string screen = Play.Screen;
		Assert.Contains("Turns \"123\"", screen);
		Assert.Contains("Turns \"45\"", screen);
		Assert.Contains("Money \"" + Help.FormatMoney(2500000) + "\"", screen);
		Assert.Contains("Consul (scrolled out) \"6\"", screen);
		Assert.Contains("Revolutions (scrolled out) \"7\"", screen);
		Assert.Contains("WarsVictored (scrolled out) \"8\"", screen);
		Assert.Contains("Cataclysms (scrolled out) \"9\"", screen);
		// Monarch at 30 completes only itself, giving "1 / 30" out of the 30 achievements asserted
		// earlier.
		Assert.Contains("Achievements (scrolled out) \"1 / 30\"", screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AchievementsShowEachGainedOrLockedAsSaved() {
		string data = Play.Start();
		Play.Achievement("Monarch").Value = 30;
		Play.Achievement("Thinker").Value = 100;
		HostGame.Pause(true);

		Play.Start(data);
		// Thinker's goal is 500, the figure its description shows, so 100 / 500 = 0.2.
		Assert.Equal(0.2f, Play.Achievement("Thinker").Progress, 3);
		Assert.True(Play.Achievement("Monarch").Completed);
		Open("AchievementsButton");
		string screen = Play.Screen;
		var achievements = uxGameCenter.Instance.Achievements;
		for (int i = 0; i < achievements.Count; i++) {
			var a = (Achievement)achievements[i];
			// Each achievement's line, optionally marked scrolled out, is followed by an indented
			// Icon line. Only Monarch shows its own icon; every other one shows locked.
			Assert.Matches(a.Name + "( \\(scrolled out\\))?\n +Icon <" + (a.Name == "Monarch" ? "Monarch" : "locked") + ">", screen);
		}
		Assert.Contains("\"" + string.Format(LangLibrary.GetText("Ach.Thinker.Description"), Help.FormatMoney(500)) + "\"", screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void RateOpensTheStorePageOnce() {
		Play.Start();
		Open("RateButton");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<RateItDialog>());
		Play.Wait(1);
		// The store link is seen only as the OpenURL line the tap prints.
		string printed = Printed(() => Play.Tap("RateItPopup/Panel/RateButton"));
		Assert.Contains("OpenURL: " + uxAssembly.Instance.GetRateAndReviewUrl(), printed);
		Assert.True(Player.RealPlayer.IsApplicationRated);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RateItDialog>());
		// the General page, built again, has no Rate button any more
		Open("OptionsButton");
		Open("BackButton");
		Assert.Null(HostGame.Find("RateButton"));
		Play.NoScriptErrors();
	}

	[Fact]
	public void RateClosedAndMyMajestyPromotion() {
		string data = Play.Start();
		Open("RateButton");
		Play.Wait(1);
		string printed = Printed(() => Play.Tap("CloseButton"));
		Assert.DoesNotContain("OpenURL", printed);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RateItDialog>());
		Assert.False(Player.RealPlayer.IsApplicationRated);

		Play.Wait(3);
		// Following the promotion opens its app link and turns the promo flag off.
		printed = Printed(() => Play.Tap("MyMajesty"));
		Assert.Contains("OpenURL: " + uxAssembly.Instance.GetApplicationHttpUrl("com.ixlaria.mymajesty"), printed);
		Assert.False(Player.RealPlayer.EnabledMyMajestyPromo);
		Assert.Null(HostGame.Find("MyMajesty"));

		// once followed, the promotion is not shown again
		HostGame.Pause(true);
		Play.Start(data);
		Play.Wait(3);
		Assert.Null(HostGame.Find("MyMajesty"));
		Assert.NotNull(HostGame.Find("RateButton"));
		Play.NoScriptErrors();
	}

	/// <summary>
	/// Writes the JSON as one BinaryWriter string and reads it back, matching the shape Storage
	/// saves under "appconfig" as the config copy.
	/// </summary>
	class ConfigCopy : Alpha.ISerializable {
		public string Json;
		public void Serialize(BinaryWriter writer) { writer.Write(Json); }
		public void Deserialize(BinaryReader reader) { Json = reader.ReadString(); }
	}

	[Fact]
	public void RemoteConfigurationComesFromAppconfThenFromTheSavedCopy() {
		// Start from values that differ from appconf's, so after the 3 s wait true, 3 and 6 show
		// that the download was applied.
		GameConfig.CrossPromoEnabled = false;
		GameConfig.StagedInterstitialMin = 0;
		GameConfig.StagedInterstitialMax = 0;
		string data = Play.Start();
		Play.Wait(3);
		Assert.True(GameConfig.CrossPromoEnabled);
		Assert.Equal(3, GameConfig.StagedInterstitialMin);
		Assert.Equal(6, GameConfig.StagedInterstitialMax);
		Assert.NotNull(HostGame.Find("MyMajesty"));

		// a saved copy wins over appconf; the failed download changes nothing
		Storage.Save(new ConfigCopy { Json = "{\"CrossPromoEnabled\": false, \"StagedInterstitialMin\": 4}" }, "appconfig");
		// The saved copy sets only two keys. StagedInterstitialMax is not in it, so it keeps 6
		// from the first start.
		Play.Start(data);
		Play.Wait(3);
		Assert.False(GameConfig.CrossPromoEnabled);
		Assert.Equal(4, GameConfig.StagedInterstitialMin);
		Assert.Equal(6, GameConfig.StagedInterstitialMax);
		Assert.Null(HostGame.Find("MyMajesty"));
		Play.NoScriptErrors();
	}
}
