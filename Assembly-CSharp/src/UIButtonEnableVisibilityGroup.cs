/*
 * On click, shows or hides the target's VisibilityGroup according to state.
 */
using UnityEngine;

public class UIButtonEnableVisibilityGroup : MonoBehaviour {

	public GameObject target;
	public bool state = true;

	void OnClick() {
		target.GetComponent<VisibilityGroup>().visible = state;
	}
}
