using UnityEngine;

public class SilantroTimeDestroy : MonoBehaviour {


	public float destroyTime = 5.0f;

	// Use this for initialization
	void Start () {
		// The object is removed destroyTime seconds after Start runs, not after it is created.
		Destroy (gameObject, destroyTime);
	}
}
