/*
 * Game-wide tuning numbers kept in one static class: layout offsets, reputation thresholds,
 * starting values, event timing, store prices and in-app tiers. Most are compile-time constants.
 * The few static fields and computed properties are read at run time, so GUI_BOTTOM follows the
 * player's purchase state as it changes.
 */
using UnityEngine;
using Alpha;
using uxLib.GameCenter;


public static class GameConst {
  public const string VERSION = "1.0.2";
  public const int GUI_BOTTOM_BANNER_OFFSET = 50;
  public const int GUI_BOTTOM_STD = 120;
  /// <summary>
  /// Returns GUI_BOTTOM_STD (120) once Player.RealPlayer reports the no-ads purchase, otherwise
  /// 170, which equals 120 plus GUI_BOTTOM_BANNER_OFFSET but is written as a literal.
  /// </summary>
  public static int GUI_BOTTOM {
    get {
      if (Player.RealPlayer.IsNoAdsPurchased) {
        return GUI_BOTTOM_STD;
      }
      return 170;
    }
  }
  public const int GUI_TOP = 62;
  public const float GUI_DEPTH = -1f;

  public const int REPUTATION_WARNING_LEVEL = 3;
  public const int REPUTATION_SAFE_ZONE = 4;
  public const int REPUTATION_MAX_LEVEL = 10;
  /// <summary>
  /// Lazily set from the int.MaxValue sentinel to 20 on first read; the backing field is private
  /// and assigned nowhere else, so this always returns 20.
  /// </summary>
  public static int REPUTATION_MAX_TWICE {
    get {
      if (_reputationMaxTwice == int.MaxValue) {
        _reputationMaxTwice = 20;
      }
      return _reputationMaxTwice;
    }
  }
  /// <summary>
  /// Derived from the doubled maximum: 20 - 3 = 17.
  /// </summary>
  public static int OVERFLOW_WARNING_ZONE {
    get {
      return REPUTATION_MAX_TWICE - 3;
    }
  }
  public const int GOLD_CROSS_BONUS = 20000;

  public const int JAIL_SPENDINGS = 30000;

  /// <summary>
  /// Unlike their const neighbours, these three are mutable public static fields, so other code can
  /// change the starting values at run time.
  /// </summary>
  public static int STARTING_MONEY = 1500000;
  public const int STARTING_REPUTATION = 7;
  public static int STARTING_CONSUL = 5;
  public static int STARTING_COINS = 100;
  public const int JAIL_BY = 3;
  public const int JAILED_REPUTATION = 5;
  public const int DEFAULT_FEE = -100000;

  public const int DISORDER_TURNS = 3;

  //Event handling
  public const int TURNS_TO_POPULAR_PASSION = 10;
  public const int POPULAR_PASSION_ROLLBACK = 4;
  public const int WAR_NORMAL_REPUTATION = 5;
  public const int WAR_BAD_REPUTATION = 3;
  public const int EVENTS_SAFE_ZONE = 10;

  public const int VUNGLE_BONUS = 50000;
  public const int VUNGLE_TURNS_DELAY = 2;

  //Reachability
  public const int STARS_FOR_MONEY = 100;
  public const int MONEY_FOR_STARS = 1000000;
  public const int STARS_FOR_CONSUL = 100;
  public const int CONSULS_IN_PACK = 10;
  public const int STARS_FOR_SECURITY = 100;
  public const int MONEY_FOR_SECURITY = 1000000;
  public const int MIN_CLICK_VALUE = 1500;
  public const int MAX_CLICK_VALUE = 2000;
  public const int STARS_IN_GIFT_MIN = 2;
  public const int STARS_IN_GIFT_MAX = 3;
  public const int IAP_TIER1 = 100;
  public const int IAP_TIER1_BONUS = 0;
  public const int IAP_TIER2 = 250;
  public const int IAP_TIER2_BONUS = 50;
  public const int IAP_TIER3 = 700;
  public const int IAP_TIER3_BONUS = 200;
  public const int IAP_TIER4 = 3500;
  public const int IAP_TIER4_BONUS = 1000;
  public const int IAP_TIER5 = 8000;
  public const int IAP_TIER5_BONUS = 3000;
  public const int IAP_REMOVE_ADS_BONUS = 500000;

  #region Deals
  public const float COINS_BUNDLE_SALE_TIME = 172800;//60 * 60 * 24 * 2;
  #endregion

  private static int _reputationMaxTwice = int.MaxValue;
}
