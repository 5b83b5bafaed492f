/*
 * Application lifecycle hooks. Init loads the saved player first, since language, sound and
 * tutorial checks read it, then registers achievements and the leaderboard, starts the platform,
 * purchase and ad SDKs, and loads app config and the game session. Becoming active restarts the
 * session timer and refreshes quests; resigning adds the elapsed time to total play time, saves
 * player and session, and schedules local notifications for quests, the daily reminder and a full
 * brokers board.
 */
using System;
using UnityEngine;
using Alpha;
using SmartLocalization;
using uxLib;
using uxLib.GameCenter;
using uxLib.InAppPurchases;
using uxLib.Ads;

public class AppDelegate : AppDelegateBase
{
	/// <summary>
	/// Tick stamp of when the current active span began; ApplicationResignActive adds the time
	/// since then to InGameTicks.
	/// </summary>
	public static long SessionTicks;

	protected internal override void ApplicationInit()
	{
		Application.targetFrameRate = 60;

		Input.multiTouchEnabled = false;

		Player player = Player.RealPlayer;
		player.LoadFromFile(); // must be first

		SessionTicks = Player.RealPlayer.SafeUtcNow.Ticks;

		LanguageManager.Instance.ChangeLanguage(Player.RealPlayer.Language);

		SoundManager.Instance.MuteMusic = !player.MusicEnabled;
		SoundManager.Instance.MuteSfx = !player.SfxEnabled;

		KButton.ClickDefaultSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_click");

		// Create achievement models
		uxAchievementsCollection achievements = uxGameCenter.Instance.Achievements;
		achievements.Add(new Achievement("BudgetMaster", 5000000, true));
		achievements.Add(new Achievement("SayNo", 15, true));
		achievements.Add(new Achievement("ForTheFreedom", 20, false));
		achievements.Add(new Achievement("ForThePeople", 10, false));
		achievements.Add(new Achievement("Thinker", 500, false));
		achievements.Add(new Achievement("TrueLeader", 25, false));
		achievements.Add(new Achievement("Traitor", 1, true));
		achievements.Add(new Achievement("Adored", 1, false));
		achievements.Add(new Achievement("Brain", 20, false));
		achievements.Add(new Achievement("Plots", 10, true));
		achievements.Add(new Achievement("Performer", 10, false));
		achievements.Add(new Achievement("Untouchable", 25, false));
		// These two targets equal the length of Factions.ORDER, so they follow that list's size.
		achievements.Add(new Achievement("AllGold", Factions.ORDER.Length, false));
		achievements.Add(new Achievement("Hitler", Factions.ORDER.Length, false));
		achievements.Add(new Achievement("Monarch", 30, true));
		achievements.Add(new Achievement("Punisher", 50, false));
		achievements.Add(new Achievement("StoneWall", 25, false));
		achievements.Add(new Achievement("XXX", 10, true));
		achievements.Add(new Achievement("Conqueror", 50, false));
		achievements.Add(new Achievement("Rich", 1500000, true));
		achievements.Add(new Achievement("ForTheArmy", 10, false, new int[]{1051, 1052, 1306, 1322}));
		achievements.Add(new Achievement("ForThePolice", 5, false, new int[]{1096, 1098, 1099, 1100, 1101, 1250, 2210, 2218}));
		achievements.Add(new Achievement("ForTheRiches", 10, false, new int[]{1139, 2069}));
		achievements.Add(new Achievement("Victory", 10, false));
		achievements.Add(new Achievement("Hetero", 3, false, new int[]{1097, 1383, 1478, -1160}));
		achievements.Add(new Achievement("Armageddon", 5, true));
		achievements.Add(new Achievement("Anarchy", 20, false));
		achievements.Add(new Achievement("Castro", 50, false));
		achievements.Add(new Achievement("SoRich", 50000000, false));
		achievements.Add(new Achievement("Peace", 1000, false));

		// Create leaderboard models
		uxLeaderboardsCollection leaderboards = uxGameCenter.Instance.Leaderboards;
		leaderboards.Add(new uxLeaderboard(uxAssembly.Instance.LeaderboardID_Turns));

		// Subscribe for achievements changes
		uxGameCenter.Instance.AchievementChanged += delegate(uxAchievement achievement)
		{
			Achievement a = achievement as Achievement;
			a.Value = a.Value;

			if(!uxGameCenter.Instance.SynchronizationInProgress && achievement.Completed)
				SceneController.Instance.DialogsPool.ShowDialog(Dialogs.ShareAchievementDialog(a));
		};

		// Start GameCenter!
		uxGameCenter.Instance.StartSdk();
		uxGameCenter.Instance.Synchronize();


		// Add custom IAP verifier
		uxIapManager.Instance.AddVerifier(new uxIapLocalVerifier());

		// Start IAP manager. Also it loads in-store products(prices, titles, descriptions) and handles purchases
		uxIapManager.Instance.StartSdk();


		// Start Ads SDK
		uxAppodeal adSdk = uxAppodeal.Instance;
		// The ad SDK's GameObject is moved under uxFoundation's transform, as the configurator is
		// below.
		adSdk.StartSdk();
		(adSdk as MonoBehaviour).gameObject.transform.parent = uxFoundation.Instance.transform;

		// Configure app
		AppConfigurator appConfigurator = AppConfigurator.Instance;
		appConfigurator.transform.parent = uxFoundation.Instance.transform;
		appConfigurator.Load();

		// Local notifications are initialised only when the quest tutorial is not running.
		if(!Player.RealPlayer.IsQuestTutorial)
			LocalNotifications.Instance.Init();

		FacebookHelper.Init(delegate
		{
			if(Facebook.Unity.FB.IsLoggedIn)
				FacebookHelper.RequestUserData();
		});

		GameSession.Current = new GameSession();
		// A session that fails to load starts with the default fee.
		if(!GameSession.Current.Load())
			GameSession.Current.Fee = GameConst.DEFAULT_FEE;


		QuestControl.Load();

	}
	
