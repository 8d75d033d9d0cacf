/*
 * Offsets this object's position by noise for a set duration and magnitude, then puts it back;
 * setting test starts a sample shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerlinShake : MonoBehaviour {
	public float speed = 2.8f;
	public bool test = false;
	
	public PerlinShake () {
	}

	public void PlayShake (float dur, float mag) {
		// A stopped shake skips its reset, so the new shake's origin is wherever the object stands
		// now.
		StopAllCoroutines ();
		StartCoroutine (Shake (dur, mag));
	}

	void Update()
	{
		if (test) {
			test = false;
			PlayShake (0.34f, 0.032f);
		}
	}

	IEnumerator Shake (float dur, float mag) {
		float elapsed = 0.0f;
			Vector3 originalCamPos = this.transform.position;

		float randomStart = Random.Range (-1000f, 1000f);
		// for every frame in the duration of the shake
		while (elapsed < dur) {
			elapsed += Time.deltaTime;
			float percentComplete = elapsed / dur;
			// Full strength for the first half, then a linear fade: at 75% complete the damper is
			// 0.5.
			float damper = 1.0f - Mathf.Clamp (2.0f * percentComplete - 1.0f, 0.0f, 1.0f);
			float alpha = randomStart + speed * percentComplete;
			float x = Util.Noise.GetNoise(alpha, 0, 0) * 2 - 1;
			float y = Util.Noise.GetNoise(0, alpha, 0) * 2 - 1;
			x *= mag * damper;
			y *= mag * damper;
				this.transform.position = new Vector3(x + originalCamPos[0], y + originalCamPos[1], originalCamPos.z);
			yield return null;
		}
		this.transform.position = originalCamPos;
	}
}
