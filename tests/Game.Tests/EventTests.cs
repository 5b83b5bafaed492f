using System;
using System.Reflection;
using Alpha;
using uxLib.GameCenter;
using UnityEngine;
using Xunit;
using Random = System.Random;

// Disorders, disasters and the revolution (jobs 10, 11, 13): played through the game as the host starts it,
// from a state set on the game's own session before the turn where play would take too long.
public class EventTests : IDisposable {
	// The game's dice (Help.Random): a fixed roll makes the chance events come, or not, when the test needs.
	class Dice : Random {
		public double Roll;
		public Dice(double roll) { Roll = roll; }
		/// <summary>
		/// Every draw built on Sample gives Roll. At 0 chance events come; at 0.99 they stay away
		/// unless a chance is raised (ChanceToRoll = 1 below).
		/// </summary>
		protected override double Sample() { return Roll; }
	}

	static Dice SetDice(double roll) {
		var dice = new Dice(roll);
		// Help's private static _random is set by name, so renaming it breaks these tests only
		// when they run, not when they build.
		typeof(Help).GetField("_random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dice);
		return dice;
	}

	// the other tests get the game's own dice back
	public void Dispose() {
		typeof(Help).GetField("_random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// A new game, the tutorial already done; the dice roll high (no chance event) unless a test says otherwise.
	static GameSession NewGame(out Dice dice) {
		var session = Play.NewGame();
		// The dice are set after NewGame, so the game's own start is not rolled with them.
		dice = SetDice(0.99);
		return session;
	}

	// Audience of the turn with its events due.
	static void Audience(float wait = 2) {
		// Forces the event check at this audience, whatever the game had set.
		GameSession.Current.NeedToCheckEvents = true;
		Play.Tap("CentralButton");
		Play.Wait(wait);
	}

	// A faction received, its first answer given, the report read to its end and the next turn begun.
	static void Answer(string faction, string answer = "YesButton") {
		Play.Tap(faction);
		Play.Wait(4);
		Play.Tap(answer);
		Play.Wait(5);
		Continue();
	}

	static void Continue() {
		Play.Tap("ContinueButton");
		Play.Wait(2);
	}

	// the reason lit in the "why" dialog
	static int WhyReason() {
		var items = HostGame.Find("Items").transform;
		for (int i = 0; i < items.childCount; i++)
			if (items.GetChild(i).GetComponent<KSlicedSprite>().Color == Palette.SecurityYellow)
				return i;
		return -1;
	}

	#region jobs

	[Fact]
	public void Job10_PlotJailRevengeAndSecurity() {
		var session = NewGame(out var dice);
		var police = session.Factions.Police;
		police.Reputation = 3;
		// Reputation 3 is in the red zone, and TurnsLeft 0 makes the plot come at this audience.
		police.ActiveDisorder = new Disorder(Disorder.Types.Plot) { TurnsLeft = 0 };

		// the plot's time has come: its splash, then the plotters' question; No jails them
		Audience(1);
		Assert.Contains("Header \"Plot\"", Play.Screen);
		Play.Wait(3);
		Play.Tap("NoButton");
		Play.Wait(5);
		// Jailed starts at 4 and drops to 3 when the next turn starts (see the check after
		// Continue).
		Assert.Equal(4, police.Jailed);
		Assert.Null(police.ActiveDisorder);
		Assert.Contains("<ReportJail>", Play.Screen);
		Assert.Equal(0, police.Warnings);                          // jailed, its reputation stays: no warning
		Assert.Null(session.LastAudienceFaction);
		Continue();
		Assert.Equal(3, police.Jailed);
		Assert.Equal(1, Player.RealPlayer.TotalJails);

		// freed at the end of the term, the faction seeks revenge
		police.Jailed = 1;
		Audience();
		Assert.Contains("Police [Disabled]", Play.Screen);
		Play.Tap("Police");                                        // a jailed faction is not received
		Assert.DoesNotContain("Splash", Play.Screen);
		Answer("Oligarchs");
		// 0 marks the turn the faction is freed, and its revenge attempt starts then.
		Assert.Equal(0, police.Jailed);
		Assert.Equal(Disorder.Types.Attempt, police.ActiveDisorder.Type);

		// the attempt waits: the advisor tells of the security button at the price it charges in star coins
		Player.RealPlayer.AttemptTutorial = Player.RealPlayer.BuySecurityTutorial = true;
		Audience();
		Assert.Contains("<AttemptIcon>", Play.Screen);
		Play.Wait(1);
		Assert.Contains("Text \"Hire bodyguards for " + GameConst.STARS_FOR_SECURITY + " star coins", Play.Screen);
		Play.Wait(4);
		Play.Tap("SecurityButton");
		Play.Wait(1);
		Play.Tap("BuyButton");
		Play.Wait(2);
		Assert.True(session.SecurityBought);
		// The security is paid once, from the starting coins.
		Assert.Equal(GameConst.STARTING_COINS - GameConst.STARS_FOR_SECURITY, Player.RealPlayer.StarCoins);
		Assert.Contains("<LSecurity>", Play.Screen);
		Answer("People");

		// it strikes: the security gives its life, the rule goes on to the next turn
		dice.Roll = 0;
		int turns = session.Turns;
		Audience(1);
		Assert.Contains("Header \"Assassination\"", Play.Screen);
		Play.Wait(3);
		Assert.False(session.SecurityBought);
		Assert.DoesNotContain("<LSecurity>", Play.Screen);
		Assert.Equal(1, Player.RealPlayer.SecurityKilled);
		Assert.Equal(1, Play.Achievement("StoneWall").Value);
		Assert.Equal(1, Player.RealPlayer.AttempAvoided);
		Assert.Equal(turns + 1, session.Turns);
		Assert.Contains("<AudienceButton>", Play.Screen);
		Play.NoScriptErrors();
	}

	[Fact]
	public void Job11_WarVictoryCataclysmAndPassion() {
		var session = NewGame(out var dice);
		var war = session.Disasters.War;
		var cataclysm = session.Disasters.Cataclysm;
		// Turns at AvailableFromTurn and SafeZone 0 make the war possible now; dice 0 then brings
		// it.
		session.Turns = war.AvailableFromTurn;
		war.SafeZone = 0;
		session.Factions.Military.Jailed = 0;                      // out of jail last turn, no attempt: free

		// the war comes: its dialog, then the report where the army takes up its weapons; it costs every turn
		dice.Roll = 0;
		Audience();
		Assert.Contains("Title \"WAR\"", Play.Screen);
		Play.Tap("Yes");
		Play.Wait(6);
		Assert.Contains("WarMilitary", Play.Screen);
		Assert.True(war.IsActive);
		Assert.Equal(GameConst.DEFAULT_FEE + war.Spendings, session.Fee);
		Assert.Equal(5, session.Factions.Military.Reputation);
		int money = session.Money;
		Continue();
		// Continue starts the next turn, which pays the fee, the war's spendings included, once.
		Assert.Equal(money + GameConst.DEFAULT_FEE + war.Spendings, session.Money);
		Assert.Contains("<BombShadow>", Play.Screen);

		// the army at ten weapons wins it: victory, then +1 to every faction but the army
		session.Factions.Military.Reputation = 10;
		var before = Play.Reputations();
		Audience();
		Assert.Contains("Title \"VICTORY!\"", Play.Screen);
		Play.Wait(9);
		Assert.False(session.Disasters.War.IsActive);
		Assert.Equal(1, Player.RealPlayer.WarsVictored);
		// The order is that of Play.Reputations, Police first. Index 1 is the army, the one
		// faction not raised.
		Assert.Equal(new[] { 1, 0, 1, 1, 1, 1 }, Diff(before, Play.Reputations()));
		Continue();

		// a cataclysm: its dialog, then its report: gold crosses gone, then -1 to every faction
		session.Disasters.Cataclysm.SafeZone = 0;
		session.Factions.People.Reputation = 12;
		before = Play.Reputations();
		dice.Roll = 0;
		Audience();
		Assert.Contains("Title \"CATACLYSM\"", Play.Screen);
		Assert.True(session.Disasters.Cataclysm.IsActive);
		Play.Wait(9);
		Assert.Equal(1, Player.RealPlayer.Cataclysms);
		// 12 loses its two points above 10 (its gold crosses), then 1 more, which gives 9.
		Assert.Equal(9, session.Factions.People.Reputation);
		Assert.Equal(before[0] - 1, session.Factions.Police.Reputation);
		Assert.Contains("Changes \"-1\"", Play.Screen);
		Continue();
		Assert.Contains("Clouds", Play.Screen);

		// popular passion for a faction adored ten turns: accepted, +1 to every faction
		dice.Roll = 0.99;
		var people = session.Factions.People;
		people.Reputation = 11;
		people.PopularPassion = GameConst.TURNS_TO_POPULAR_PASSION;
		before = Play.Reputations();
		Audience();
		Assert.Contains("Title \"Popular passion\"", Play.Screen);
		Play.Tap("Yes");
		Play.Wait(6);
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Diff(before, Play.Reputations()));
		// Accepting takes the counter back by POPULAR_PASSION_ROLLBACK.
		Assert.Equal(GameConst.TURNS_TO_POPULAR_PASSION - GameConst.POPULAR_PASSION_ROLLBACK, people.PopularPassion);
		Assert.Equal(1, Player.RealPlayer.PopularPassionsAccepted);
		Continue();
		Play.NoScriptErrors();
	}

	[Fact]
	public void Job13_RevolutionWhyResultShareAgainAndMenu() {
		var session = NewGame(out var dice);
		// 12 turns is the number the result, the longest rule and the leaderboard must each show.
		session.Turns = 12;
		var police = session.Factions.Police;
		police.Reputation = 2;
		police.ActiveDisorder = new Disorder(Disorder.Types.Revolution) { TurnsLeft = 0 };

		// the people's hand, the revolution dialog and why
		Audience(1);
		Assert.Contains("Header \"Revolution\"", Play.Screen);
		Play.Wait(2);
		Assert.Contains("RevolutionMessage", Play.Screen);
		Play.Tap("WhyButton");
		Play.Wait(2);
		Assert.Equal((int)RevolutionReason.RedZone, WhyReason());
		Play.Tap("OkButton");
		Play.Wait(5);

		// the result: the rule's turns and money spent (none paid: the last turn's fee is not), its marks; the leaderboard score
		string screen = Play.Screen;
		Assert.Contains("Title \"The end of an era\"", screen);
		Assert.Contains("Turns \"12\"", screen);
		Assert.Contains("Money \"0\"", screen);
		Assert.Contains("Element0 \"Left no trace in history\"", screen);
		Assert.Equal(1, Player.RealPlayer.Revolutions);
		Assert.Equal(12, Player.RealPlayer.LongestRule);
		Assert.Equal(12, uxGameCenter.Instance.Leaderboards.Find(uxAssembly.Instance.LeaderboardID_Turns).Score);
		Assert.Equal(GameSession.States.Result, session.State);

		// share through the sharing stand-in, then play again (rate and no-ads offers closed on the way)
		Play.Tap("Facebook");
		Play.Wait(1);
		Assert.Contains("Facebook [Normal]", Play.Screen);
		Play.Tap("AgainButton");
		Play.Wait(2);
		Play.Tap("CloseButton");
		Play.Wait(2);
		Play.Tap("CloseButton");
		Play.Wait(4);
		// Playing again makes a new session that starts at turn 0.
		Assert.NotSame(session, GameSession.Current);
		Assert.Equal(0, GameSession.Current.Turns);
		Assert.Contains("<AudienceButton>", Play.Screen);

		// this rule ends at once by the exit dialog: nothing spent, its fee unpaid; then the main menu
		HostGame.Back();
		Play.Wait(1);
		Play.Tap("Buttons/Yes");
		Play.Wait(5);
		Assert.Contains("Money \"0\"", Play.Screen);
		Play.Tap("MenuButton");
		Play.Wait(2);
		Play.Tap("CloseButton");
		Play.Wait(2);
		Play.Tap("CloseButton");
		Play.Wait(4);
		Assert.Contains("Campaign", Play.Screen);
		Play.NoScriptErrors();
	}
	#endregion

	#region rules

	[Fact]
	public void DisordersStartAndEndWithTheTurns() {
		var session = NewGame(out var dice);
		var f = session.Factions;
		f.Riches.Reputation = 3;                                   // falls into the red zone: a plot starts
		f.Police.Reputation = 4;                                   // back to 4: its plot is removed
		f.Police.ActiveDisorder = new Disorder(Disorder.Types.Plot);
		f.People.Reputation = 3;                                   // gave in to the plotters, still red: revolution
		f.People.ActiveDisorder = new Disorder(Disorder.Types.Plot) { TurnsLeft = 0, DisorderHappend = true };
		f.Military.ActiveDisorder = new Disorder(Disorder.Types.Attempt) { TurnsLeft = 1 };   // its time runs out
		f.RightDefenders.Jailed = 1;                               // its last turn in jail
		f.RightDefenders.Reputation = 9;
		f.Mafia.Reputation = 11;                                   // at gold: the passion counter grows
		Assert.Equal(GameConst.STARTING_REPUTATION, f.RightDefenders.Reputation);   // frozen in jail

		// Starts a turn directly, without the audience screens, so each rule below is checked at
		// the turn's start.
		Gameplay.Instance.StartNextTurn();
		Assert.Equal(Disorder.Types.Plot, f.Riches.ActiveDisorder.Type);
		Assert.Equal(GameConst.DISORDER_TURNS, f.Riches.ActiveDisorder.TurnsLeft);
		Assert.Equal(1, Player.RealPlayer.TotalPlotsCount);
		Assert.Equal(1, Play.Achievement("Plots").Value);
		Assert.Null(f.Police.ActiveDisorder);
		Assert.Equal(1, Player.RealPlayer.PlotsRemoved);
		Assert.Equal(Disorder.Types.Revolution, f.People.ActiveDisorder.Type);
		Assert.Null(f.Military.ActiveDisorder);
		Assert.Equal(1, Player.RealPlayer.AttempAvoided);
		Assert.Equal(0, f.RightDefenders.Jailed);
		Assert.Equal(Disorder.Types.Attempt, f.RightDefenders.ActiveDisorder.Type);
		Assert.Equal(1, f.Mafia.PopularPassion);

		f.Mafia.Reputation = 10;                                   // leaves gold: the counter goes back to 0
		Gameplay.Instance.StartNextTurn();
		// Both disorders count down by one each turn from DISORDER_TURNS.
		Assert.Equal(GameConst.DISORDER_TURNS - 1, f.Riches.ActiveDisorder.TurnsLeft);
		Assert.Equal(GameConst.DISORDER_TURNS - 1, f.People.ActiveDisorder.TurnsLeft);
		// 0 was the turn of release; a turn later it reads -1.
		Assert.Equal(-1, f.RightDefenders.Jailed);
		Assert.Equal(4, f.RightDefenders.ActiveDisorder.TurnsLeft);
		Assert.Equal(0, f.Mafia.PopularPassion);
		Assert.Equal(1, Player.RealPlayer.TotalPlotsCount);        // a plot already there is not counted again

		// the plot's question answered Yes while still red: the plotters are not jailed
		f.Riches.ActiveDisorder.TurnsLeft = 0;
		// The plot is due now, and 4 seconds bring its splash and its question.
		Audience(4);
		Play.Tap("YesButton");
		Play.Wait(5);
		Assert.True(f.Riches.ActiveDisorder.DisorderHappend);
		// -1: not jailed.
		Assert.Equal(-1, f.Riches.Jailed);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AnAttemptWithoutSecurityOverthrows() {
		var session = NewGame(out var dice);
		session.Factions.Police.ActiveDisorder = new Disorder(Disorder.Types.Attempt);
		dice.Roll = 0.25;                                          // the attempt's chance is under a quarter
		Audience();
		Assert.Contains("SecurityButton", Play.Screen);
		Assert.False(session.Factions.Police.ActiveDisorder.DisorderHappend);
		Answer("Oligarchs");

		// 0 makes the attempt strike, and without security the rule falls.
		dice.Roll = 0;
		Audience(1);
		Assert.Contains("Header \"Assassination\"", Play.Screen);
		Play.Wait(3);
		Play.Tap("WhyButton");
		Play.Wait(2);
		Assert.Equal((int)RevolutionReason.AssassinationAttempt, WhyReason());
		Assert.Equal(1, Player.RealPlayer.Revolutions);
		Assert.Equal(0, Player.RealPlayer.AttempAvoided);
		Play.NoScriptErrors();
	}

	// The reputation hint held down (the host's tap lets go at once): in a war the army's reputation is the dark ones
	// of its ten weapons.
	[Fact]
	public void InAWarTheArmysWeaponsShowItsReputation() {
		var session = NewGame(out _);
		session.Disasters.War.IsActive = true;
		session.Factions.Military.Reputation = 4;
		Play.Tap("CentralButton");
		Play.Wait(2);
		HostGame.Find("Army").GetComponent<FactionButton>().ShowReputation();
		Play.Wait(1);
		// The weapons are the sprites named x under RepRoot.
		var weapons = Array.FindAll(HostGame.Find("Army/RepRoot").GetComponentsInChildren<KSprite>(), x => x.name == "x");
		Assert.Equal(10, weapons.Length);
		// 4 dark weapons out of 10 show the army's reputation.
		Assert.Equal(4, Array.FindAll(weapons, x => x.Color == Palette.AlmostBlack).Length);
		Play.NoScriptErrors();
	}

	[Fact]
	public void WarDefeatCostsEveryFactionAPointAndCountsTheWarnings() {
		var session = NewGame(out var dice);
		var war = session.Disasters.War;
		war.IsActive = true;
		session.Turns++;
		var f = session.Factions;
		f.Military.Reputation = 12;
		Assert.Equal(10, f.Military.Reputation);                   // ten weapons at most in war
		// The army at 0 loses the war. The rest, at 4, fall to 3, into the red zone.
		f.Military.Reputation = 0;
		for (int i = 0; i < 6; i++)
			if (f[i] != f.Military)
				f[i].Reputation = 4;

		Audience(1);
		Assert.Contains("Title \"DEFEAT\"", Play.Screen);
		Play.Wait(9);
		Assert.False(session.Disasters.War.IsActive);
		Assert.Equal(1, Player.RealPlayer.WarsDefeated);
		Assert.Equal(new[] { 3, 0, 3, 3, 3, 3 }, Play.Reputations());
		// Each faction that falls gets one warning, so five in all; the army, not lowered, gets
		// none.
		Assert.Equal(1, f.Police.Warnings);
		Assert.Equal(0, f.Military.Warnings);
		Assert.Equal(5, Player.RealPlayer.WarningsCount);
		Assert.Equal(GameConst.DEFAULT_FEE, session.Fee);          // the war's spending ends with it
		Play.NoScriptErrors();
	}

	[Fact]
	public void PlagueLastsItsTurnsThenAPassionDeclined() {
		var session = NewGame(out var dice);
		var cataclysm = session.Disasters.Cataclysm;
		session.Turns = cataclysm.AvailableFromTurn;
		cataclysm.SafeZone = 0;
		cataclysm.ChanceToRoll = 1;                                // the roll at 0.99 comes, and is a plague
		Audience();
		Assert.Contains("Title \"PLAGUE\"", Play.Screen);
		Assert.Equal(1, cataclysm.Parameter);
		Assert.True(session.Disasters.War.SafeZone >= GameConst.EVENTS_SAFE_ZONE);
		Play.Wait(9);
		Assert.Equal(1, Player.RealPlayer.Plagues);
		Continue();
		// Three more turns leave the plague on, and the fourth ends it.
		for (int i = 0; i < 3; i++)
			Gameplay.Instance.StartNextTurn();
		Assert.True(session.Disasters.Cataclysm.IsActive);
		Gameplay.Instance.StartNextTurn();
		Assert.False(session.Disasters.Cataclysm.IsActive);
		Assert.Equal(1, Play.Achievement("Armageddon").Value);

		var mafia = session.Factions.Mafia;
		// The counter at its mark makes the passion offered at this audience; No costs every
		// faction 1.
		mafia.PopularPassion = GameConst.TURNS_TO_POPULAR_PASSION;
		var before = Play.Reputations();
		Audience();
		Play.Tap("No");
		Play.Wait(6);
		Assert.Equal(new[] { -1, -1, -1, -1, -1, -1 }, Diff(before, Play.Reputations()));
		Assert.Equal(1, Player.RealPlayer.PopularPassionsDeclined);
		Assert.Equal(1, Player.RealPlayer.PopularPassions);
		Play.NoScriptErrors();
	}

	[Fact]
	public void AFactionOverflowingIsARevolutionCountedOnce() {
		var session = NewGame(out var dice);
		var riches = session.Factions.Riches;
		// One below REPUTATION_MAX_TWICE, so the accepted passion's +1 reaches it.
		riches.Reputation = GameConst.REPUTATION_MAX_TWICE - 1;
		riches.PopularPassion = GameConst.TURNS_TO_POPULAR_PASSION;
		Audience();
		Play.Tap("Yes");
		Play.Wait(8);
		Assert.Equal(GameConst.REPUTATION_MAX_TWICE, riches.Reputation);
		Play.Tap("CloseButton");                                   // the achievement "Adored" on the way
		Play.Wait(4);
		Assert.Contains("RevolutionMessage", Play.Screen);
		Play.Tap("WhyButton");
		Play.Wait(2);
		Assert.Equal((int)RevolutionReason.TooPowerfullFaction, WhyReason());
		Play.Tap("OkButton");
		Play.Wait(5);
		Assert.Contains("Title \"The end of an era\"", Play.Screen);
		Assert.Equal(1, Player.RealPlayer.Revolutions);
		Assert.Equal(1, Play.Achievement("Anarchy").Value);
		Play.NoScriptErrors();
	}

	[Fact]
	public void TheResultCountsTheFeesSpentAndKeepsThreeMarks() {
		var session = NewGame(out var dice);
		session.Factions.Police.Reputation = 12;                   // gold: this turn's fee is an income
		session.Fee = GameConst.DEFAULT_FEE + 2 * GameConst.GOLD_CROSS_BONUS * 3;
		Gameplay.Instance.StartNextTurn();
		Gameplay.Instance.StartNextTurn();
		Assert.Equal(100000, session.MoneySpend);
		foreach (var mark in new[] { "Result.Nothing", "Result.Title", "Result.Turns", "Result.Money" })
			Help.SaveMark(mark);
		// Four marks are saved, but only three are kept.
		Assert.Equal(3, session.Marks.Count);

		HostGame.Back();
		Play.Wait(1);
		Play.Tap("Buttons/Yes");
		Play.Wait(5);
		Assert.Equal(100000, session.MoneySpend);                 // the fee of the turn in progress was never paid
		Assert.Equal(100000, Player.RealPlayer.TotalMoneySpend);
		string screen = Play.Screen;
		// The shown sum groups thousands with a dot.
		Assert.Contains("Money \"100.000\"", screen);
		Assert.Contains("Turns \"2\"", screen);
		// The three marks show as Element0 to Element2, with no Element3.
		Assert.Contains("Element2", screen);
		Assert.DoesNotContain("Element3", screen);
		Play.NoScriptErrors();
	}

	#endregion

	/// <summary>
	/// Per-faction change over the six factions, in Play.Reputations order.
	/// </summary>
	static int[] Diff(int[] before, int[] after) {
		var d = new int[6];
		for (int i = 0; i < 6; i++)
			d[i] = after[i] - before[i];
		return d;
	}
}
