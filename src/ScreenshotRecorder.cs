/*
 * Captures gameplay two ways: as rolling GIF recordings through the Recorder component, and as
 * still screenshots that are later shown as selectable previews on a canvas. Start begins
 * recording, wires the Recorder callbacks and deletes capture files left by earlier runs.
 * OnFileSaved then rotates a queue of GIF paths. CaptureScreenshot queues a still's base path
 * while TakeScreenshot grabs the frame and writes its raw texture bytes on a background thread.
 * DisplayScreenshotOptions later reads those raw files, writes PNG copies and builds stacked
 * preview images. File writes and deletes run on low-priority threads kept in threadList, which
 * OnDestroy joins.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using Moments;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// GIF Capture Controller
/// This is the main controller for capturing and sharing
/// </summary>
[RequireComponent(typeof(Recorder))]
[AddComponentMenu("")]
public class ScreenshotRecorder : MonoBehaviour {

	/// <summary>
	/// Set in Start, so SaveRecording and the callbacks need Start to have run first.
	/// </summary>
	private Recorder m_Recorder = null;
	/// <summary>
	/// Save progress as a percentage; a reported 0.4 becomes 40.
	/// </summary>
	private float	 m_Progress = 0f;

	private const int NumberOfGifsToSave = 3;
	/// <summary>
	/// Saved GIF paths, oldest first; OnFileSaved deletes the oldest before adding once three are
	/// held.
	/// </summary>
	private Queue<string> gifQueue = new Queue<string>(NumberOfGifsToSave);

	private const int NumberOfStillsToSave = 1;
	/// <summary>
	/// Base paths without extension; the raw bytes live at path + ".t2d" and the PNG copy at path +
	/// ".png".
	/// </summary>
	private Queue<string> stillShotQueue = new Queue<string>(NumberOfStillsToSave);
	/// <summary>
	/// Each preview GameObject is named with its still's base path, which GetSelectedStillFilePath
	/// returns; order follows stillShotQueue, oldest first.
	/// </summary>
	private List<GameObject> imagePreviews = new List<GameObject>(NumberOfStillsToSave);
	private int selectedPreviewIndex = 0;
	
	private string m_LastFile = string.Empty;

	private string SaveFolder = null;
	private bool m_IsSaving = false;

	/// <summary>
	/// With a reference resolution of 1000x2000 the preview is 450x900, and the border is 50 larger
	/// in each dimension, so 500x950.
	/// </summary>
	private const double HeightWidthPreviewMultiplier = 0.45;
	private const int PreviewYOffset = 100;
	private const int BorderHeightWidthDelta = 50;

	private bool isShareButtonClicked;

	/// <summary>
	/// Every background file thread started here, so OnDestroy can wait for pending writes and
	/// deletes.
	/// </summary>
	private List<Thread> threadList = new List<Thread>();

	void Start() {
		// get recorder
		m_Recorder = GetComponent<Recorder>();
		
		// tell it to record
		m_Recorder.Record();
		
		// setup delegates
		m_Recorder.OnPreProcessingDone = OnProcessingDone;
		// Recorder reports progress and the final path through these callbacks; OnFileSaved drives
		// the GIF queue rotation.
		m_Recorder.OnFileSaveProgress = OnFileSaveProgress;
		m_Recorder.OnFileSaved = OnFileSaved;		

		// Captures go to persistent storage unless a folder was already set.
		if (string.IsNullOrEmpty(SaveFolder)) {
			SaveFolder = Application.persistentDataPath;
		}

		// Clear out any old screenshot files
		string[] filesWithoutExt = Directory.GetFiles(SaveFolder, GameConstants.ScreenshotFilenamePrefix + "*");
		foreach (string file in filesWithoutExt) {
			deleteFile(file);
		}

		// Clear out any old gif-related files
		filesWithoutExt = Directory.GetFiles(SaveFolder, "GifCapture-*");
		foreach (string file in filesWithoutExt) {
			deleteFile(file);
		}				
	}

	/// <summary>
	/// After Save has gathered its frames, recording restarts at once, so capture continues while
	/// the file is written.
	/// </summary>
	private void OnProcessingDone() {
		m_IsSaving = true;
		m_Recorder.Record();
	}

	private void OnFileSaveProgress(int id, float percent) {
		m_Progress = percent * 100f;
	}

	private void OnFileSaved(int id, string filepath) {
		m_LastFile = filepath;
		m_IsSaving = false;

		// Evicts the oldest GIF first, so a fourth save leaves three files on disk.
		if (gifQueue.Count >= NumberOfGifsToSave) {

			string fileToDelete;

			lock (gifQueue) {
				fileToDelete = gifQueue.Dequeue();
			}

			deleteFile(fileToDelete);
		}

		// The queue is locked because these callbacks may arrive off the main thread.
		lock (gifQueue) {
			gifQueue.Enqueue(m_LastFile);
		}		
	}

	/// <summary>
	/// Blocks until every file thread ends, so no write or delete is cut off when the component
	/// goes away.
	/// </summary>
	private void OnDestroy()
	{
		foreach (Thread thread in threadList) {
			thread.Join ();
		}
	}

	public void SaveRecording() {		
		m_Recorder.Save();
	}

	/// <summary>
	/// Must be run with StartCoroutine; it waits the given delay and then saves.
	/// </summary>
	public IEnumerator SaveDelayedRecording(float delayInSeconds) {
		yield return new WaitForSeconds(delayInSeconds);

		SaveRecording();
	}

	public string GetLastGifFilePath() {
		return m_LastFile;
	}

	public string GetLastStillFilePath() {
		// Peek gives the oldest queued still; with room for one it is the only one.
		return stillShotQueue.Count > 0 ? stillShotQueue.Peek() : string.Empty;
	}

	/// <summary>
	/// Sprites and textures made in DisplayScreenshotOptions are destroyed explicitly because
	/// destroying the GameObject does not free them; stillShotQueue is left as is.
	/// </summary>
	public void ClearStillsList() {
		foreach (GameObject image in imagePreviews) {
			Sprite sprite = image.GetComponent<UnityEngine.UI.Image>().sprite;
			Destroy(sprite.texture);
			Destroy(sprite);
			// Detaches at once, since Destroy only takes effect at the end of the frame.
			image.transform.SetParent(null);
			Destroy(image);
		}

		imagePreviews.Clear();
		selectedPreviewIndex = 0;
	}

	public string GetSelectedStillFilePath() {
		// Returns null when no previews exist or the selection is out of range.
		if (imagePreviews is null || imagePreviews.Count <= selectedPreviewIndex)
			return null;

		return imagePreviews[selectedPreviewIndex].name;
	}

	public IEnumerator CaptureScreenshot(float delayInSeconds)
	{
		yield return new WaitForSeconds (delayInSeconds);

		// The timestamp runs to ten-thousandths of a second, so close captures get distinct names.
		string filepath = SaveFolder + "/" + GameConstants.ScreenshotFilenamePrefix + System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
		// The path is queued before its raw file exists, which is why ScreenshotCount checks for
		// the files.
		StartCoroutine(TakeScreenshot(filepath));

		Debug.Log("raw screenshot captured: " + filepath);

		// With room for one still, each new capture removes the previous still's raw, PNG and meta
		// files.
		if (stillShotQueue.Count >= NumberOfStillsToSave) {

			string fileToDelete;

			lock (stillShotQueue) {
				fileToDelete = stillShotQueue.Dequeue();
			}

			deleteFileAndMetaFile(fileToDelete);
		}

		lock (stillShotQueue) {
			stillShotQueue.Enqueue(filepath);

			Debug.Log("raw screenshot queued: " + filepath + "; queue count now " + stillShotQueue.Count);
		}
	}

	/// <summary>
	/// WaitForEndOfFrame lets ReadPixels read the fully rendered frame; the one-second pauses
	/// spread the work, so the raw file appears about three seconds later.
	/// </summary>
	IEnumerator TakeScreenshot(string filepath)
	{
		yield return new WaitForEndOfFrame();

		Texture2D screenImage = new Texture2D(Screen.width, Screen.height);
		//Get Image from screen
		screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		yield return new WaitForSeconds (1f);
		screenImage.Apply();
		yield return new WaitForSeconds (1f);
		// Raw bytes are taken before the texture is destroyed, and the thread writes only that
		// array.
		byte[] rawData = screenImage.GetRawTextureData();
		Destroy(screenImage);
		yield return new WaitForSeconds (1f);

		Thread thread = new Thread(new ThreadStart(() => 
			{
				File.WriteAllBytes(filepath + ".t2d", rawData);
			}));

		thread.Priority = System.Threading.ThreadPriority.Lowest;
		thread.Start();
		threadList.Add(thread);
	}

	/// <summary>
	/// screenshotViewer must carry a Canvas and a CanvasScaler; call it once ScreenshotCount is
	/// non-zero so every .t2d file exists.
	/// </summary>
	public void DisplayScreenshotOptions(GameObject screenshotViewer) {

		Transform gameCanvasTransform = screenshotViewer.transform.GetComponent<Canvas>().transform;
		CanvasScaler canvasScaler = screenshotViewer.transform.GetComponent<CanvasScaler>();

		// Size the image based on the size of the canvas (target window)
		int imageWidth = (int) (canvasScaler.referenceResolution.x * HeightWidthPreviewMultiplier);
		int imageHeight = (int) (canvasScaler.referenceResolution.y * HeightWidthPreviewMultiplier);

		Debug.Log("stillShotQueue count: " + stillShotQueue.Count);

		int i = 1;
		foreach (string screenshotFilePath in stillShotQueue) {
			Debug.Log("screenshot" + i++ + ": " + screenshotFilePath);
		}

		foreach (string screenshotFilePath in stillShotQueue) {

			// Read in the array of raw data from the file
			var screenshotAsBytes = System.IO.File.ReadAllBytes(screenshotFilePath + ".t2d");

			// Create a texture object and use that to convert to PNG format so we can write it to a file, or
			// otherwise do whatever else we want with the file byte array.
			Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
			screenshot.LoadRawTextureData(screenshotAsBytes);
			screenshot.Apply();

			byte[] pngScreenshotBytes = screenshot.EncodeToPNG();
			string screenshotAsPngFilePath = screenshotFilePath + ".png";

			System.IO.File.WriteAllBytes(screenshotAsPngFilePath, pngScreenshotBytes);
			Debug.Log("Saved screenshot to file: " + screenshotAsPngFilePath);

			if (screenshot == null) {
				Debug.LogWarning("screenshot is null after trying to read in file for preview: " + screenshotFilePath + "; screenshotAsBytes is " + (screenshotAsBytes != null ? " not " : string.Empty) + "null");
				continue;
			}

			// Create the object we'll display on the viewer
			string previewScreenshotName = screenshotFilePath;
			Debug.Log("Preview Screenshot Name: " + previewScreenshotName + "; Path: " + screenshotFilePath);
			GameObject imagePreview = new GameObject(previewScreenshotName);
			imagePreview.transform.SetParent(gameCanvasTransform);
	        imagePreview.AddComponent<RectTransform>();
			imagePreview.AddComponent<UnityEngine.UI.Image>();

			var imagePreviewRect = imagePreview.GetComponent<RectTransform>();
	        // Every preview sits at the same spot, so they stack and only the last sibling is
	        // visible.
	        imagePreviewRect.anchoredPosition = new Vector2(0f, PreviewYOffset);
	        imagePreviewRect.localScale = new Vector3(1f, 1f, 1f);
	        imagePreviewRect.sizeDelta = new Vector2(imageWidth, imageHeight);
	        
			var imagePreviewImage = imagePreview.GetComponent<UnityEngine.UI.Image>();
			var rect = new Rect();
			// The sprite covers the whole texture from its lower-left corner.
			rect.size = new Vector2(Screen.width, Screen.height);
			Sprite sprite = Sprite.Create(screenshot, rect, Vector2.zero);
			imagePreviewImage.sprite = sprite;

			imagePreviews.Add(imagePreview);
			Debug.Log("imagePreview added: " + screenshotFilePath + "; count now: " + imagePreviews.Count);
		}

		if (stillShotQueue.Count > 0) {
			// Size the border that goes around the currently-selected preview
			Transform screenshotBorderTransform = screenshotViewer.transform.Find("Screenshot Border");
			if (screenshotBorderTransform != null) {
				var screenshotBorderRect = screenshotBorderTransform.GetComponent<RectTransform>();
				if (screenshotBorderRect != null) {
					screenshotBorderRect.anchoredPosition = new Vector2(0f, PreviewYOffset);
			        screenshotBorderRect.localScale = new Vector3(1f, 1f, 1f);
			        screenshotBorderRect.sizeDelta = new Vector2(imageWidth + BorderHeightWidthDelta, imageHeight + BorderHeightWidthDelta);				
				}
			}

			// The last index is the newest still, since the queue runs oldest first.
			selectAndMoveToFront(stillShotQueue.Count - 1);
		} else {
			Debug.LogWarning("stillShotQueue is empty!");
		}
	}

	/// <summary>
	/// Making the image the last sibling draws it on top of the other stacked previews.
	/// </summary>
	private void selectAndMoveToFront(int imageIndex) {

		GameObject imageToMove = imagePreviews[imageIndex];

		if (imageToMove == null) {
			Debug.LogError("Index provided that doesn't exist!");
			return;
		}

		selectedPreviewIndex = imageIndex;
		imageToMove.transform.SetSiblingIndex(imageToMove.transform.parent.childCount - 1);
	}

	/// <summary>
	/// Steps toward older previews and stops at index 0.
	/// </summary>
	public void ScrollRight() {

		int index = selectedPreviewIndex - 1;
		index = index < 0 ? 0 : index;
		selectAndMoveToFront(index);
	}

	/// <summary>
	/// Steps toward newer previews and stops at the last index.
	/// </summary>
	public void ScrollLeft() {

		int index = selectedPreviewIndex + 1;
		index = index >= imagePreviews.Count ? imagePreviews.Count - 1 : index;
		selectAndMoveToFront(index);
	}

	/// <summary>
	/// Each arrow is hidden at its end of the list; with one preview both arrows are hidden.
	/// </summary>
	public void SetScreenshotArrowsStatus(Button left, Button right) {
		bool leftActive = selectedPreviewIndex < imagePreviews.Count - 1;
		bool rightActive = selectedPreviewIndex > 0;

		left.interactable = leftActive;
		left.gameObject.SetActive(leftActive);
		right.interactable = rightActive;
		right.gameObject.SetActive(rightActive);
	}

	/// <summary>
	/// Zero until every queued still's raw file is written, about three seconds after capture.
	/// </summary>
	public int ScreenshotCount() {
		// An empty queue passes All and yields zero.
		return stillShotQueue.All(path => File.Exists(path + ".t2d")) ? stillShotQueue.Count : 0;
	}

	/// <summary>
	/// Existence is checked inside the thread, so a missing file is skipped quietly.
	/// </summary>
	private void deleteFile(string filename) {
		Thread thread = new Thread(new ThreadStart(() 
			=> 
				{
					Debug.Log("Deleting screen capture file: " + filename);
	
					if (System.IO.File.Exists(filename))
					{
						System.IO.File.Delete(filename);
					}
				}));

		thread.Priority = System.Threading.ThreadPriority.Lowest;
		thread.Start();
		threadList.Add(thread);
	}

	/// <summary>
	/// The meta name is built from the ".t2d" name, giving path + ".t2d.meta".
	/// </summary>
	private void deleteFileAndMetaFile(string filename) {
		string pngFilename = filename + ".png";
		filename = filename + ".t2d";

		Thread thread = new Thread(new ThreadStart(() 
			=> 
				{
					Debug.Log("Deleting screen capture file and associated metafile: " + filename);
			            
					if (System.IO.File.Exists(filename))
					{
						System.IO.File.Delete(filename);
					}

					if (System.IO.File.Exists(pngFilename))
					{
						System.IO.File.Delete(pngFilename);
					}

					string metaFilename = filename + ".meta";
					if (System.IO.File.Exists(metaFilename)) {
						System.IO.File.Delete(metaFilename);
					}
				}));

		thread.Priority = System.Threading.ThreadPriority.Lowest;
		thread.Start();
		threadList.Add(thread);
	}
}
