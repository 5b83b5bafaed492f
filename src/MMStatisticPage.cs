/*
 * Builds the main-menu statistics page and keeps its play-time counter live. In Awake it adds a
 * header, an icon and a back button, counts the gained achievements, and creates one titled
 * counter per player statistic through LoadItem. The counters are then placed in a vertical round
 * carousel. LoadItem appends each counter to _items in call order, and that order is the carousel
 * order. Update rewrites the text of _items[0] every frame, so the play-time counter has to be the
 * first one created.
 */
using uxLib.Ads;
using uxLib.GameCenter;
using Alpha;
using Facebook.Unity;
using UnityEngine;
using SmartLocalization;

public class MMStatisticPage : MMPage
{
	#region fields

	private KButton _backButton;

	/// <summary>
	/// Counters in creation order; the whole list is handed to the carousel, and index 0 is the
	/// play-time counter that Update overwrites each frame.
	/// </summary>
	private readonly System.Collections.Generic.List<TitledCounter> _items = new System.Collections.Generic.List<TitledCounter>();
	#endregion

	#region events

	/// <summary>
	/// Unity runs Awake inside the AddComponent call made by MainMenuController.SwithToPage, which
	/// is before Load(this) sets _mm; the back delegate only reads _mm when pressed, so the order
	/// works.
	/// </summary>
	private void Awake()
	{
		CreateHeader(LangLibrary.GetText("Stats.Title"));

		KSprite icon = new GameObject("PageIcon").AddComponent<KSprite>();
		icon.transform.parent = transform;
		icon.transform.localPosition = new Vector3(Help.ScreenCenter.x, _guiTopLevel);
		icon.Load("Atlases/MainMenu/MainMenu", "Stats");

		_backButton = CreateBackButton();
		_backButton.OnPressed += delegate
		{
			_mm.SwithToPage(MainMenuPages.General);
		};

		// The carousel is centred halfway between these two heights; with a header level of 916,
		// topLevel is 866 and the centre is 170 + (866 - 170) * 0.5 = 518.
		float topLevel = _guiHeaderLevel - 50;
		float bottomLevel = 170;

		CarrouselListBox box = new GameObject("Scroll").AddComponent<CarrouselListBox>();

		Vector2 size = new Vector2(Help.ScreenSize.x * 0.8f, 0);

		// Only entries that cast to Alpha.Achievement and report IsGained are counted, while the
		// total shown beside them is list.Count, which includes every entry.
		int achievements = 0;
		uxAchievementsCollection list = uxGameCenter.Instance.Achievements;

		for (int i = 0; i < list.Count; ++i)
		{
			Alpha.Achievement achievement = list[i] as Alpha.Achievement;

			if (achievement != null)
			{
				if (achievement.IsGained)
				{
					++achievements;
				}
			}
		}

		// This first counter is only a starting value, because Update replaces its text with a
		// running total every frame.
		LoadItem("Time", LangLibrary.GetText("Stats.TimeSpend"),
				new System.DateTime(Player.RealPlayer.InGameTicks).ToString("HH:MM:SS"));
		LoadItem("Turns", LangLibrary.GetText("Stats.Turns"),
				         Player.RealPlayer.TotalTurns.ToString());
		LoadItem("Turns", LangLibrary.GetText("Stats.LongestRule"),
		         Player.RealPlayer.LongestRule.ToString());
		LoadItem("Money", LangLibrary.GetText("Stats.MoneySpend"),
				         Help.FormatMoney(Player.RealPlayer.TotalMoneySpend));
		LoadItem("Money", LangLibrary.GetText("Stats.MoneyIncome"),
				         Help.FormatMoney(Player.RealPlayer.TotalMoneyIncome));
		LoadItem("Consul", LangLibrary.GetText("Stats.ConsulUsed"),
				         Player.RealPlayer.ConsulUsed.ToString());
		LoadItem("Revolutions", LangLibrary.GetText("Stats.Revolutions"),
				         Player.RealPlayer.Revolutions.ToString());
		LoadItem("Plots", LangLibrary.GetText("Stats.PlotsRemoved"),
				         Player.RealPlayer.PlotsRemoved.ToString());
		LoadItem("Achievements", LangLibrary.GetText("Stats.AchievementsGained"),
				         string.Format("{0} / {1}", achievements, list.Count));
		LoadItem("YesAnswers", LangLibrary.GetText("Stats.Yes"),
				         Player.RealPlayer.YesAnswers.ToString());
		LoadItem("NoAnswers", LangLibrary.GetText("Stats.No"),
				         Player.RealPlayer.NoAnswers.ToString());
		LoadItem("Audience", LangLibrary.GetText("Stats.Audience"),
				         Player.RealPlayer.AllAudienceCount.ToString());

		LoadItem("Warnings", LangLibrary.GetText("Stats.Warnings"),
				Player.RealPlayer.WarningsCount.ToString());
		LoadItem("GoldCross", LangLibrary.GetText("Stats.GoldCross"),
				Player.RealPlayer.GoldCrossGained.ToString());
		LoadItem("Jails", LangLibrary.GetText("Stats.FactionsJailed"),
				Player.RealPlayer.TotalJails.ToString());
		LoadItem("Bribes", LangLibrary.GetText("Stats.Bribes"),
				Player.RealPlayer.TotalBribes.ToString());
		LoadItem("Passions", LangLibrary.GetText("Stats.PassionsAccepted"),
				Player.RealPlayer.PopularPassionsAccepted.ToString());
		LoadItem("Passions", LangLibrary.GetText("Stats.PassionsDeclined"),
				Player.RealPlayer.PopularPassionsDeclined.ToString());
		LoadItem("SecurityKilled", LangLibrary.GetText("Stats.SecurityHired"),
				Player.RealPlayer.SecurityHired.ToString());
		LoadItem("SecurityKilled", LangLibrary.GetText("Stats.SecurityKilled"),
				Player.RealPlayer.SecurityKilled.ToString());
		LoadItem("WarsVictored", LangLibrary.GetText("Stats.WarsVictored"),
				Player.RealPlayer.WarsVictored.ToString());
		LoadItem("WarsDefeated", LangLibrary.GetText("Stats.WarsDefeated"),
				Player.RealPlayer.WarsDefeated.ToString());
		LoadItem("Plagues", LangLibrary.GetText("Stats.Plagues"),
				Player.RealPlayer.Plagues.ToString());
		// The last counter is kept only so its height can be used to size the carousel spacing.
		TitledCounter cataclysms = LoadItem("Cataclysms", LangLibrary.GetText("Stats.Cataclysms"),
				Player.RealPlayer.Cataclysms.ToString());
	
		box.transform.parent = transform;
		box.transform.localPosition = new Vector3(Help.ScreenCenter.x, bottomLevel + (topLevel - bottomLevel) * 0.5f, 0);
		box.Orientation = CarrouselMenu.ScrollOrientation.Vertical;
		box.Style = CarrouselMenu.ScrollStyle.Round;
		// Item spacing is one counter height plus a 50-unit gap, and the collider is 5.5 steps
		// tall; a 60-unit counter gives a step of 110 and a collider height of 605.
		box.DistanceStep = cataclysms.Size.y + 50;
		box.ScaleStep = 0.3f;
		size = Help.ScreenSize * 0.8f;
		size.y = box.DistanceStep * 5.5f;
			
		box.ColliderSize = size;
		// Children have to be added before Load so the carousel lays them out.
		box.AddChilds(_items.ToArray());
		box.Load();
	}

