/*
 * Holds the pause flag and passes each Pause or Unpause call to every registered observer, in the
 * order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseSubject {
	public bool IsPaused = false;
	private List<PauseableObserver> observers = new List<PauseableObserver>();

	public void AddObserver(PauseableObserver observer) {
		observers.Add (observer);
	}

	public void RemoveObserver(PauseableObserver observer) {
		observers.Remove (observer);
	}

	public void Pause() {
		IsPaused = true;
		// An observer added twice is notified twice.
		foreach( PauseableObserver observer in observers ) {
			observer.Pause ();
		}
	}

	public void Unpause() {
		IsPaused = false;
		foreach( PauseableObserver observer in observers ) {
			observer.Unpause ();
		}
	}
}
