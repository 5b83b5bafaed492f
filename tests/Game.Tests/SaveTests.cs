using System;
using Alpha;
using UnityEngine;
using Xunit;

// Going to the background and coming back, quitting and starting again on the same data folder; the back key.
public class SaveTests {
	static void Back() {
		// One second so a closing dialog is gone before the screen is checked.
		HostGame.Back();
		Play.Wait(1);
	}

	// Job 19: pause saves the player and the game; a new start (after the process was ended in the background, or after quit)
	// reads them back and brings the game back on the screen it stood on.
	[Fact]
	public void PauseAndQuitSaveAndANewStartBringsTheGameBack() {
		string data = Play.Start();
		Player player = Player.RealPlayer;
		player.SkipTutorial();
		player.MusicEnabled = false;
		Play.Tap("Campaign");
		Play.Wait(3);
		GameSession.Current.Turns = 3;
		GameSession.Current.Money = 777000;
		player.TotalTurns = 3;
		int quest = QuestManager.Instance.CurrentQuest.Id;
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap("Police");
		Play.Wait(4);
		string question = Play.Text("Question/Text");

		HostGame.Pause(true);
		// The pause records the play time into the player.
		Assert.True(player.InGameTicks > 0);

		// the process ends in the background; the host starts again
		Play.Start(data);
		Play.Wait(3);
		GameSession session = GameSession.Current;
		Assert.True(Gameplay.Instance != null);
		Assert.Equal(GameSession.States.Audience, session.State);
		Assert.Equal(new[] { 3, 777000 }, new[] { session.Turns, session.Money });
		Assert.Equal(question, Play.Text("Question/Text"));
		Assert.Equal(3, Player.RealPlayer.TotalTurns);
		Assert.True(SoundManager.Instance.MuteMusic);
		Assert.Equal(quest, QuestManager.Instance.CurrentQuest.Id);

		// answered: the report; quit, start again: the report is back
		Play.Tap("NoButton");
		Play.Wait(5);
		Assert.Equal(GameSession.States.Report, GameSession.Current.State);
		Play.Quit();
		Play.Start(data);
		Play.Wait(3);
		Assert.Equal(GameSession.States.Report, GameSession.Current.State);
		Assert.Contains(" ContinueButton", Play.Screen);

		// between two turns: the next turn's audience is offered again
		Play.Tap("ContinueButton");
		Play.Wait(3);
		Play.Quit();
		Play.Start(data);
		Play.Wait(3);
		// Continue after turn 3's report makes turn 4, and that is what is saved.
		Assert.Equal(4, GameSession.Current.Turns);
		Assert.Contains("CentralButton [Normal] <AudienceButton>", Play.Screen);
		Play.NoScriptErrors();
	}

	// Job 19: coming back from the background, the quest whose time is up gives way to a new one, shown at once.
	[Fact]
	public void ResumeRefreshesTheQuest() {
		Play.Start();
		Player player = Player.RealPlayer;
		player.SkipTutorial();
		// A minute in the past; pause and resume must replace the quest and set a new timer about
		// a day ahead.
		player.NextQuestTime = player.SafeUtcNow.AddMinutes(-1);
		HostGame.Pause(true);
		HostGame.Pause(false);
		Assert.True(player.NextQuestTime > player.SafeUtcNow.AddHours(23));
		Assert.True(QuestControl.Instance.ContentVisible);
		Assert.Contains(" QuestPanel", Play.Screen);
		Play.NoScriptErrors();
	}

	// The reminders the game asks for, in the place of the notifications stand-in (which keeps none).
	class Reminders : uxLib.LocalNotifications {
		public readonly System.Collections.Generic.Dictionary<string, DateTime> Dates = new System.Collections.Generic.Dictionary<string, DateTime>();
		public override void Init() { }
		public override bool IsInited => true;
		public override bool IsSupported => true;
		/// <summary>
		/// Dates are keyed by id, so asking again for the same reminder replaces its date.
		/// </summary>
		public override void ScheduleNotification(uxLib.LocalNotification notification, DateTime date) { Dates[notification.Id] = date; }
		public override void UnscheduleNotification(string id) { Dates.Remove(id); }
		public override void UnscheduleAllNotifications() { Dates.Clear(); }
		public override int ScheduledNotificatonsCount => Dates.Count;
	}

