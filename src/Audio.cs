/*
 * Central table of audio identifiers. It holds background-music and sound-effect asset paths under
 * Audio/BGM and Audio/SFX, plus two properties that pick a numbered variant at random on every
 * read. The tutorial names at the end are bare names with no folder or language. Help passes the
 * paths to SoundManager.Instance.PlaySfx, and LangLibrary.GetTutorial completes the tutorial names
 * into Audio/Tutorial/<language>/<name>. Paths carry no file extension and nothing checks them at
 * compile time, so renaming an asset means editing its string here by hand.
 */
using UnityEngine;

/// <summary>
/// Holds no state: every member is a const string except FlipSfx and SmackSfx, which compute a new
/// path on each read.
/// </summary>
public static class Audio {
  //Bgm
  public const string MainMenuBgm = "Audio/BGM/Dictator_menu_theme_loud";
  public const string ReputationWarningBgm = "Audio/BGM/Dictator_warning_theme";
  public const string MainBackBgm = "Audio/BGM/ambient_music";
  public const string WarBgm = "Audio/BGM/Dictator_war_theme";
  public const string CataclysmBgm = "Audio/BGM/Dictator_disaster_theme";

  //Sfx
  public const string PlayButtonSfx = "Audio/SFX/ui_click_play";
  /// <summary>
  /// Constant names do not always mirror file names (ReputationUpSfx plays ui_x_appear, SetJailSfx
  /// plays ui_faction_in_jail), so when tracing which clip is heard, search by path as well as by
  /// constant.
  /// </summary>
  public const string GetAchievementSfx = "Audio/SFX/achievement";
  public const string YesButtonSfx = "Audio/SFX/ui_decision_accept";
  public const string NoButtonSfx = "Audio/SFX/ui_decision_deny";
  public const string ButtonSfx = "Audio/SFX/ui_click";
  public const string QuestionSfx = "Audio/SFX/ui_decision_window_appear";
  public const string BuyMoneySfx = "Audio/SFX/ui_buy";
  public const string ReputationUpSfx = "Audio/SFX/ui_x_appear";
  public const string ReputationDownSfx = "Audio/SFX/ui_gray_x";
  public const string ReputationWarningSfx = "Audio/SFX/reputation_fall";
  public const string ReputationSafeSfx = "Audio/SFX/reputation_grow";
  public const string ReputationGoldSfx = "Audio/SFX/reputation_grow_gold";
  public const string PlotSfx = "Audio/SFX/event_conspiracy";
  public const string RevolutionSfx = "Audio/SFX/event_revolt";
  public const string AttemptSfx = "Audio/SFX/event_attempt";
  public const string FlipTargetSfx = "Audio/SFX/ui_icon_big_fold";
  public const string ReportOpenSfx = "Audio/SFX/ui_stats_window_appear";
  public const string ReportCloseSfx = "Audio/SFX/ui_stats_window_disappear";
  public const string ConsulSfx = "Audio/SFX/use_hint";
  public const string MoneyDecreaseSfx = "Audio/SFX/ui_money_decrease";
  public const string MoneyIncreaseSfx = "Audio/SFX/ui_money_increase";
  public const string MoneyBonusSfx = "Audio/SFX/ui_digit_bonus";
  public const string SplashInSfx = "Audio/SFX/ui_stripes_in";
  public const string SplashOutSfx = "Audio/SFX/ui_stripes_out";
  public const string SetJailSfx = "Audio/SFX/ui_faction_in_jail";
  public const string FactionInJailSfx = "Audio/SFX/ui_faction_jail_click";
  public const string NotAvailableSfx = "Audio/SFX/ui_can_not_select";
  public const string StartWarSfx = "Audio/SFX/event_war_start";
  public const string WarVictorySfx = "Audio/SFX/event_war_won";
  public const string WarDefeatSfx = "Audio/SFX/event_war_lost";
  public const string StartPassionSfx = "Audio/SFX/crowd_demonstration";
  public const string AcceptPassionSfx = "Audio/SFX/crowd_cheer";
  public const string DeclinePassionSfx = "Audio/SFX/event_protest";
  public const string ReputationOverflowSfx = "Audio/SFX/ui_faction_pre_explode";
  public const string ReputationExplodeSfx = "Audio/SFX/ui_faction_explode";
  public const string AttemptWarningSfx = "Audio/SFX/ui_faction_threat";
  public const string ShieldCreatedSfx = "Audio/SFX/ui_shield_appear";
  public const string ShieldDestroyedSfx = "Audio/SFX/ui_shield_destroyed";
  public const string CataclysmEventSfx = "Audio/SFX/event_disaster";
  public const string PlagueEventSfx = "Audio/SFX/event_epidemic";
  public const string RainSfx = "Audio/SFX/rain_loop";
  public const string DialogAnimationInSfx = "Audio/SFX/window_open";
  public const string DialogAnimationOutSfx = "Audio/SFX/window_close";
  public const string ShopDialogSfx = "Audio/SFX/click_shop";
  public const string BuyStarsSfx = "Audio/SFX/ui_buy_star";
  /// <summary>
  /// The five entries below drop the Sfx suffix, and StatuePrayersBgm points into the BGM folder
  /// although it sits among effects; callers select them by name only.
  /// </summary>
  public const string SecurityButtonAppears = "Audio/SFX/security_button";
  public const string QuestCompleted = "Audio/SFX/task_completed";
  public const string StatueBuild = "Audio/SFX/statue_build";
  public const string StatueComplete = "Audio/SFX/statue_build_complete";
  public const string StatuePrayersBgm = "Audio/BGM/statue_worshipers_praying_loop";

