using UnityEngine;


/// Purchasing imports
using UnityEngine.Purchasing;

public class Audio : MonoBehaviour
{
	public AudioSource musicMelody;
	public AudioSource musicBass;
	public AudioSource musicDrums;
    public AudioSource sfx;
	public float initialMusicMelodyVol;

    // Use this for initialization
    void Start ()
    {
		// Stores the melody volume as set in the scene before anything changes it; musicMelody
		// must be assigned.
		initialMusicMelodyVol = musicMelody.volume;
    }

	// Update is called once per frame
	void Update () 
	{		
	}
}
