using UnityEngine;

/// <summary>
/// Plays a coin sound whenever something collides with this object.
/// </summary>
public class Coin : MonoBehaviour {
  GameController gameController;
  public AudioClip sfxCoin;

  // Use this for initialization
  void Start() {
    gameController = Utils.GetGameController();
  }

  // Update is called once per frame
  void Update() {
  }

  /// <summary>
  /// The parameterless form of OnCollisionEnter2D is used because the collision details are not
  /// needed.
  /// </summary>
  void OnCollisionEnter2D() {
    // The sound plays only when the player has sound effects turned on.
    if (gameController.IsSfxOn()) {
      gameController.audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxCoin);
    }
  }
}
