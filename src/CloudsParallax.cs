using UnityEngine;

/// <summary>
/// Clouds follow the camera at 90% of its movement, so they seem to move more slowly than the scene
/// behind them.
/// </summary>
public class CloudsParallax : MonoBehaviour {

  public Camera cam;

  // Use this for initialization
  void Start() {
  }

  // Update is called once per frame
  void Update() {
    // With the camera at (10, 5) the clouds sit at (9.8, 5.3); Z stays unchanged to keep draw
    // depth.
    transform.position = new Vector3((cam.transform.position.x * 0.9f) + 0.8f,
                                     (cam.transform.position.y * 0.9f) + 0.8f,
                                     transform.position.z);
  }
}
