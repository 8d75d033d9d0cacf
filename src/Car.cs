using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour {

	public GameController gameController;
	public bool isGameOver = false;

	// Use this for initialization
	void Start () {	
		StartCoroutine(StartNextCar());
	}
	
	// Update is called once per frame
	void Update ()
    {
	}


	/// <summary>
	/// Requests the next car 2.2 s after this one starts, unless game over was set or no controller
	/// is assigned.
	/// </summary>
	IEnumerator StartNextCar()
	{
		yield return new WaitForSeconds(2.2f);
		if(!isGameOver && (gameController != null))
		{
			gameController.StartCar();
		}
	}
}
