/*
 * Bobs the object up and down by adding a small sine-based offset to its Y on every unpaused
 * frame.
 */
using UnityEngine;

public class ChopperNull : MonoBehaviour {

  void Start() {

  }

  void Update() {

    if (Time.timeScale != 0) {

      transform.position = new Vector3(transform.position.x,
          transform.position.y + Mathf.Sin(Time.time * 2f) * 0.002f,
          transform.position.z);
    }
  }

}
