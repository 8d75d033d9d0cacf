// Stand-in for the Unity engine's objects, components and transforms: only what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode() {
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		internal Object Copy() {
			return (Object)MemberwiseClone();
		}

		public static T Instantiate<T>(T original) where T : Object {
			// Only GameObjects can be cloned here, because the original is cast to GameObject and
			// anything else throws InvalidCastException; Unity also accepts a component and clones
			// its GameObject.
			GameObject source = (GameObject)(Object)original;
			return (T)(Object)Engine.Clone(source, source.transform.position, source.transform.rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0f) {
			if (obj != null) Engine.destroyQueue.Add((obj, Time.time + t));
		}

		public static void DestroyObject(Object obj, float t = 0f) {
			Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keep = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		internal bool keep;
		public Transform transform;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			// Every new GameObject gets a RectTransform in this stub, whereas Unity gives it a
			// plain Transform.
			transform = new RectTransform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component, new() {
			if (typeof(T) == typeof(RectTransform) || typeof(T) == typeof(Transform)) return (T)(Component)transform;
			T c = new T();
			Attach(c);
			if (activeInHierarchy && !Engine.loading) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) return t;
			}
			return default(T);
		}

		public static GameObject Find(string name) {
			return Engine.Live().Find(g => g.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return Engine.Live().Find(g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.Live().FindAll(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal virtual void Cloned() {
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines() {
			Engine.StopCoroutines(this);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position {
			// World position is the parent's position plus localPosition, so the parent's rotation
			// and scale are ignored; Unity applies both.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent) {
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = world;
			Engine.ActivationChanged(gameObject, was);
		}

		public int childCount { get { return children.Count; } }

		public Transform Find(string n) {
			// Only direct children are searched, by exact name; Unity also accepts a path of names
			// separated by slashes.
			return children.Find(c => c.gameObject.name == n);
		}

		public void SetSiblingIndex(int index) {
			// A transform with no parent throws NullReferenceException here, whereas Unity orders
			// root objects among themselves.
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
		}

		public void Translate(Vector3 translation) {
			// The offset is added to localPosition as given, while Unity's default moves along the
			// transform's own rotated axes.
			localPosition += translation;
		}

		internal override void Cloned() {
			children = new List<Transform>();
		}
	}

	public class RectTransform : Transform {
		public Vector3 anchoredPosition3D;
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition {
			get { return anchoredPosition3D; }
			set { anchoredPosition3D = new Vector3(value.x, value.y, anchoredPosition3D.z); }
		}
	}

	public static class RectTransformUtility {
		// A UI rect's anchoredPosition is its centre in screen pixels from the bottom left.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) {
			Vector2 d = screenPoint - rect.anchoredPosition;
			return Math.Abs(d.x) <= rect.sizeDelta.x / 2 && Math.Abs(d.y) <= rect.sizeDelta.y / 2;
		}
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) {
		}
	}

	public class SpaceAttribute : Attribute {
	}

	public class HideInInspector : Attribute {
	}

	public class RequireComponent : Attribute {
		public RequireComponent(Type type) {
		}
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}
}
