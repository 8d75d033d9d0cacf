/*
 * Grows the text from one exclamation mark to two at 0.4 seconds and three from 0.8 seconds on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpBarely : MonoBehaviour {

	float timePassed;
	float timeMult;

	void Start () {
		
	}
	
	void Update () {
		timePassed += Time.deltaTime;
		timeMult = timePassed * 2.5f;
		if (timeMult >= 2) {
			GetComponent<Text> ().text = "BARELY!!!";
		} else if (timeMult >= 1) {
			GetComponent<Text>().text = "BARELY!!";
		} else if (timeMult >= 0) {
			GetComponent<Text>().text = "BARELY!";
		}
	}
}