	// Job 19: going to the background asks for the daily reminder at nine in the evening of the player's own day,
	// here in a time zone whose date is not the UTC date.
	[Fact]
	public void PauseSetsTheDailyReminderOnTheLocalDay() {
		// The private static instance is swapped for Reminders and set back to null in the
		// finally.
		var instance = typeof(uxLib.LocalNotifications).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		var reminders = new Reminders();
		// Etc/GMT signs are inverted: GMT-14 is UTC+14 and GMT+12 is UTC−12. At 15:00 UTC, +14
		// gives 05:00 of the next day; at 08:00 UTC, −12 gives 20:00 of the day before.
		Environment.SetEnvironmentVariable("TZ", DateTime.UtcNow.Hour >= 12 ? "Etc/GMT-14" : "Etc/GMT+12");
		// The cached zone is dropped so that TimeZoneInfo.Local reads TZ again, here and after it
		// is cleared.
		TimeZoneInfo.ClearCachedData();
		try {
			Play.Start();
			instance.SetValue(null, reminders);
			HostGame.Pause(true);
			DateTime now = DateTime.Now;
			Assert.NotEqual(DateTime.UtcNow.Date, now.Date);
			// 21:00 of the local day, or of the next day from 21:00 on.
			Assert.Equal(now.Date.AddHours(21).AddDays(now.Hour >= 21 ? 1 : 0), reminders.Dates["Notify.Daily"]);
		}
		finally {
			instance.SetValue(null, null);
			Environment.SetEnvironmentVariable("TZ", null);
			TimeZoneInfo.ClearCachedData();
		}
		Play.NoScriptErrors();
	}

	// Job 20 on the main menu: back closes the open dialog (only it), and then the page goes back to General
	// (a page alone: MainMenuTests).
	[Fact]
	public void BackOnTheMainMenu() {
		Play.Start();
		Play.Tap("RateButton");
		Play.Wait(1);
		Assert.Contains(" RateItPopup", Play.Screen);
		Back();
		Assert.DoesNotContain(" RateItPopup", Play.Screen);
		Assert.Contains(" Campaign", Play.Screen);

		// the waiting dialog keeps the key while the store is asked; its answer shown, back closes it, the page stays
		Play.Tap("OptionsButton");
		Play.Wait(1);
		Play.Tap("RestoreButton");
		// Back pressed right after the restore, while the store is asked, is kept by the waiting
		// dialog.
		Back();
		Assert.Contains(" WaitingDialog", Play.Screen);
		Assert.Contains(" RestoreButton", Play.Screen);
		Play.Wait(5);
		Back();
		Assert.DoesNotContain(" WaitingDialog", Play.Screen);
		Assert.Contains(" RestoreButton", Play.Screen);
		Back();
		Assert.Contains(" Campaign", Play.Screen);
		Play.NoScriptErrors();
	}

	// Job 20 in play: back asks to leave the game; back closes that dialog, and a dialog shown over another;
	// yes ends the game.
	[Fact]
	public void BackInPlay() {
		Play.NewGame();
		Back();
		Assert.Contains(" ExitGameDialog", Play.Screen);
		Back();
		Assert.DoesNotContain(" ExitGameDialog", Play.Screen);

		// no consuls, a star coin too few: the consul offer, then the black market over it, nothing taken nor given;
		// back closes both
		Player.RealPlayer.Consul = 0;
		// One coin short, so the consul cannot be bought and the black market opens instead.
		Player.RealPlayer.StarCoins = GameConst.STARS_FOR_CONSUL - 1;
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap("Oligarchs");
		Play.Wait(4);
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap("BuyButton");
		Play.Wait(2);
		Assert.Contains(" BlackMarketDialog", Play.Screen);
		Assert.Equal(0, Player.RealPlayer.Consul);
		Assert.Equal(GameConst.STARS_FOR_CONSUL - 1, Player.RealPlayer.StarCoins);
		Assert.Null(HostGame.Find("YesHint"));
		Back();
		Assert.Contains(" PurchaseDialog", Play.Screen);
		Back();
		Assert.DoesNotContain(" PurchaseDialog", Play.Screen);

		Back();
		Assert.Contains(" ExitGameDialog", Play.Screen);
		Play.Tap("Yes");
		Play.Wait(4);
		Assert.Contains(" ResultControl", Play.Screen);
		Play.NoScriptErrors();
	}

	class Catcher : MonoBehaviour, IBackCatcher {
		public int Calls;
		public System.Action OnBackButtonPressed {
			// Every read of the property hands out a new lambda, and every call of it counts.
			get { return () => Calls++; }
		}
	}

	// A catcher destroyed without being freed is passed over: the one before answers. (The last one answering,
	// a busy one keeping the key and a freed one: BackOnTheMainMenu and BackInPlay, through the game's dialogs.)
	[Fact]
	public void ADestroyedBackCatcherIsPassedOver() {
		Play.Start();
		BackButtonHelper helper = BackButtonHelper.Instance;
		Catcher first = new GameObject("first").AddComponent<Catcher>();
		Catcher gone = new GameObject("gone").AddComponent<Catcher>();
		helper.Add(first);
		helper.Add(gone);
		// Destroyed without being removed from the helper, so the helper still holds it.
		UnityEngine.Object.DestroyImmediate(gone.gameObject);
		helper.InvokeNextCatcher();
		Assert.Equal(1, first.Calls);
	}

