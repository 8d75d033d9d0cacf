// Stand-in for Unity's UI (UnityEngine.UI), its events and its scene manager: each control holds what
// the scripts set; the host clicks buttons and toggles through their events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0> {
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			listeners.Add(call);
		}

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Selectable : Behaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable {
		bool value = true;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn {
			get { return value; }
			set {
				if (this.value == value) return;
				this.value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable {
		public static InputField focused;
		public Text textComponent;
		string value = "";

		public string text {
			get { return value; }
			set {
				this.value = value ?? "";
				if (textComponent != null) textComponent.text = this.value;
			}
		}

		public void Select() {
			focused = this;
		}
	}

	public class Canvas : Behaviour {
	}

	public class CanvasScaler : Behaviour {
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement {
	public class AsyncOperation {
	}

	public static class SceneManager {
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
			// This only records the scene index; the returned operation has no progress or isDone,
			// unlike Unity's AsyncOperation.
			Engine.pendingScene = sceneBuildIndex;
			return new AsyncOperation();
		}
	}
}
