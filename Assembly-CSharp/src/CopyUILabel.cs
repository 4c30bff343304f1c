using UnityEngine;

public class CopyUILabel : MonoBehaviour {

	public UILabel targetLabel;
	public UILabel myLabel;

	void Start() {
		// This needs a UIInput on the object. Disabling it leaves the label changed only by
		// mirroring.
		GetComponent<UIInput>().enabled = false;
	}

	// Update is called once per frame
	void Update () {
		if (myLabel.text != targetLabel.text)
		{
			myLabel.text = targetLabel.text;
		}
	}
}
