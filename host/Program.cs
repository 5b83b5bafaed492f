// Starts the game as Unity would and lets a person play it in a terminal: one command a line on standard input.
using System;
using System.Globalization;

class Program {
	static void Main(string[] args) {
		// Data folder: the first argument, else ".dictator" under the user's home folder.
		string data = args.Length > 0 ? args[0] : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dictator");
		HostGame.Start(data);
		Console.WriteLine("Commands: screen, tap NAME, wait SECONDS, back, pause, resume, quit");
		string line;
		// Runs until standard input ends, when ReadLine returns null.
		while ((line = Console.ReadLine()) != null) {
			// A limit of 2 keeps the rest of the line whole, so "tap Some Name" passes "Some
			// Name".
			var parts = line.Trim().Split(' ', 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0]) {
			case "screen": Console.Write(HostGame.Screen()); break;
			case "tap": Console.WriteLine(HostGame.Tap(arg) ? "tapped " + arg : "no active object " + arg); break;
			case "wait":
				// The invariant culture makes "0.5" parse the same under any locale.
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) HostGame.Wait(seconds);
				else Console.WriteLine("wait needs a number of seconds: " + arg);
				break;
			case "back": HostGame.Back(); break;
			case "pause": HostGame.Pause(true); break;
			case "resume": HostGame.Pause(false); break;
			// Returns at once; the Quit below runs only when input ends.
			case "quit": HostGame.Quit(); return;
			case "": break;
			default: Console.WriteLine("unknown command: " + parts[0]); break;
			}
		}
		HostGame.Quit();
	}
}
