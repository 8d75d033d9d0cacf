/*
 * Each Game clears every mutable static field in the game's assembly and reruns its static
 * constructors. It then resets the engine and the recorded banner, share and input-focus state,
 * launches the player on a data folder, and runs a tenth of a second. Tests drive it with
 * newline-separated text commands through Run, which fails on any "error:" output. Helper methods
 * poll frames until a condition holds or until a cat can be dropped onto a walking person.
 * Relaunch reuses the same folder, so saved data carries over.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the player on a data folder of its own; the engine is global state, so tests run one at a time.
public class Game {
	public string data;
	/// <summary>
	/// Game timer read just before DropOnPerson presses Space, so a test can check whether a
	/// landing added time.
	/// </summary>
	public float timerAtDrop;

	public Game(string data = null, bool development = false, RuntimePlatform platform = RuntimePlatform.Android) {
		// A null folder becomes a new unique temp path, so a fresh Game starts with no saved data.
		this.data = data ?? Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid());
		foreach (Type type in typeof(GameController).Assembly.GetTypes()) {
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				// Constants and readonly fields are left alone; every other static field of every
				// type is set with null before its static constructor runs again, so nothing from
				// an earlier launch survives.
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			}
			type.TypeInitializer?.Invoke(null, null);
		}
		Engine.Reset();
		BannerView.shown = false;
		NativeShare.lastBody = null;
		InputField.focused = null;
		UnityEngine.Debug.isDebugBuild = development;
		Application.platform = platform;
		// A fixed seed makes the game's random draws repeat from run to run.
		UnityEngine.Random.InitState(7);
		Program.Launch(this.data);
		Run("wait 0.1");
	}

	public GameController gc { get { return Utils.GetGameController(); } }

	public string Run(string commands) {
		string output = "";
		// Commands run in order and their outputs are joined, so one assertion covers all of them.
		foreach (string line in commands.Split('\n')) output += Program.Run(line);
		Assert.DoesNotContain("error:", output);
		return output;
	}

	public Game Relaunch() {
		return new Game(data);
	}

	public static bool Shown(string name) {
		return GameObject.Find(name) != null;
	}

	public static Cat WaitingCat() {
		// A cat that is not yet released counts as waiting; gives null when there is none.
		return GameObject.FindGameObjectsWithTag("Cat").Select(c => c.GetComponent<Cat>()).FirstOrDefault(c => c != null && !c.isReleased);
	}

	public static Person[] People() {
		return Engine.Live().Select(g => g.GetComponent<Person>()).Where(p => p != null).ToArray();
	}

	// Waits for a cat at the window and a person walking towards a point under it, then presses Space.
	public void DropOnPerson() {
		// Each pass is one zero-length frame, so this gives up after 1200 frames.
		for (int i = 0; i < 1200; i++) {
			Cat cat = WaitingCat();
			if (cat != null) {
				// Fall time t = sqrt(2h / 9.81) with ground at 0.52: a cat at y 1.89 falls 1.37,
				// giving t of about 0.53 s.
				float fall = (float)Math.Sqrt(2 * (cat.transform.position.y - 0.52f) / 9.81f);
				// Sideways wind drift grows with t squared; its sign follows the wind direction.
				float drift = gc.windSpeed * (gc.isWindFacingLeft ? -0.25f : 0.25f) * fall * fall;
				foreach (Person p in People()) {
					Vector2 v = p.GetComponent<Rigidbody2D>().velocity;
					// Only a moving person who has not been hit qualifies, and only when their
					// position after t seconds is within 0.02 of where the cat will land.
					if (p.collisionCount == 0 && v.x != 0 && Math.Abs(p.transform.position.x + v.x * fall - cat.transform.position.x - drift) < 0.02f) {
						timerAtDrop = gc.timer;
						Run("key Space\nwait 1");
						return;
					}
				}
			}
			Run("wait 0");
		}
		// The screen dump, level, chopper level, timer and game-over flag are included to show why
		// no drop happened.
		throw new Exception("no person came under the cat: " + Run("show") + gc.currentLvl + " " + gc.currentChopperLvl + " " + gc.timer + " " + gc.isGameOver);
	}

	public static GameSettings Settings() {
		// The settings object is a private static field of GameController, so it is read by
		// reflection.
		return (GameSettings)typeof(GameController).GetField("gameSettings", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
	}

	// Runs frames until the condition holds, at most the given seconds of game time.
	public void Until(Func<bool> condition, float seconds = 30) {
		// At most seconds × 10 steps of 0.1 s (300 by default); the final assert fails the test on
		// timeout.
		for (int i = 0; i < seconds * 10 && !condition(); i++) Run("wait 0.1");
		Assert.True(condition());
	}

	public void PlayUntilGameOver() {
		StartPlaying();
		Until(() => Shown("Game Over Menu") || Shown("High Score Entry"));
	}

	public void StartPlaying() {
		// Space leaves the start menu, and 0.6 s lets the first cat appear before the drop.
		Run("key Space\nwait 0.6");
		DropOnPerson();
	}
}
