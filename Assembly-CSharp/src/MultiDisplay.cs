using UnityEngine;

public class MultiDisplay : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Index 0 is the main display and is always active; at most one extra display is turned
		// on.
		if (Display.displays.Length > 1)
		{
			Display.displays [1].Activate ();
		}
	}
}
