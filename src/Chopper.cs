/*
 * Moves the object vertically to the Y of the level marker that the game controller marks as
 * current, easing over a given duration. AdvanceChopper records the start and target heights and
 * sets the advancing flag. Update then interpolates each frame until the duration has elapsed.
 */
using UnityEngine;

public class Chopper : MonoBehaviour {
  GameController gameController;

  public float currentChopperPosY = 7.1f;
  public float chopperMoveDistance = 1f;
  public float chopperMoveDuration = 1f;
  public float oldChopperPosY;
  public float newChopperPosY;
  public float chopperMoveTimePassed;
  public bool isChopperAdvancing;

  void Start() {
    gameController = Utils.GetGameController();
  }

  void Update() {
    if (isChopperAdvancing) {
      chopperMoveTimePassed += Time.deltaTime;
      float moveFraction = chopperMoveTimePassed / chopperMoveDuration;
      transform.position = new Vector3(transform.position.x, Mathf.SmoothStep(oldChopperPosY, newChopperPosY, moveFraction), transform.position.z);

      // On the last frame moveFraction can exceed 1, but SmoothStep clamps it, so the object lands
      // exactly on the target height.
      if (chopperMoveTimePassed >= chopperMoveDuration) {
        isChopperAdvancing = false;
        chopperMoveTimePassed = 0;
      }
    }
  }

  public void AdvanceChopper(float moveDur) {
    Debug.Log("AdvanceChopper() has been called in Chopper.cs");
    chopperMoveDuration = moveDur;
    chopperMoveTimePassed = 0;

    oldChopperPosY = transform.position.y;

    newChopperPosY = gameController.chopperLvlRefs[gameController.currentChopperLvl].transform.position.y;

    isChopperAdvancing = true;
  }
}
