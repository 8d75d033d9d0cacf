/*
 * Ties the music and sound-effect toggles to the volume of audio sources reached through the
 * GameController found in Start. ToggleMusic and ToggleSfx set those sources to the controller's
 * on-volume or to zero. The SetToggleValue methods change a toggle and apply its volume. IsMusicOn
 * and IsSfxOn read the toggle state back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour 
{
	private GameController gameController;

	public Toggle musicToggle;
	public Toggle sfxToggle;

	public GameObject audioMusicMelody;
	public GameObject audioMusicBass;
	public GameObject audioMusicDrums;
	public GameObject audioSfx;

	public AudioClip musicMenuMelody;
	public AudioClip musicMenuDrums;

	public AudioClip musicNewYorkMelody;
	public AudioClip musicNewYorkBass;
	public AudioClip musicNewYorkDrums;

	public AudioClip sfxStart;
	public AudioClip sfxGameOver;

	// Use this for initialization
	void Start () 
	{
		// May be null if no tagged controller exists; the toggle methods need it to be set.
		gameController = Utils.GetGameController();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void ToggleMusic(bool isMusicOn)
	{
		if (isMusicOn)
		{
			// The three music layers are set together so they keep playing in balance.
			gameController.audioMusicMelody.GetComponent<AudioSource>().volume = gameController.audioMusicOnVolume;
			gameController.audioMusicBass.GetComponent<AudioSource>().volume = gameController.audioMusicOnVolume;
			gameController.audioMusicDrums.GetComponent<AudioSource>().volume = gameController.audioMusicOnVolume;
		}
		else
		{
			gameController.audioMusicMelody.GetComponent<AudioSource>().volume = 0.0f;
			gameController.audioMusicBass.GetComponent<AudioSource>().volume = 0.0f;
			gameController.audioMusicDrums.GetComponent<AudioSource>().volume = 0.0f;
		}
	}

	public void ToggleSfx(bool isSfxOn)
	{
		if (isSfxOn)
		{
			gameController.audioSfx.GetComponent<AudioSource>().volume = gameController.audioSfxOnVolume;
		}
		else
		{
			gameController.audioSfx.GetComponent<AudioSource>().volume = 0.0f;
		}
	}

	public void SetMusicToggleValue(bool isMusicOn)
	{
		musicToggle.isOn = isMusicOn;
		// Applying the volume directly covers the case where isOn was already equal and raised no
		// change event.
		ToggleMusic(isMusicOn);
	}

	public void SetSfxToggleValue(bool isSfxOn)
	{
		sfxToggle.isOn = isSfxOn;
		ToggleSfx(isSfxOn);
	}

	public bool IsMusicOn()
	{
		return musicToggle.isOn;
	}

	public bool IsSfxOn()
	{
		return sfxToggle.isOn;
	}
}
