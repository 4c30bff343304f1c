using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TagID : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Read once at Start. The label does not follow later changes to the current tag id.
		GetComponent<UILabel>().text = TagDatabase.Instance.GetCurrentTagID();
	}
}
