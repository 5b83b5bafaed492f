// Stand-in for SmartLocalization's LanguageManager (SmartLocalization.LanguageManager): loads one language file
// per culture, the text asset Resources/Localization/<culture>, and answers keys from the loaded one.
// File format: one `key=value` line per key; the value runs to the end of the line, `\n` in it is a new line
// and `\\` a backslash; blank lines and lines starting with `#` are skipped.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager _instance;

		Dictionary<string, string> _texts = new Dictionary<string, string>();

		// loaded first, so that a culture without a file of its own still shows texts
		const string DefaultLanguage = "en-US";

		public static LanguageManager Instance {
			get {
				if (_instance == null) {
					_instance = new LanguageManager();
					_instance.ChangeLanguage(DefaultLanguage);
				}
				return _instance;
			}
		}

		// Loads the culture's file; a culture without one leaves the loaded language as it is.
		public void ChangeLanguage(string culture) {
			TextAsset file = Resources.Load<TextAsset>("Localization/" + culture);
			if (file == null) {
				Debug.LogWarning("LanguageManager: no language file for " + culture);
				return;
			}
			_texts = Parse(file.text);
		}

		// The text of the key in the loaded language, or null.
		public string GetTextValue(string key) {
			string value;
			return _texts.TryGetValue(key, out value) ? value : null;
		}

		static Dictionary<string, string> Parse(string text) {
			var texts = new Dictionary<string, string>();
			foreach (string rawLine in text.Split('\n')) {
				string line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
					continue;
				int eq = line.IndexOf('=');
				if (eq < 0)
					continue;
				texts[line.Substring(0, eq).Trim()] = Unescape(line.Substring(eq + 1));
			}
			return texts;
		}

		static string Unescape(string value) {
			var sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++) {
				char c = value[i];
				if (c == '\\' && i + 1 < value.Length && (value[i + 1] == 'n' || value[i + 1] == '\\')) {
					sb.Append(value[i + 1] == 'n' ? '\n' : '\\');
					i++;
				}
				else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
