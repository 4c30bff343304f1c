/*
 * Turns every UIWidget under this object on or off to match visible, whenever visible is set,
 * enabled or started.
 */
using UnityEngine;

public class VisibilityGroup : MonoBehaviour {

	private bool _visible = false;
	public bool visible
	{
		get { return _visible; }
		set { _visible = value; UpdateVisibility(); }
	}
	// Use this for initialization
	void OnEnable () {
		UpdateVisibility();
	}
	void Start () {
		UpdateVisibility();
	}

	private void UpdateVisibility()
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			w.enabled = _visible;
		}
	}
}