	protected internal override void ApplicationQuit()
	{

	}
	
	protected internal override void ApplicationBecomeActive()
	{
		// Resetting here means ApplicationResignActive counts only the time since the app came
		// back.
		SessionTicks = Player.RealPlayer.SafeUtcNow.Ticks;

		LocalNotifications.Instance.Clear();

		QuestManager.Instance.Update();
		// During the consul tutorial the quest button is hidden at once; otherwise a newly created
		// quest shows its button and panel.
		if(Player.RealPlayer.IsConsulTutorial)
		{
			QuestControl.Instance.HideButtonImmediately();
		}
		else if(QuestManager.Instance.NewQuestCreated)
		{
			QuestControl.Instance.ShowButton(false);
			QuestControl.Instance.Show(true);
		}
	}
	
	protected internal override void ApplicationResignActive()
	{
		Player player = Player.RealPlayer;

		// save played time
		long ticks = player.InGameTicks + (Player.RealPlayer.SafeUtcNow.Ticks - SessionTicks);
		player.InGameTicks = ticks;
		ticks = (long)new TimeSpan(ticks).TotalSeconds;

		// Save player progress
		player.SaveToFile(null, true);
		GameSession.Current.Save();


		// Schedule local notifications
		LocalNotifications.Instance.ScheduleNotification("Notify.Quest", LangLibrary.GetText("Notify.Quest"), 1, player.NextQuestTime);

		System.DateTime dt = player.SafeUtcNow;
		System.DateTime today = dt.ToLocalTime();

		// The local clock decides: at 22:30 the reminder goes to 21:00 tomorrow, at 10:00 to 21:00
		// today.
		if(today.Hour >= 21)
		{
			//Сегодня уже были, ставим оповещение на завтра в 21
			LocalNotifications.Instance.ScheduleNotification("Notify.Daily", LangLibrary.GetText("Notify.Daily"), 1, new System.DateTime(today.Year, today.Month, today.Day, 21, 0, 0).AddDays(1));

		}
		else
		{
			LocalNotifications.Instance.ScheduleNotification("Notify.Daily", LangLibrary.GetText("Notify.Daily"), 1, new System.DateTime(today.Year, today.Month, today.Day, 21, 0, 0));

		}


		BrokersBoard.Level bbLevel = BrokersBoard.GetLevel(player.BrokerLevel);
		// Seconds until the board fills: remaining capacity divided by income per second. Example:
		// capacity 1000, income 400 and rate 2 give 300 s after BrokerLastUse; a full board gives
		// 0 and no notification.
		float seconds = (bbLevel.Capacity - player.BrokerIncome) / bbLevel.Income;
		if(seconds > 0.0f)
		{
			System.DateTime start = player.BrokerLastUse.AddSeconds(seconds);
			// Scheduled only if that moment is still ahead of now.
			if(start > dt)
				LocalNotifications.Instance.ScheduleNotification("brokersboard", LangLibrary.GetText("Notify.BrokersFull"), 1, start);
		}

	}
}
