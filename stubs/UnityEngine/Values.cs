// Stand-in for the Unity engine's value types and static services (vectors, Mathf, Random, Time, Input,
// Debug, Application, Screen, Resources): only what the scripts call, plus the host's setters.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString() {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// Any index other than 0 or 1 reads z here, while Unity throws IndexOutOfRangeException
		/// for indexes outside 0 to 2.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString() {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size {
			get { return new Vector2(width, height); }
			set { width = value.x; height = value.y; }
		}
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }

		internal bool Overlaps(Bounds o) {
			return min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y;
		}
	}

	public static class Mathf {
		public static float SmoothStep(float from, float to, float t) {
			t = Clamp(t, 0f, 1f);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}

		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float time;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;

		internal static void Reset() {
			deltaTime = unscaledDeltaTime = time = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public enum KeyCode { Space, Return, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static bool tapped;
		public static Vector3 mousePosition;

		// Host: a key, or a tap at a screen pixel, is down for the next frame.
		public static void Press(KeyCode key) {
			keys.Add(key);
		}

		public static void Tap(Vector2 position) {
			tapped = true;
			mousePosition = position;
		}

		internal static void Clear() {
			keys.Clear();
			tapped = false;
		}

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return tapped && button == 0; }
		public static int touchCount { get { return tapped ? 1 : 0; } }

		public static Touch GetTouch(int index) {
			// The index is ignored, and any call returns a Began touch at the last tap position;
			// Unity throws for an index with no touch.
			return new Touch { phase = TouchPhase.Began, position = mousePosition };
		}
	}

	public static class Debug {
		public static bool isDebugBuild;
		static StreamWriter log;
		static string logPath;

		public static void Log(object message) {
			string path = Path.Combine(Application.persistentDataPath, "Player.log");
			if (path != logPath) {
				log?.Dispose();
				Directory.CreateDirectory(Application.persistentDataPath);
				log = new StreamWriter(path, true) { AutoFlush = true };
				logPath = path;
			}
			log.WriteLine(message);
		}

		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

	public static class Application {
		public static int targetFrameRate;
		public static string persistentDataPath = ".";
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static void Quit() {
			Engine.quit = true;
		}
	}

	public static class Screen {
		/// <summary>
		/// These are settable fields with fixed defaults, while Unity's Screen.width and height are
		/// read-only values from the real display.
		/// </summary>
		public static int width = 360;
		public static int height = 640;
	}

	public static class TouchScreenKeyboard {
		public static bool hideInput;
	}

	public static class Resources {
		static Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

		internal static void Add(string path, Object asset) {
			if (!assets.ContainsKey(path)) assets[path] = new List<Object>();
			assets[path].Add(asset);
		}

		internal static void Clear() {
			assets.Clear();
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			List<T> found = new List<T>();
			if (assets.TryGetValue(path, out List<Object> list)) {
				foreach (Object o in list) {
					if (o is T t) found.Add(t);
				}
			}
			return found.ToArray();
		}
	}
}
