// Stand-in for the Unity engine's player loop: the frame the host runs, messages by name, coroutines,
// cloning, destroying and scene loads. Not part of Unity's API; the player and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Action> posted = new List<Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static int pendingScene = -1;
		internal static bool loading;
		static float fixedTime;
		public static bool quit;
		public static List<string> Errors = new List<string>();

		public static void RegisterScene(int index, Action build) {
			scenes[index] = build;
		}

		// Marks a built object as an asset: never updated, found or simulated; path registers it for Resources.
		public static GameObject MakePrefab(GameObject go, string path = null) {
			foreach (GameObject g in Tree(go)) {
				g.asset = true;
				objects.Remove(g);
			}
			if (path != null) Resources.Add(path, go);
			return go;
		}

		public static List<GameObject> Live() {
			return objects.FindAll(g => !g.destroyed && g.activeInHierarchy);
		}

		public static void Post(Action action) {
			posted.Add(action);
		}

		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Kill(g);
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			posted.Clear();
			Errors.Clear();
			Resources.Clear();
			pendingScene = -1;
			quit = false;
			fixedTime = 0;
			Time.Reset();
			Input.Clear();
		}

		public static void Frame() {
			Time.frameCount++;
			// Each frame here advances exactly 1/60 s of unscaled time, however long it really
			// takes; Unity measures the real time between frames.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (Action action in posted.ToArray()) {
				posted.Remove(action);
				Guard(action);
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}
			float frameDelta = Time.deltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time) {
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Broadcast("Update");
			Tick(false);
			Broadcast("LateUpdate");
			Renderer.CheckVisibility();
			Tick(true);
			foreach (var d in destroyQueue.ToArray()) {
				if (d.at <= Time.time) {
					destroyQueue.Remove(d);
					Kill(d.obj);
				}
			}
			Input.Clear();
			if (pendingScene >= 0) LoadScene();
		}

		static void LoadScene() {
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject g in objects.ToArray()) {
				if (g.transform.parent == null && !g.keep) Kill(g);
			}
			objects.RemoveAll(g => g.destroyed);
			loading = true;
			int first = objects.Count;
			scenes[index]();
			loading = false;
			foreach (GameObject g in objects.GetRange(first, objects.Count - first)) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) Awaken(c);
			}
		}

		static void Broadcast(string message) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
			}
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					if (c is MonoBehaviour b && b.enabled && !b.destroyed) list.Add(b);
				}
			}
			return list;
		}

		internal static void SendToObject(GameObject go, string message, object arg = null) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed) Send(b, message, arg);
			}
		}

		internal static void Send(MonoBehaviour b, string message, object arg = null) {
			MethodInfo m = Method(b.GetType(), message);
			if (m == null) return;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			try {
				object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator routine) StartCoroutine(b, routine);
			} catch (Exception e) {
				Error(e);
			}
		}

		static MethodInfo Method(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length > 0)) found = m;
				}
			}
			methods[(type, name)] = found;
			return found;
		}

		static void Guard(Action action) {
			try {
				action();
			} catch (Exception e) {
				Error(e);
			}
		}

		static void Error(Exception e) {
			Errors.Add(e.ToString());
			Debug.LogError(e);
		}

		internal static void Awaken(Component c) {
			if (!(c is MonoBehaviour b) || b.awoken || b.destroyed) return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool was) {
			bool now = go.activeInHierarchy;
			if (was == now || loading) return;
			foreach (GameObject g in Tree(go)) {
				if (!g.activeInHierarchy && now) continue;
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour b)) continue;
					if (now && !b.awoken) {
						Awaken(b);
					} else if (now && b.enabled) {
						Send(b, "OnEnable");
					} else if (!now) {
						// Deactivation here only stops the behaviour's coroutines and sends no
						// OnDisable, unlike Unity, which calls OnDisable on enabled behaviours.
						StopCoroutines(b);
					}
				}
			}
		}

		static List<GameObject> Tree(GameObject root) {
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++) {
				foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
			}
			return list;
		}

		static void Kill(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (GameObject g in Tree(go)) {
					foreach (Component c in g.components.ToArray()) Kill(c);
					g.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.RemoveAll(g => g.destroyed);
			} else if (obj is Component c) {
				if (c is MonoBehaviour b && b.awoken) {
					// Here destroying sends OnDestroy but never OnDisable. Unity calls OnDisable
					// first for an enabled behaviour on an active object.
					Send(b, "OnDestroy");
					StopCoroutines(b);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			foreach (Object o in map.Values) {
				if (o is Component c) Remap(c, map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.parentTransform = null;
			copy.transform.localPosition = position;
			copy.transform.rotation = rotation;
			if (!loading) {
				foreach (GameObject g in Tree(copy)) {
					if (!g.activeInHierarchy) continue;
					foreach (Component c in g.components.ToArray()) Awaken(c);
				}
			}
			return copy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject go = (GameObject)source.Copy();
			go.asset = false;
			go.keep = false;
			go.components = new List<Component>();
			map[source] = go;
			objects.Add(go);
			foreach (Component c in source.components) {
				Component copy = (Component)c.Copy();
				if (copy is MonoBehaviour b) {
					b.awoken = false;
					b.started = false;
				}
				copy.Cloned();
				go.Attach(copy);
				map[c] = copy;
			}
			go.transform = (Transform)map[source.transform];
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentTransform = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		// References into the cloned hierarchy point at the clones, as the engine's Instantiate does.
		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.Name == "gameObject" || f.Name == "parentTransform") continue;
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) {
						f.SetValue(c, mapped);
					} else if (value is Object[] array) {
						Object[] copy = (Object[])array.Clone();
						for (int i = 0; i < copy.Length; i++) {
							if (copy[i] is Object item && map.TryGetValue(item, out Object m)) copy[i] = m;
						}
						f.SetValue(c, copy);
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine co in coroutines) {
				if (co.owner == (object)owner) co.done = true;
			}
		}

		static void Step(Coroutine co) {
			try {
				if (!co.routine.MoveNext()) {
					co.done = true;
					return;
				}
			} catch (Exception e) {
				co.done = true;
				Error(e);
				return;
			}
			co.wait = co.routine.Current;
			co.frame = Time.frameCount;
			if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
		}

		static void Tick(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					continue;
				}
				bool ready;
				if (endOfFrame) {
					ready = co.wait is WaitForEndOfFrame;
				} else if (co.wait is WaitForEndOfFrame) {
					ready = false;
				} else if (co.wait is WaitForSeconds) {
					ready = co.frame < Time.frameCount && Time.time >= co.until;
				} else if (co.wait is Coroutine inner) {
					ready = inner.done;
				} else {
					ready = co.frame < Time.frameCount;
				}
				if (ready) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}
