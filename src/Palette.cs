/*
 * Named colour table for UI text, effects and shadows. Every entry is static readonly rather than
 * const because UnityEngine.Color is a struct. Callers read the entries directly:
 * Help.ShowMoneyBonus uses GoldBright for gains and HighlightRed for losses.
 */
using UnityEngine;


public static class Palette {
  /// <summary>
  /// The three-argument Color constructor sets alpha to 1, so entries without a fourth value are
  /// opaque. This entry and the fog and rain colours below are the only see-through ones.
  /// </summary>
  public static readonly Color WhiteTransparent = new Color(1, 1, 1, 0f);
  public static readonly Color Red = new Color (0.957f, 0.184f, 0.106f);
  public static readonly Color DarkRed = new Color(0.722f, 0.067f, 0.000f);
  /// <summary>
  /// Color32 takes bytes from 0 to 255 and converts implicitly to Color by dividing by 255, so 45
  /// becomes about 0.176.
  /// </summary>
  public static readonly Color MainMenuRed = new Color32(255, 0, 45, 255);
  public static readonly Color HighlightRed = new Color(0.796f, 0.075f, 0.000f);
  public static readonly Color Teal = new Color(0.18f, 0.812f, 0.851f);
  public static readonly Color LightTeal = new Color(0.522f, 1.000f, 0.816f);
  public static readonly Color Gold = new Color(0.984f, 0.816f, 0.259f);
  public static readonly Color Gray = new Color(0.459f, 0.459f, 0.459f);
  public static readonly Color LightGray = new Color(0.953f, 0.953f, 0.953f);
  public static readonly Color MiddleGray = new Color(0.85f, 0.85f, 0.85f);
  public static readonly Color SoftGray = new Color(0.671f, 0.671f, 0.671f);
  public static readonly Color ConsulBlue = new Color(0.000f, 0.631f, 0.788f);
  public static readonly Color GoldBright = new Color(1.000f, 0.706f, 0.000f);
  public static readonly Color Darkness = new Color(0.173f, 0.173f, 0.173f);
  public static readonly Color Facebook = new Color(0.000f, 0.282f, 0.600f);
  public static readonly Color FreeYellow = new Color(1.000f, 0.871f, 0.000f);
  public static readonly Color Orange = new Color(1.000f, 0.641f, 0.000f);
  public static readonly Color Love = new Color(1.000f, 0.000f, 0.165f);
  public static readonly Color SecurityYellow = new Color(1.000f, 0.906f, 0.259f);
  public static readonly Color Millitary = new Color(0.655f, 0.702f, 0.243f);
  public static readonly Color PlagueGreen = new Color(0.388f, 0.718f, 0.035f);
  public static readonly Color Fog = new Color(0.569f, 0.675f, 0.757f, 0.65f);
  public static readonly Color PlagueFog = new Color(0.663f, 0.741f, 0.000f, 0.6f);
  public static readonly Color CataclysmRain = new Color(0.847f, 0.941f, 1.000f, 0.6f);
  public static readonly Color ButtonsBlue = new Color(0.475f, 0.898f, 1.000f);
  public static readonly Color AlmostBlack = new Color(0.149f, 0.149f, 0.149f);
  public static readonly Color MoneyGreen = new Color(0.553f, 0.871f, 0.000f);
  public static readonly Color ButtonsGray = new Color(0.576f, 0.624f, 0.686f);
  public static readonly Color VungleGreen = new Color32(78, 157, 7, 255);
  public static readonly Color RedShadow = new Color(0.839f, 0.004f, 0.231f);
  public static readonly Color TealShadow = new Color(0.455f, 0.875f, 0.839f);
  public static readonly Color GoldShadow = new Color(0.969f, 0.749f, 0.259f);
  public static readonly Color PlagueShadow = new Color(0.522f, 0.573f, 0.071f);
  public static readonly Color WarShadow = new Color(0.412f, 0.439f, 0.000f);
  public static readonly Color MarketDark = new Color32(42, 10, 15, 255);
  public static readonly Color MarketLigth = new Color32(78, 31, 39, 255);
  public static readonly Color SoftRed = new Color(1.000f, 0.078f, 0.235f);
  public static readonly Color AchievementHighlight = new Color(0.776f, 0.000f, 0.220f);
}
