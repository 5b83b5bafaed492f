/*
 * Drives the game through the host on new or reused data folders to check quests, achievements and
 * the advisor's tutorial steps. Tests set player and session figures directly, such as answer
 * counts, reputations, turns or achievement values, then tap through a turn or call
 * QuestManager.CheckQuest. They read the results from the screen text, the player's star coins and
 * the achievement values. Restart saves through a pause and starts again on the same folder, so a
 * test that keeps its folder can check what survives. Each test ends with NoScriptErrors, so any
 * exception the engine logged fails it.
 */
using System.Collections.Generic;
using Alpha;
using Xunit;

// Jobs 16 (quests), 17 (achievement unlocked) and 18 (tutorial), and the rules they rest on.
public class ProgressTests {
	/// <summary>
	/// Read on each use, so after Restart these give whatever the new start has set.
	/// </summary>
	static Player P => Player.RealPlayer;
	static QuestManager Quests => QuestManager.Instance;

	// The app goes to the background (the player and the game are saved) and starts again.
	// A new start of the host after the player has left the game for the main menu.
	static void Restart(string data) {
		// Set before the pause, which is what saves, so the saved session says no game is in play.
		GameSession.Current.State = GameSession.States.MainMenu;
		HostGame.Pause(true);
		Play.Start(data);
	}

	// The advisor's texts as they come while the game runs; those shown with the pointing hand go to hands too.
	class Advisor {
		public readonly List<string> Said = new List<string>();
		public readonly List<string> Hands = new List<string>();

		public void Listen(float seconds) {
			// Polls every quarter second, both ends included: 16 seconds gives 65 reads. 0 gives
			// one read and a 0.25 s wait. Quarter steps add up exactly in a float, so the read at
			// t == seconds is taken.
			for (float t = 0; t <= seconds; t += 0.25f) {
				var text = HostGame.Find("Tutor/Cloud/Text");
				if (text != null) {
					string line = text.GetComponent<Alpha.TextLabel.TextLabel>().Text;
					// A text is added only when it differs from the last one heard, so a step
					// shown over many polls counts once.
					if (Said.Count == 0 || Said[Said.Count - 1] != line)
						Said.Add(line);
					// Hands keeps each text at most once, whatever its order.
					if (HostGame.Find("Hand") != null && !Hands.Contains(line))
						Hands.Add(line);
				}
				Play.Wait(0.25f);
			}
		}

		public void Tap(string name, float seconds) {
			Play.Tap(name);
			Listen(seconds);
		}
	}

	static string[] Texts(params string[] keys) {
		// Keys become the texts of the language in use, so the checks compare against exactly what
		// the tutor shows.
		return System.Array.ConvertAll(keys, k => LangLibrary.GetText("Tutorial." + k));
	}

