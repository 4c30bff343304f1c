/*
 * Moves a colliding object to the exit transform behind a camera fade. The static last holds the
 * teleporter just used, so the destination trigger skips an object arriving from its own exit
 * until that object leaves.
 */
using UnityEngine;
using System.Collections;

public class TeleportScript : MonoBehaviour {

	public Transform exit;
	private static Transform last;
	private CameraFade cameraFade;

	// Looked up at each fade: the VR rig switches the desktop camera off after the scene loads.
	void FindCameraFade() {
		Camera camera = Camera.main;
		
		cameraFade = camera.GetComponent<CameraFade> ();
		
		if ( cameraFade == null) {
			cameraFade = camera.gameObject.AddComponent<CameraFade>();
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (exit == last)
			return;
		
		StartCoroutine (TeleportWithFade (other));
	}
	
	void OnTriggerExit() {
		if (exit == last)
			last = null;
	}
	
	void TeleportToExit(Collider other) {
		// Stored before moving, so the destination's OnTriggerEnter sees exit == last and does not
		// send the object back.
		last = transform;
		other.transform.position = exit.transform.position;
	}
	
	IEnumerator TeleportWithFade(Collider other) {
		FindCameraFade ();
		cameraFade.FadeOutScene ();
		
		yield return new WaitForSeconds (cameraFade.fadeTime + 0.1f);
		
		TeleportToExit (other);
		
		cameraFade.FadeInScene ();

		yield return new WaitForSeconds (cameraFade.fadeTime);
	}
}
