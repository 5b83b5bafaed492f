/*
 * Localisation helpers over SmartLocalization's LanguageManager: text lookup, tutorial clip paths,
 * passion text and plural-form selection.
 */
using Alpha;
using SmartLocalization;
using UnityEngine;



public static class LangLibrary {
  public static string GetText(string key) {
    string result = LanguageManager.Instance.GetTextValue(key);
    // A missing or empty translation falls back to the key itself.
    return result == null || result == string.Empty ? key : result;
  }

  public static AudioClip GetTutorial (string name) {
    string lang = Player.RealPlayer.Language;
    // Any language other than ru-RU uses the en-US clips.
    if (lang != "ru-RU") {
      lang = "en-US";
    }
    return SoundManager.Instance.GetClip($"Audio/Tutorial/{lang}/{name}");
  }

  public static string GetPassionText (Faction faction, int who) {
    string whoString = $"Passion.{faction.KeyName}{who}";
    return string.Format(GetText("Passion.Text"), GetText(whoString));
  }

  public static string GetNumeral (int num, string key) {
    if (Alpha.Player.RealPlayer.Language == "ru-RU") {
      // Russian plural rule: 10 to 20 within each hundred take Many, an ending of 1 takes One, 2
      // to 4 take Few, and the rest take Many; so 21 gives One and 112 gives Many.
      int tens = num % 100;
      if (tens >= 10 && tens <= 20) {
        return LangLibrary.GetText(key + "Many");
      }
      int last = num % 10;
      if (last == 1) {
        return LangLibrary.GetText(key + "One");
      }
      if (last > 1 && last < 5) {
        return LangLibrary.GetText(key + "Few");
      }
      return LangLibrary.GetText(key + "Many");
    }
    if (num == 1) {
      return LangLibrary.GetText(key + "One");
    }
    return LangLibrary.GetText(key + "Many");
  }
}
