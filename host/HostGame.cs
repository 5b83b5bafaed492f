// The host: plays Unity's part. It sets the data folder, registers the two scenes, loads "MainMenu",
// runs frames and answers the terminal commands (screen, tap, wait, back, pause, resume, quit).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class HostGame {
	public const float FRAME = 1f / 60f;

	public static void Start(string dataPath) {
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Engine.QuitRequested -= Exit;
		Engine.QuitRequested += Exit;
		System.IO.Directory.CreateDirectory(dataPath);
		SceneManager.RegisterScene("MainMenu", () => BuildScene<MainMenuController>());
		SceneManager.RegisterScene("Gameplay", () => BuildScene<Gameplay>());
		SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Single);
		// One second of frames lets MainMenu finish loading before any command runs.
		Wait(1f);
	}

	/// <summary>
	/// Each scene is a camera made from the tk2dCamera prefab plus a "SceneRoot" object that
	/// carries the scene's controller component T.
	/// </summary>
	static void BuildScene<T>() where T : Component {
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/tk2dCamera"));
		new GameObject("SceneRoot").AddComponent<T>();
	}

	public static void Wait(float seconds) {
		// The step is fixed at FRAME, so about 60 steps run per requested second; zero or a
		// negative time runs no step.
		for (float t = 0; t < seconds; t += FRAME) {
			Engine.Step(FRAME);
		}
	}

	/// <summary>
	/// A name matches an object's own name or the end of its path, so "Panel/Play" works. Only
	/// objects active in the hierarchy count. When several match, the last one in the walk wins;
	/// with none, the result is null.
	/// </summary>
	public static GameObject Find(string name) {
		return Roots().SelectMany(r => r.GetComponentsInChildren<Transform>())
			.Select(t => t.gameObject)
			.LastOrDefault(g => g.activeInHierarchy && (g.name == name || PathOf(g).EndsWith("/" + name)));
	}

	public static bool Tap(string name) {
		var target = Find(name);
		// When nothing matches, this returns false at once without running any frame.
		if (target == null) {
			return false;
		}
		TouchScript.TouchManager.Tap(target);
		// Half a second of frames lets the tap's reaction play out before the next command.
		Wait(0.5f);
		return true;
	}

	public static void Back() {
		Input.PressKey(KeyCode.Escape);
		Wait(0.5f);
	}

	public static void Pause(bool paused) {
		Engine.ApplicationPause(paused);
		Wait(0.1f);
	}

	public static void Quit() {
		Engine.ApplicationQuit();
	}

	/// <summary>
	/// Runs the quit handling before the process ends with code 0; it is hooked to
	/// Engine.QuitRequested in Start.
	/// </summary>
	static void Exit() {
		Quit();
		Environment.Exit(0);
	}

	static Transform[] Roots() {
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray();
	}

	/// <summary>
	/// For Button under Panel under Canvas this gives "/Canvas/Panel/Button". The leading slash
	/// makes Find's EndsWith match whole names only, so "Button" does not match "OkButton".
	/// </summary>
	static string PathOf(GameObject go) {
		var t = go.transform;
		string path = t.name;
		for (t = t.parent; t != null; t = t.parent) {
			path = t.name + "/" + path;
		}
		return "/" + path;
	}

	public static string Screen() {
		var sb = new StringBuilder();
		foreach (var root in Roots()) {
			Print(root, 0, sb);
		}
		return sb.ToString();
	}

	static void Print(Transform t, int depth, StringBuilder sb) {
		// a list's items scrolled out of view are inactive; they are listed (no drag here to bring them in)
		bool scrolledOut = !t.gameObject.activeSelf && t.parent != null && t.parent.GetComponent<CarrouselMenu>() != null;
		// An inactive object outside a carrousel is skipped together with all its children.
		if (!t.gameObject.activeSelf && !scrolledOut) {
			return;
		}
		// Each depth indents two spaces. Text is then shown in quotes with newlines escaped, a
		// button's state in brackets and a sprite's name in angle brackets.
		sb.Append(' ', depth * 2).Append(t.name);
		if (scrolledOut) {
			sb.Append(" (scrolled out)");
		}
		var text = t.GetComponent<Alpha.TextLabel.TextLabel>();
		if (text != null && !string.IsNullOrEmpty(text.Text)) {
			sb.Append(" \"").Append(text.Text.Replace("\n", "\\n")).Append('"');
		}
		var button = t.GetComponent<KButton>();
		if (button != null) {
			sb.Append(" [").Append(button.State).Append(']');
		}
		var sprite = t.GetComponent<tk2dBaseSprite>();
		if (sprite != null) {
			sb.Append(" <").Append(sprite.CurrentSprite?.name).Append('>');
		}
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++) {
			Print(t.GetChild(i), depth + 1, sb);
		}
	}
}
