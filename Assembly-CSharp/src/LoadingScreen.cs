/*
 * Shows a centred "LOADING." label, which callers can change through the public label field.
 * AddCallback invokes the given action as soon as it is stored. Draw re-centres the fixed 150x35
 * label on every frame.
 */
using System;
using UnityEngine;

public class LoadingScreen : IScreen
{
	private Action callback;
	private Rect labelRect = new Rect(0.0f, 0.0f, 150, 35);
	private GUIStyle style = new GUIStyle();
	public string label = "LOADING.";
	
	public LoadingScreen()
	{
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
	}
	
	public void AddCallback(Action a)
	{
		this.callback = a;
		callback();
	}
	
	public void OnScreenActivate()
	{
	}
	
	public void OnScreenDeactivate()
	{
	}
	
	public void Draw()
	{
		labelRect.x = (float)Screen.width * 0.5f - (labelRect.width * 0.5f);
		labelRect.y = (float)Screen.height * 0.5f - (labelRect.height * 0.5f);
		GUI.Label(labelRect, label, style);
	}
}
