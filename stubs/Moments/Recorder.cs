// Stand-in for the Moments GIF recorder (bound to the renderer, not rebuilt): Save writes a blank GIF
// into the data folder and reports through the three callbacks in order.
using System;
using System.IO;
using UnityEngine;

namespace Moments {
	public class Recorder : MonoBehaviour {
		static readonly byte[] BlankGif = {
			0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0x80, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF,
			0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0, 0x3B
		};
		public Action OnPreProcessingDone;
		public Action<int, float> OnFileSaveProgress;
		public Action<int, string> OnFileSaved;
		int saves;

		public void Record() {
		}

		public void Save() {
			saves++;
			OnPreProcessingDone?.Invoke();
			string path = Path.Combine(Application.persistentDataPath, "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
			File.WriteAllBytes(path, BlankGif);
			OnFileSaveProgress?.Invoke(saves, 1f);
			OnFileSaved?.Invoke(saves, path);
		}
	}
}