  /// <summary>
  /// UnityEngine.Random.Range with int arguments excludes the upper bound, so this yields
  /// ui_icon_fold1, ui_icon_fold2 or ui_icon_fold3; store the result if the same variant is needed
  /// twice.
  /// </summary>
  public static string FlipSfx {
    get {
      return "Audio/SFX/ui_icon_fold" + UnityEngine.Random.Range(1, 4);
    }
  }

  /// <summary>
  /// Range(1, 3) returns 1 or 2, giving statue_worshiper_smack_1 or _2; adding a third clip means
  /// raising the upper bound to 4.
  /// </summary>
  public static string SmackSfx {
    get {
      return "Audio/SFX/statue_worshiper_smack_" + UnityEngine.Random.Range(1, 3);
    }
  }

  /// <summary>
  /// Tutorial clip names run from 01 to 29 in declaration order. GetTutorial picks ru-RU or en-US
  /// with no per-clip fallback, so every name must exist in both language folders.
  /// </summary>
  public const string TutorialWelcome = "dictator_tutorial_01";
  public const string TutorialAbout = "dictator_tutorial_02";
  public const string TutorialMoney = "dictator_tutorial_03";
  public const string TutorialTurns = "dictator_tutorial_04";
  public const string TutorialFactions = "dictator_tutorial_05";
  public const string TutorialAudience = "dictator_tutorial_06";
  public const string TutorialQuestion = "dictator_tutorial_07";
  public const string TutorialReport = "dictator_tutorial_08";
  public const string TutorialSecondAudience = "dictator_tutorial_09";
  public const string TutorialConsul = "dictator_tutorial_10";
  public const string TutorialConsulYay = "dictator_tutorial_11";
  public const string TutorialGoldCross = "dictator_tutorial_12";
  public const string TutorialWarning = "dictator_tutorial_13";
  public const string TutorialPlot = "dictator_tutorial_14";
  public const string TutorialThatIsAll = "dictator_tutorial_15";
  public const string TutorialJail = "dictator_tutorial_16";
  public const string TutorialQuests = "dictator_tutorial_17";
  public const string TutorialOverflow = "dictator_tutorial_18";
  public const string TutorialAttempt = "dictator_tutorial_19";
  public const string TutorialAttemptEnd = "dictator_tutorial_20";
  public const string TutorialBuySecurity = "dictator_tutorial_21";
  public const string TutorialPassion = "dictator_tutorial_22";
  public const string TutorialWar = "dictator_tutorial_23";
  public const string TutorialYouCanEarn = "dictator_tutorial_24";
  public const string TutorialCataclysm = "dictator_tutorial_25";
  public const string TutorialMarket = "dictator_tutorial_26";
  public const string TutorialBrokersBoard = "dictator_tutorial_27";
  public const string TutorialStatue = "dictator_tutorial_28";
  public const string TutorialStatueBuild = "dictator_tutorial_29";
}
