// Stand-in for the Unity engine's camera, renderers, textures, animation, sound and lights. Nothing is
// drawn or heard: each holds what the scripts set, and renderers report leaving the main camera's view.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				foreach (GameObject g in Engine.Live()) {
					if (g.tag == "MainCamera" && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
				}
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = orthographicSize;
			float w = h * Screen.width / Screen.height;
			return new Vector3((p.x - c.x + w) / (2 * w), (p.y - c.y + h) / (2 * h), p.z - c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Renderer : Component {
		public Vector2 size;
		internal bool wasVisible;

		public Bounds bounds {
			get {
				Vector3 s = transform.localScale;
				return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
			}
		}

		internal static void CheckVisibility() {
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 c = cam.transform.position;
			float h = cam.orthographicSize;
			Bounds view = new Bounds(new Vector3(c.x, c.y, 0), new Vector3(2 * h * Screen.width / Screen.height, 2 * h, 0));
			foreach (GameObject g in Engine.Live()) {
				Renderer r = g.GetComponent<Renderer>();
				if (r == null) continue;
				bool visible = r.bounds.Overlaps(view);
				// Only leaving the view is reported; Unity also sends OnBecameVisible when a
				// renderer comes into view.
				if (r.wasVisible && !visible) Engine.SendToObject(g, "OnBecameInvisible");
				r.wasVisible = visible;
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public string sortingLayerName = "Default";
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			// The pivot is ignored here, while Unity keeps it on the sprite.
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class Texture2D : Object {
		public int width;
		public int height;
		byte[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}

		// Nothing is rendered, so the screen reads as blank pixels.
		public void ReadPixels(Rect source, int destX, int destY) {
			Array.Clear(pixels, 0, pixels.Length);
		}

		public void Apply() {
		}

		public byte[] GetRawTextureData() {
			return (byte[])pixels.Clone();
		}

		public void LoadRawTextureData(byte[] data) {
			if (data.Length != pixels.Length) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
			pixels = (byte[])data.Clone();
		}

		public byte[] EncodeToPNG() {
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}
	}

	public class UnityException : Exception {
		public UnityException(string message) : base(message) {
		}
	}

	public class Animator : Behaviour {
		public float speed = 1f;
		public string state;
		public List<string> triggers = new List<string>();

		public void Play(string stateName) {
			state = stateName;
		}

		public void SetTrigger(string name) {
			triggers.Add(name);
		}

		public void StopPlayback() {
		}

		internal override void Cloned() {
			triggers = new List<string>();
		}
	}

	public class AudioClip : Object {
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying;
		public AudioClip lastOneShot;

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {
			// The volume scale is ignored here, while Unity multiplies the one-shot's volume by
			// it.
			lastOneShot = clip;
		}
	}

	public class Light : Behaviour {
		public float intensity = 1f;
	}

	public class WindZone : Component {
		public float windMain;
	}

	public class ParticleSystem : Component {
	}
}