	// Everything the session holds comes back from its file.
	[Fact]
	public void ASavedSessionIsReadBackWhole() {
		Play.Start();
		GameSession saved = GameSession.Current;
		saved.Turns = 12;
		// Negative money and fee check that the sign survives the file.
		saved.Money = -250000;
		saved.Fee = -130000;
		saved.MoneySpend = 4200000;
		saved.Disasters.War.IsActive = true;
		saved.Disasters.War.SafeZone = 3;
		saved.Disasters.Cataclysm.Parameter = 1;
		saved.Factions.Police.Reputation = 4;
		saved.Factions.Police.ActiveDisorder = new Disorder(Disorder.Types.Plot) { TurnsLeft = 2 };
		saved.Factions.Mafia.Jailed = 3;
		saved.LastAudienceFaction = saved.Factions.Military;
		saved.SecurityBought = true;
		saved.Defeated = true;
		saved.NeedToCheckEvents = true;
		saved.RemovedQuestions.Add(1051);
		saved.Marks.Add("Mark.Thief");
		saved.State = GameSession.States.Passion;
		saved.AddValue("Faction", 2);
		saved.AddValue("Who", 4);
		// A null value is saved and must come back as null.
		saved.AddValue("IsPlague", null);
		saved.Save();

		// A fresh session in Current, so Load reads from the file and not from memory.
		GameSession session = GameSession.Current = new GameSession();
		Assert.True(session.Load());
		Assert.Equal(new[] { 12, -250000, -130000, 4200000 }, new[] { session.Turns, session.Money, session.Fee, session.MoneySpend });
		Assert.True(session.Disasters.War.IsActive);
		Assert.Equal(3f, session.Disasters.War.SafeZone);
		Assert.Equal(1, session.Disasters.Cataclysm.Parameter);
		Assert.Equal(4, session.Factions.Police.Reputation);
		Assert.Equal(Disorder.Types.Plot, session.Factions.Police.ActiveDisorder.Type);
		Assert.Equal(2, session.Factions.Police.ActiveDisorder.TurnsLeft);
		Assert.Equal(3, session.Factions.Mafia.Jailed);
		// The faction must be the new session's own object, not a copy.
		Assert.Same(session.Factions.Military, session.LastAudienceFaction);
		Assert.True(session.SecurityBought && session.Defeated && session.NeedToCheckEvents);
		Assert.Equal(new[] { 1051 }, session.RemovedQuestions);
		Assert.Equal(new[] { "Mark.Thief" }, session.Marks);
		Assert.Equal(GameSession.States.Passion, session.State);
		Assert.Equal(2, (int)session.StateValues["Faction"].Value);
		Assert.Equal(4, (int)session.StateValues["Who"].Value);
		Assert.Null(session.StateValues["IsPlague"]);
	}

	// No game in play: without a save, or with one made on the main menu, the start stays on the main menu,
	// and Campaign starts a new game.
	[Fact]
	public void WithNoGameInPlayTheStartStaysOnTheMainMenu() {
		string data = Play.Start();
		// A new folder has no save, so Load fails and the defaults stay: 0 turns and
		// GameConst.DEFAULT_FEE.
		Assert.False(GameSession.Current.Load());
		Assert.Equal(new[] { 0, GameConst.DEFAULT_FEE }, new[] { GameSession.Current.Turns, GameSession.Current.Fee });

		GameSession.Current.Turns = 5;
		HostGame.Pause(true);
		Play.Start(data);
		Play.Wait(2);
		// The turns saved on the main menu are read back, but no game is put in play.
		Assert.Equal(5, GameSession.Current.Turns);
		Assert.True(Gameplay.Instance == null);
		Play.Tap("Campaign");
		Play.Wait(3);
		Assert.True(Gameplay.Instance != null);
		// Campaign starts over from 0 turns.
		Assert.Equal(0, GameSession.Current.Turns);
		Play.NoScriptErrors();
	}

	// The clock guard: a clock set back behind the time last seen does not take the game back in time, across starts too.
	[Fact]
	public void TheClockGuardHoldsAcrossStarts() {
		string data = Play.Start();
		Play.Quit();
		// A day ahead, written to the player file after the quit so that the next start reads it.
		DateTime seen = DateTime.UtcNow.AddDays(1);
		Player.RealPlayer.DataRoot.SetInt64("Player.LastDateTime", seen.Ticks, true);
		Storage.Save((DataTree)Player.RealPlayer.DataRoot, Player.FILE_NAME);

		Play.Start(data);
		// The clock is behind the time last seen, so the game time is held exactly at that time.
		Assert.Equal(seen.Ticks, Player.RealPlayer.SafeUtcNow.Ticks);

		// the clock gone past the time last seen: it is taken
		Play.Quit();
		Player.RealPlayer.DataRoot.SetInt64("Player.LastDateTime", DateTime.UtcNow.AddDays(-1).Ticks, true);
		Storage.Save((DataTree)Player.RealPlayer.DataRoot, Player.FILE_NAME);
		Play.Start(data);
		// Within a minute of the real clock, since the clock is now past the time last seen.
		Assert.True((DateTime.UtcNow - Player.RealPlayer.SafeUtcNow).Duration() < TimeSpan.FromMinutes(1));
	}
}