	/// <summary>
	/// Title and colour are set before Load and the value text after it; the counter is appended to
	/// _items, so call order fixes both the carousel order and the index Update relies on.
	/// </summary>
	private TitledCounter LoadItem(string name, string title, string value)
	{
		TitledCounter item = new GameObject(name).AddComponent<TitledCounter>();
		item.TextColor = Color.white;
		item.TitleText = title;
		item.Load(TextLabel.HorizontalAlignment.Center);
		item.Text = value;
		_items.Add(item);
		return item;
	}

	protected override void Update()
	{
		// Total play time is the stored InGameTicks plus the ticks elapsed since the session
		// began, measured as SafeUtcNow minus AppDelegate.SessionTicks; 2 h stored plus a 30 min 5
		// s session gives 2:30:05.
		System.TimeSpan ticks = new System.TimeSpan(Player.RealPlayer.InGameTicks + (Player.RealPlayer.SafeUtcNow.Ticks - AppDelegate.SessionTicks));
		// Hours come from the int cast of TotalHours, so they run past 24, for example 26:03:09
		// instead of wrapping into days.
		_items[0].Text = string.Format("{0}:{1:00}:{2:00}", (int) ticks.TotalHours,
		                                                ticks.Minutes, ticks.Seconds);

		// The base Update keeps polling the Facebook login state for this page.
		base.Update();
	}
	#endregion
}