	[Fact]
	public void QuestButtonShowsTheQuestPaysItsRewardAndANewOneComesAfterItsTimer() {
		Play.NewGame();
		Play.Tap("QuestButton");
		// Screen is the host's dump of the active objects; the checks match a label's name
		// followed by its quoted text.
		string screen = Play.Screen;
		Assert.Contains("Description \"Earn 50 gold crosses\"", screen);
		Assert.Contains("Progress \"0 / 50\"", screen);
		Assert.Contains("Reward \"Reward: +40\"", screen);
		Assert.Contains("Time \"Time left: 23:59:", screen);

		// a quest one "yes" away from done: paid when the turn's report closes, and only then
		Quests.LoadQuest(18, true);
		// 49 here and the turn's "yes" make the fiftieth, which completes quest 18.
		P.YesAnswers += 49;
		int coins = P.StarCoins;
		Play.Turn("People", "YesButton");
		screen = Play.Screen;
		Assert.Contains("Title \"Quest completed!\"", screen);
		Assert.Contains("Description \"Say \"yes\" 50 times\"", screen);
		Assert.Equal(coins + 20, P.StarCoins);
		// A second turn pays nothing more: the reward is given once.
		Play.Turn("Police", "YesButton");
		Assert.Equal(coins + 20, P.StarCoins);
		Play.Tap("QuestButton");
		Assert.Contains("Time \"Next quest in: 23:", Play.Screen);

		// the timer runs out: a new quest, and a new day to do it
		P.NextQuestTime = P.SafeUtcNow.AddSeconds(-1);
		// The seven seconds let the running game see that the quest time has passed.
		Play.Wait(7);
		Play.Tap("QuestButton");
		screen = Play.Screen;
		Assert.Contains("Title \"Quest\"", screen);
		Assert.Contains("Progress \"0 / ", screen);
		Assert.Contains("Time \"Time left: 23:59:", screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void ReachingAnAchievementsCountShowsItsDialogAndTheCountIsKept() {
		string data = Play.NewDataFolder();
		Play.NewGame(data);
		// One short of 500; the 500th count comes with the audience below, and the dialog shows
		// only then.
		AchievementProgress.IncreaseBy("Thinker", 499);
		Assert.DoesNotContain("AchievementView", Play.Screen);
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap("People");
		Play.Wait(1);
		string screen = Play.Screen;
		Assert.Contains("Title \"New achievement!\"", screen);
		Assert.Contains("Caption \"Thinker\"", screen);
		Play.Tap("ShareButton");
		Play.Tap("CloseButton");
		Play.Wait(5);
		Assert.DoesNotContain("AchievementView", Play.Screen);
		// With the dialog closed, the question still stands and is answered so the turn can end.
		Play.Tap("NoButton");
		Play.Wait(8);
		Play.Tap("ContinueButton");
		Play.Wait(3);

		Restart(data);
		Assert.Equal(500, Play.Achievement("Thinker").Value);
		Play.Tap("AchievementsButton");
		Play.Wait(1);
		Assert.Contains("Thinker\n        Icon <Thinker>", Play.Screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void EachAchievementCountsWhereItsFigureChanges() {
		var session = Play.NewGame();
		var factions = session.Factions;
		factions.Police.ActiveDisorder = new Disorder(Disorder.Types.Plot) { TurnsLeft = 5 };   // defused at the turn's end
		Play.Turn("People", "YesButton");

		// a popular passion accepted: a cross more for every faction, gold for five at ten;
		// then the turn that makes the thirtieth of the rule
		for (int i = 0; i < 5; i++)
			factions[i].Reputation = 10;
		// With the counter at its threshold, the central button brings the passion, which is
		// answered with Yes rather than a faction.
		factions.People.PopularPassion = GameConst.TURNS_TO_POPULAR_PASSION;
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap("Yes");
		Play.Wait(6);
		Play.Tap("ContinueButton");
		Play.Wait(2);
		// One short of 30, so the next turn's count both reaches it and shows its dialog.
		Play.Achievement("Monarch").Value = 29;
		Play.Turn("Rights defenders", "YesButton");

		Assert.Contains("Caption \"Monarch\"", Play.Screen);
		Assert.Equal(30, Play.Achievement("Monarch").Value);
		Assert.Equal(3, Play.Achievement("Peace").Value);
		Assert.Equal(1, Play.Achievement("Castro").Value);
		Assert.Equal(1, Play.Achievement("TrueLeader").Value);
		Assert.Equal(1, Play.Achievement("ForThePeople").Value);
		Assert.Equal(1, Play.Achievement("ForTheFreedom").Value);
		int gold = 0;
		for (int i = 0; i < 6; i++)
			gold += P.GetGoldCount(factions[i]);
		// The five factions set to ten above give at least five gold crosses; Conqueror must equal
		// the total over all six.
		Assert.True(gold >= 5);
		Assert.Equal(gold, Play.Achievement("Conqueror").Value);
		Assert.Equal(session.MoneySpend, Play.Achievement("BudgetMaster").Value);
		Play.NoScriptErrors();
	}

	[Fact]
	public void ANewPlayersFirstGameWalksThroughTheAdvisorsStepsOnce() {
		string data = Play.NewDataFolder();
		Play.Start(data);
		var advisor = new Advisor();
		advisor.Tap("Campaign", 16);
		advisor.Tap("CentralButton", 2);
		advisor.Tap("People", 10);
		advisor.Tap("YesButton", 10);
		advisor.Tap("ContinueButton", 3);
		advisor.Tap("CentralButton", 6);
		advisor.Tap("Police", 10);
		advisor.Tap("CentralButton", 1);
		// The quest button appears only once the last steps, after the purchase, are given.
		Assert.DoesNotContain("QuestButton", Play.Screen);
		advisor.Tap("BuyButton", 8);
		Assert.Contains("QuestButton", Play.Screen);
		Assert.Equal(Texts("Welcome", "About", "Money", "Turns", "Factions", "Audience", "Question", "Report",
			"SecondAudience", "Consul", "ConsulYay", "ThatIsAll", "Quests"), advisor.Said);
		Assert.Equal(Texts("Money", "Turns"), advisor.Hands);
		advisor.Tap("YesButton", 8);
		advisor.Tap("ContinueButton", 3);

		// the next game: no advice again
		int said = advisor.Said.Count;
		// Same folder: the tutorial flags were saved, so the new game gives no step.
		Restart(data);
		advisor.Tap("Campaign", 16);
		Assert.Equal(said, advisor.Said.Count);
		Play.NoScriptErrors();
	}

	[Fact]
	public void QuestsCompleteOnTheirConditionsAndPayOnce() {
		Play.NewGame();
		var factions = GameSession.Current.Factions;
		int coins = P.StarCoins;

		// gold crosses for three factions count only in the first ten turns
		Quests.LoadQuest(0, true);
		for (int i = 0; i < 3; i++) factions[i].Reputation = 12;
		// Turn 11 is past the first ten, so the quest is not completed; at 10 it is.
		GameSession.Current.Turns = 11;
		Quests.CheckQuest();
		Assert.False(Quests.QuestCompleted);
		GameSession.Current.Turns = 10;
		Quests.CheckQuest();
		Assert.True(Quests.QuestCompleted);
		Play.Wait(0.1f);
		// The short wait lets the completed quest be cleared; checking again without a quest pays
		// nothing, so the coins stay at +20.
		Assert.Null(Quests.CurrentQuest);
		Quests.CheckQuest();
		Assert.Equal(coins + 20, P.StarCoins);

		// two factions at nine gold crosses at once: one quest done, one reward
		Quests.LoadQuest(10, true);
		factions[0].Reputation = 19;
		factions[1].Reputation = 19;
		// Both factions reach nine gold crosses in one check, yet only one reward comes: +20 on
		// the earlier 20 gives +40.
		Quests.CheckQuest();
		Play.Wait(0.1f);
		Assert.Equal(coins + 40, P.StarCoins);
		Assert.Equal(2, Play.Achievement("Performer").Value);
		Play.NoScriptErrors();
	}

	[Fact]
	public void QuestProgressIsKeptAcrossRestartsAndAOneGameQuestStartsOverWithANewGame() {
		string data = Play.NewDataFolder();
		Play.Start(data);
		P.SkipTutorial();
		Quests.LoadQuest(19, true);
		P.NoAnswers += 3;
		Quests.CheckQuest();
		Restart(data);
		Assert.Equal(19, Quests.CurrentQuest.Id);
		// Progress is the current value less the value at the start; the 3 "no" answers survive
		// the restart.
		Assert.Equal(3, Quests.CurrentValue - Quests.StartingValue);

		Quests.LoadQuest(35, true);
		P.Plagues += 2;
		Quests.CheckQuest();
		Assert.Equal(2, Quests.CurrentValue - Quests.StartingValue);
		Play.Tap("Campaign");
		Play.Wait(3);
		// A new game starts quest 35's count over, so its progress goes back to 0.
		Assert.Equal(0, Quests.CurrentValue - Quests.StartingValue);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AchievementsCountUpShowOnceAndOneGameAchievementsResetOnANewGame() {
		Play.Start();
		P.SkipTutorial();
		AchievementProgress.IncreaseBy("SayNo", 14);
		AchievementProgress.IncreaseBy("Thinker", 3);
		Assert.False(Play.Achievement("SayNo").IsGained);
		// Fourteen is short; the fifteenth gains it, and its dialog follows.
		AchievementProgress.IncreaseBy("SayNo", 1);
		Assert.True(Play.Achievement("SayNo").IsGained);
		Play.Wait(2);
		Assert.Contains("Caption \"Mr. No\"", Play.Screen);
		Play.Tap("CloseButton");
		Play.Wait(1);
		Assert.True(!Play.Screen.Contains("AchievementView"), Play.Screen);
		// Counting past the goal shows no dialog again.
		AchievementProgress.IncreaseBy("SayNo", 1);
		Play.Wait(1);
		Assert.DoesNotContain("AchievementView", Play.Screen);

		Play.Tap("Campaign");
		Play.Wait(3);
		// SayNo is counted per game and goes back to 0; Thinker keeps its 3.
		Assert.Equal(0, Play.Achievement("SayNo").Value);
		Assert.Equal(3, Play.Achievement("Thinker").Value);
		Play.NoScriptErrors();
	}

	[Fact]
	public void TutorialFlagsAreSavedAndResetHintsGivesBackTheTutorialsConsulOnce() {
		string data = Play.NewDataFolder();
		Play.Start(data);
		Assert.True(P.IsMainTutorial && P.IsQuestionTutorial && P.IsConsulTutorial && P.IsQuestTutorial && P.StatueTutorial);
		int consuls = P.Consul;
		P.SkipTutorial();
		Restart(data);
		Assert.False(P.IsMainTutorial || P.IsQuestionTutorial || P.IsConsulTutorial || P.IsQuestTutorial || P.StatueTutorial);
		P.ResetTutorial();
		Assert.True(P.IsMainTutorial && P.IsReportTutorial && P.IsConsulTutorial && P.CataclysmTutorial && P.StatueTutorial);
		// Resetting gives one consul back; a second reset gives none.
		Assert.Equal(consuls + 1, P.Consul);
		P.ResetTutorial();
		Assert.Equal(consuls + 1, P.Consul);
		Play.NoScriptErrors();
	}

	[Fact]
	public void TheAdvisorSkipsOnTapOrBackAndAStepAddedAsHeLeavesIsStillGiven() {
		Play.Start();
		var advisor = new Advisor();
		advisor.Tap("Campaign", 0.5f);
		// Back while the advisor speaks skips his step instead of asking to leave the game.
		HostGame.Back();
		advisor.Listen(1.5f);
		Assert.DoesNotContain("ExitGameDialog", Play.Screen);
		advisor.Tap("Tutor", 1.5f);
		Assert.Equal(Texts("Welcome", "About", "Money"), advisor.Said);

		// the last step is tapped away; as the advisor leaves, the game asks for one more (the report's does, and waits for it)
		while (advisor.Said.Count < 6)
			advisor.Listen(0);
		advisor.Listen(0.5f);
		Play.Tap("Tutor");
		// The cloud gone and the man still there: the advisor is on his way out.
		Assert.True(HostGame.Find("Tutor/Cloud") == null && HostGame.Find("Tutor/Man") != null);
		bool done = false;
		// The step added now must still be shown, and its callback run, once he has left.
		TutorialControl.Instance.AddStep("One more thing", null, () => done = true);
		advisor.Listen(14);
		Assert.Equal("One more thing", advisor.Said[advisor.Said.Count - 1]);
		Assert.True(done);
		Play.NoScriptErrors();
	}
}
