/*
 * Main reads the flags, then Launch prepares the data folder, registers Scene.Build as scene 0,
 * requests it and runs two frames, so the scene exists and has started before the first command.
 * Each typed line goes to Run. Run turns the line's first word into simulated input, a number of
 * frames or a text snapshot from Show, and returns the text that Main prints. The loop ends at end
 * of input or once Engine.quit is set. Engine.Errors is shared: Run notes its length before a
 * command and prints only the errors added during that command.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: loads scene 0, then runs frames at 60 per second from one typed command a line.
public static class Program {
	public static int Main(string[] args) {
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cat-player");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
			else if (args[i] == "--development") UnityEngine.Debug.isDebugBuild = true;
			else {
				// Any other argument prints usage and exits with code 2 before anything is
				// launched.
				Console.Error.WriteLine("usage: player [--data FOLDER] [--seed N] [--development]");
				return 2;
			}
		}
		Launch(data);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Console.Write(Run(line));
		}
		return 0;
	}

	public static void Launch(string data) {
		// The folder must exist before it becomes persistentDataPath, because files such as the
		// recorder's GIFs are written straight into it.
		Directory.CreateDirectory(data);
		Application.persistentDataPath = data;
		Engine.RegisterScene(0, Scene.Build);
		SceneManager.LoadSceneAsync(0);
		// Engine builds a pending scene at the end of a Frame. The first Frame builds the scene
		// and sends Awake and OnEnable; the second sends Start and runs the first updates.
		Engine.Frame();
		Engine.Frame();
	}

	public static string Run(string line) {
		// The line splits into at most two parts, so "tap 10 20" keeps "10 20" as rest and "type"
		// keeps the spaces in its text.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		int errors = Engine.Errors.Count;
		string output = "";
		switch (words[0]) {
			case "wait":
				// The invariant culture makes "0.5" parse the same in every locale; 0.5 seconds
				// runs 30 frames.
				Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "key":
				// The name must match a KeyCode member exactly, as in "key Space".
				Input.Press(Enum.Parse<KeyCode>(rest));
				// Wait(0) still runs one frame, so scripts see the press before Engine clears the
				// input at the frame's end.
				Wait(0);
				break;
			case "tap":
				string[] xy = rest.Split(' ');
				Input.Tap(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
				Wait(0);
				break;
			case "click":
				// Click is false when no live, reachable button or toggle has exactly that
				// GameObject name.
				output = Click(rest) ? "" : "no visible button " + rest + "\n";
				Wait(0);
				break;
			case "type":
				// With no focused field, only the frame runs.
				if (InputField.focused != null) InputField.focused.text = rest;
				Wait(0);
				break;
			case "show":
				output = Show();
				break;
			case "":
				break;
			default:
				output = "unknown command: " + words[0] + "\n";
				break;
		}
		for (int i = errors; i < Engine.Errors.Count; i++) output += "error: " + Engine.Errors[i] + "\n";
		return output;
	}

	static void Wait(float seconds) {
		// Seconds are rounded to frames with a floor of one: 0.01 s gives round(0.6) = 1 frame,
		// and 1.5 s gives 90 frames. The loop stops early once quit is set.
		int frames = Math.Max(1, (int)Math.Round(seconds * 60));
		for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
	}

	static bool Click(string name) {
		// Objects are searched in Engine's list order, so with duplicate names the first usable
		// match wins.
		foreach (GameObject go in Engine.Live()) {
			if (go.name != name || !Interactable(go)) continue;
			if (go.GetComponent<Button>() is Button button && button.interactable) {
				button.onClick.Invoke();
				return true;
			}
			if (go.GetComponent<Toggle>() is Toggle toggle && toggle.interactable) {
				// A toggle is clicked by flipping isOn.
				toggle.isOn = !toggle.isOn;
				return true;
			}
		}
		return false;
	}

	static bool Interactable(GameObject go) {
		// The walk goes up through every parent. Any CanvasGroup with interactable off blocks the
		// click, even on a distant ancestor.
		for (Transform t = go.transform; t != null; t = t.parent) {
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && !group.interactable) return false;
		}
		return true;
	}

	static string Show() {
		StringBuilder menus = new StringBuilder("menus:");
		StringBuilder texts = new StringBuilder("texts:");
		StringBuilder sprites = new StringBuilder("sprites:");
		foreach (GameObject go in Engine.Live()) {
			// Any live object with a CanvasGroup counts as a menu; in Scene these are the Menu and
			// Modal objects.
			if (go.GetComponent<CanvasGroup>() != null) menus.Append(" [" + go.name + "]");
			Text text = go.GetComponent<Text>();
			if (text != null && text.text != "") texts.Append(" \"" + text.text.Replace("\n", " / ") + "\"");
			// A toggle's state follows its label text, as in "MUSIC"(on).
			if (go.GetComponent<Toggle>() is Toggle toggle) texts.Append(toggle.isOn ? "(on)" : "(off)");
			// The cast to Vector2 drops z from the printed position.
			if (go.GetComponent<SpriteRenderer>() != null) sprites.Append(" " + go.name + (Vector2)go.transform.position);
		}
		Camera cam = Camera.main;
		// Both sources are found by object name, so Show depends on Scene keeping these names.
		AudioSource music = GameObject.Find("Audio_Music_Melody").GetComponent<AudioSource>();
		AudioSource sfx = GameObject.Find("Audio_SFX").GetComponent<AudioSource>();
		StringBuilder s = new StringBuilder();
		s.AppendLine(menus.ToString()).AppendLine(texts.ToString()).AppendLine(sprites.ToString());
		s.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera: {0} size {1:F2}", (Vector2)cam.transform.position, cam.orthographicSize));
		s.AppendLine(string.Format(CultureInfo.InvariantCulture, "music: {0} {1}, volume {2:F2}; effects volume {3:F2}", music.clip?.name, music.isPlaying ? "playing" : "stopped", music.volume, sfx.volume));
		s.AppendLine("banner ad: " + (BannerView.shown ? "up" : "none"));
		if (NativeShare.lastBody != null) s.AppendLine("shared: \"" + NativeShare.lastBody + "\" " + string.Join(", ", NativeShare.lastFiles));
		return s.ToString();
	}
}
