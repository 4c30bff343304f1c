using UnityEngine;

public class CopyUICheckbox : MonoBehaviour {

	public UICheckbox target;
	private UICheckbox myCheckbox;

	void Awake()
	{
		// Remove any collider that got copied.
		foreach(Collider c in GetComponentsInChildren<Collider>())
		{
			// With colliders off, clicks cannot reach this copy, so the only thing that changes it
			// is the mirroring below.
			c.enabled = false;
		}
	}

	// Use this for initialization
	void Start () {
		myCheckbox = GetComponent<UICheckbox>();

		// Disable the tag checkbox logic if it's on us. We don't want that running, since it will
		// overwrite the values we're copying here.
		if (GetComponent<TagCheckbox>() != null)
			GetComponent<TagCheckbox>().enabled = false;
		if (GetComponent<TagStringOption>() != null)
			GetComponent<TagStringOption>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (myCheckbox == null) {
			myCheckbox = GetComponent<UICheckbox>();
		}
		// This is a one-way mirror. The checkbox is written only when it differs from the target,
		// so an unchanged target leaves it untouched.
		if (target.isChecked != myCheckbox.isChecked) {
			myCheckbox.isChecked = target.isChecked;
		}
	}
}
