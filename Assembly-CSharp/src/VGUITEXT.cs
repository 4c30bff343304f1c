/*
 * Opens and closes a full-screen layout area without drawing anything.
 */
using UnityEngine;

public class VGUITEXT : VRGUI
{
	public Texture cursor;

	public int divider = 2;

	public override void OnVRGUI()
	{
		GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
		GUILayout.EndArea();
	}
}
