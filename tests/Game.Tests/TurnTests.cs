using System.Linq;
using System.Text.RegularExpressions;
using Alpha;
using Xunit;

// A turn played as the host plays it: the audience, the question, the report and its fee, the consul, the statue;
// then the rules they rest on. The figures on the screen are checked against the questions file (DataBase).
public class TurnTests {
	// The audience of a faction, up to its question (the splash passed); the question shown, found by its text.
	static Question Ask(string faction) {
		Play.Tap("CentralButton");
		Play.Wait(2);
		Play.Tap(faction);
		Play.Wait(4);
		string screen = Play.Screen;
		// Single throws unless exactly one question's text is on the screen.
		return DataBase.Instance.Questions.Single(q => screen.Contains("Text \"" + LangLibrary.GetText(q.Text) + "\""));
	}

	static void Answer(string button) {
		Play.Tap(button);
		Play.Wait(5);
	}

	static void NextTurn() {
		Play.Tap("ContinueButton");
		Play.Wait(2);
	}

	// The reputation changes the report shows, in its order (Factions.ORDER).
	static int[] ReportChanges() {
		// Signed integers, in the order the report lists them.
		return Regex.Matches(Play.Screen, "Changes \"([-+]?\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	static string Money(int money) {
		return "Text \"" + Help.FormatMoney(money) + "\"";
	}

	[Fact]
	public void CampaignStartsANewGameWithItsCounters() {
		Play.Start();
		Play.Tap("Campaign");
		Play.Wait(3);
		string screen = Play.Screen;
		Assert.NotNull(Gameplay.Instance);
		Assert.Contains(Money(GameConst.STARTING_MONEY), screen);
		// The match depends on the indentation of the screen dump.
		Assert.Contains("Turns\n    Text \"0\"", screen);
		Assert.Contains("Coins\n    Text \"" + Player.RealPlayer.StarCoins + "\"", screen);
		Assert.Contains("CentralButton [Normal] <AudienceButton>", screen);
		Assert.Equal(0, GameSession.Current.Turns);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AudienceSplashQuestionAndAnswer() {
		var session = Play.NewGame();
		Play.Tap("CentralButton");
		Play.Wait(2);
		string screen = Play.Screen;
		foreach (var name in new[] { "Oligarchs", "Police", "People", "Army", "Rights defenders", "Family" })
			Assert.Contains(" " + name + " [Normal]", screen);

		Play.Tap("Army");
		Play.Wait(1);
		Assert.Contains("Header \"Army\"", Play.Screen);
		Play.Wait(3);
		screen = Play.Screen;
		var question = DataBase.Instance.Questions.Single(q => screen.Contains("Text \"" + LangLibrary.GetText(q.Text) + "\""));
		Assert.Equal((int)Faction.FactionsIds.Military, question.FactionId);
		Assert.Contains("Label \"" + LangLibrary.GetText(question.Positive.Text) + "\"", screen);
		Assert.Contains("Label \"" + LangLibrary.GetText(question.Negative.Text) + "\"", screen);

		int[] before = Play.Reputations();
		int money = session.Money, yes = Player.RealPlayer.YesAnswers, bribes = Player.RealPlayer.TotalBribes;
		Answer("YesButton");
		var answer = question.Positive;
		Assert.Equal(before.Select((r, i) => r + answer.Reputation[i]), Play.Reputations());
		Assert.Equal(money - answer.Cost, session.Money);
		Assert.Contains(Money(money - answer.Cost), Play.Screen);
		Assert.Equal(yes + 1, Player.RealPlayer.YesAnswers);
		// Only an answer that costs money counts as a bribe.
		Assert.Equal(bribes + (answer.Cost > 0 ? 1 : 0), Player.RealPlayer.TotalBribes);
		Assert.Contains(question.Id, session.RemovedQuestions);
		Assert.Same(session.Factions.Military, session.LastAudienceFaction);
		Play.NoScriptErrors();
	}

	[Fact]
	public void ReportShowsEachChangeGoldJailAndTheFeeThenTheNextTurn() {
		var session = Play.NewGame();
		var police = session.Factions.Police;
		var people = session.Factions.People;
		// At 10, the police's two crosses from this answer land above ten and turn gold.
		police.Reputation = 10;
		people.SetJailed();
		int gold = Player.RealPlayer.GetGoldCount(police);

		var question = Ask("Police");
		int money = session.Money;
		Answer("YesButton");
		var answer = question.Positive;
		// the jailed people do not move; the police's two crosses above ten are gold
		int[] expected = Factions.ORDER.Select(id => id == people.Id ? 0 : answer.Reputation[id]).ToArray();
		Assert.Equal(expected, ReportChanges());
		// Two gold bonuses, less the cost of keeping the people jailed.
		int fee = GameConst.DEFAULT_FEE + 2 * GameConst.GOLD_CROSS_BONUS - GameConst.JAIL_SPENDINGS;
		Assert.Equal(fee, session.Fee);
		Assert.Contains("Fee \"" + Help.FormatMoney(fee) + "\"", Play.Screen);
		Assert.Equal(12, police.Reputation);
		Assert.Equal(5, people.Reputation);
		Assert.Equal(gold + 2, Player.RealPlayer.GetGoldCount(police));

		NextTurn();
		// The fee is paid only when the next turn starts, then goes back to the default.
		Assert.Equal(money - answer.Cost + fee, session.Money);
		Assert.Equal(GameConst.DEFAULT_FEE, session.Fee);
		Assert.Equal(1, session.Turns);
		Assert.Equal(3, people.Jailed);
		string screen = Play.Screen;
		Assert.Contains(Money(session.Money), screen);
		Assert.Contains("Turns\n    Text \"1\"", screen);
		Assert.Contains("CentralButton [Normal] <AudienceButton>", screen);

		// a fee that comes out positive is made of the gold bonuses, already counted as money earned where shown
		session.Factions.ForEach(f => f.Reputation = f == people ? f.Reputation : 13);
		int income = Player.RealPlayer.TotalMoneyIncome;
		Ask("Army");
		Answer("NoButton");
		// Each cross above the max level earns one bonus, counted after the answer.
		int bonus = Play.Reputations().Where(r => r > GameConst.REPUTATION_MAX_LEVEL).Sum(r => GameConst.GOLD_CROSS_BONUS * (r - GameConst.REPUTATION_MAX_LEVEL));
		Assert.True(session.Fee > 0);
		NextTurn();
		// Income grows by the gold bonuses alone, not by the whole fee.
		Assert.Equal(income + bonus, Player.RealPlayer.TotalMoneyIncome);
		Play.NoScriptErrors();
	}

	[Fact]
	public void ConsulShowsWhatEachAnswerPleasesOrIsBoughtWithStarCoins() {
		Play.NewGame();
		var player = Player.RealPlayer;
		int consuls = player.Consul;
		var question = Ask("Police");
		Play.Tap("CentralButton");
		Play.Wait(1);
		Play.Tap("BuyButton");
		Play.Wait(2);
		Assert.Equal(consuls - 1, player.Consul);
		// The first consul use is counted once.
		Assert.Equal(1, player.ConsulUsed);
		Assert.Contains("StatusText \"" + (consuls - 1) + "\"", Play.Screen);
		// each answer's hint: the factions it pleases, by how much
		foreach (var (hint, answer) in new[] { ("YesHint", question.Positive), ("NoHint", question.Negative) }) {
			var shown = HostGame.Find(hint).GetComponentsInChildren<ReputationIcon>().Select(i => int.Parse(i.name)).OrderBy(i => i);
			// Each icon is named after a faction index. Only positive changes are hinted, compared
			// in index order.
			Assert.Equal(Enumerable.Range(0, 6).Where(i => answer.Reputation[i] > 0), shown);
		}
		Answer("NoButton");
		NextTurn();

		// none left: a pack is bought with star coins, then one is used
		player.Consul = 0;
		int coins = player.StarCoins;
		Ask("Army");
		Play.Tap("CentralButton");
		Play.Wait(1);
		Assert.Contains("PurchaseDialog", Play.Screen);
		Play.Tap("BuyButton");
		Play.Wait(3);
		Assert.Equal(coins - GameConst.STARS_FOR_CONSUL, player.StarCoins);
		Assert.Equal(GameConst.CONSULS_IN_PACK, player.Consul);
		Play.Tap("BuyButton");
		Play.Wait(2);
		Assert.Equal(GameConst.CONSULS_IN_PACK - 1, player.Consul);
		Assert.NotNull(HostGame.Find("YesHint"));
		Play.NoScriptErrors();
	}

	[Fact]
	public void StatueGrowsWithTheTurns() {
		var session = Play.NewGame();
		// Set to 4 so that the turn played makes 5.
		session.Turns = 4;
		Play.Turn("Police", "NoButton");
		// turn 5: the statue's first level (its hook grows with the levels), first rank
		Assert.Equal(5, session.Turns);
		string screen = Play.Screen;
		Assert.Contains("Statue <Statue1>", screen);
		Assert.Equal(3, HostGame.Find("HookRoot").transform.childCount);

		// beside the audience's central button; a hundred turns later the statue is of the next rank
		Play.Tap("CentralButton");
		Play.Wait(2);
		Assert.DoesNotContain("Statue <", Play.Screen);
		// Set without playing turns, so the statue button shows the next rank at once.
		session.Turns = 100;
		Play.Tap("StatueButton");
		Play.Wait(2);
		screen = Play.Screen;
		Assert.Contains("Statue <Statue2>", screen);
		Assert.Contains("OldStatue <Statue1>", screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void ReputationsAreClampedAndAnOverflowBlowsTheFactionUp() {
		var session = Play.NewGame();
		var police = session.Factions.Police;
		var rights = session.Factions.RightDefenders;
		// One below the doubled maximum: the answer's gain is clamped there, and the rights
		// defenders' loss stops at 0.
		police.Reputation = GameConst.REPUTATION_MAX_TWICE - 1;
		rights.Reputation = 0;
		var question = Ask("Police");
		Assert.True(question.Positive.Reputation[rights.Id] < 0);
		Answer("YesButton");
		Assert.Equal(GameConst.REPUTATION_MAX_TWICE, police.Reputation);
		Assert.Equal(0, rights.Reputation);
		// (after the achievement its crosses earn)
		Play.Tap("PopupDialog/CloseButton");
		Play.Wait(3);
		Assert.Contains("RevolutionMessage", Play.Screen);
		// Disabled: the game cannot go on after the faction blows up.
		Assert.Contains("ContinueButton [Disabled]", Play.Screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AnsweredQuestionsAreRemovedUntilTheFactionsListIsSpent() {
		var session = Play.NewGame();
		// Faction id 0 is the police here. All but the first are marked asked, so only police[0]
		// can come up.
		var police = DataBase.Instance.Questions.Where(q => q.FactionId == 0 && q.Type == Question.Types.Audience).Select(q => q.Id).ToList();
		session.RemovedQuestions.AddRange(police.Skip(1));
		var question = Ask("Police");
		Assert.Equal(police[0], question.Id);
		Answer("NoButton");
		NextTurn();
		Play.Turn("Army", "NoButton");
		// every police question asked: the list starts again
		Assert.Contains(Ask("Police").Id, police);
		Play.NoScriptErrors();
	}

	[Fact]
	public void MoneyIsNeverPaidTwice() {
		var session = Play.NewGame();
		// Kept so the game restarts on the same saved data.
		string data = UnityEngine.Application.persistentDataPath;
		session.Factions.Police.Reputation = 9;
		int gold = Player.RealPlayer.GetGoldCount(session.Factions.Police);

		// a costly answer tapped twice is paid once
		var question = DataBase.Instance.Questions.Find(q => q.Id == 1096);
		// With these two marked asked, 1096 is the question the police ask.
		session.RemovedQuestions.AddRange(new[] { 1097, 1098 });
		Assert.Equal(question, Ask("Police"));
		int money = session.Money;
		var yes = HostGame.Find("YesButton");
		// Two taps before any wait, so both reach the button before the answer is taken.
		TouchScript.TouchManager.Tap(yes);
		TouchScript.TouchManager.Tap(yes);
		Play.Wait(7);
		Assert.Equal(money - question.Positive.Cost, session.Money);
		Assert.Equal(question.Positive.Cost, session.MoneySpend);
		// one gold cross above ten: its bonus once
		int fee = GameConst.DEFAULT_FEE + GameConst.GOLD_CROSS_BONUS;
		Assert.Equal(fee, session.Fee);
		Assert.Equal(gold + 1, Player.RealPlayer.GetGoldCount(session.Factions.Police));

		// the report brought back after the app was left: the fee is not counted again
		HostGame.Pause(true);
		Play.Quit();
		Play.Start(data);
		Play.Wait(3);
		session = GameSession.Current;
		Assert.Contains("Fee \"" + Help.FormatMoney(fee) + "\"", Play.Screen);
		NextTurn();
		Assert.Equal(money - question.Positive.Cost + fee, session.Money);
		// The fee counts against the money spent, so it is taken off MoneySpend once.
		Assert.Equal(question.Positive.Cost - fee, session.MoneySpend);
		Assert.Equal(1, session.Turns);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AConsulIsSpentOnlyWhenUsed() {
		Play.NewGame();
		var player = Player.RealPlayer;
		int consuls = player.Consul;
		Ask("Police");
		// closing the dialog spends none
		Play.Tap("CentralButton");
		Play.Wait(1);
		Play.Tap("CloseButton");
		Play.Wait(2);
		Assert.Equal(consuls, player.Consul);
		Assert.Null(HostGame.Find("YesHint"));
		Play.NoScriptErrors();
	}
}
