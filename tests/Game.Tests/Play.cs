using System;
using System.IO;
using Alpha;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way the host does, on a data folder of its own, and drives it with the host's commands.
public static class Play {
	public static string NewDataFolder() {
		string path = Path.Combine(Path.GetTempPath(), "dictator-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	public static string Start(string data = null) {
		data = data ?? NewDataFolder();
		// what lives only in the process goes with it: a new start of the host begins without it
		Player.RealPlayer = null;
		GameSession.Current = null;
		typeof(Events).GetField("_instanceInternal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		HostGame.Start(data);
		return data;
	}

	public static string Screen => HostGame.Screen();

	public static void Tap(string name) {
		Assert.True(HostGame.Tap(name), "no active object " + name + " on\n" + Screen);
	}

	public static void Wait(float seconds) {
		HostGame.Wait(seconds);
	}

	// The host quits (OnApplicationQuit) and its process ends: what only lives in the process (SceneController's
	// shutting-down flag) goes with it, so the next Start is a new start of the host.
	public static void Quit() {
		HostGame.Quit();
		typeof(Alpha.SceneController).GetField("_isShuttingDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	public static void NoScriptErrors() {
		Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
	}
}
