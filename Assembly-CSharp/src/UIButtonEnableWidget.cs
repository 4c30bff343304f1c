/*
 * On click, enables or disables the target's UIWidget according to state.
 */
using UnityEngine;

public class UIButtonEnableWidget : MonoBehaviour {

	public GameObject target;
	public bool state = true;

	void OnClick() {
		target.GetComponent<UIWidget>().enabled = state;
	}
}
