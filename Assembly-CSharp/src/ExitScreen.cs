/*
 * Draws a full-screen pause overlay with resume and exit buttons. Resume unloads unused assets and
 * invokes the callback set with AddCallback. Exit drops any patients the player is carrying where
 * they stand, unloads assets and quits the application.
 */
using System;
using UnityEngine;

public class ExitScreen : IScreen
{
	private Action callback;
	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect bgRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
		
	private Vector2 center = Vector2.zero;
	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private GUIStyle buttonStyle = new GUIStyle();
	
	public ExitScreen()
	{
		bg = Resources.Load("UI/Background") as Texture;
		// The texture size set here is replaced in Draw, which stretches the background to the
		// whole screen.
		bgRect.width = bg.width;
		bgRect.height = bg.height;
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		buttonRect.width = (float)buttonNormal.width;
		buttonRect.height = (float)buttonNormal.height;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = buttonNormal as Texture2D;
		buttonStyle.hover.background = buttonOver as Texture2D;
	}
	
	public void AddCallback(Action a)
	{
		this.callback = a;
	}
	
	public void OnScreenActivate()
	{
	}
	
	public void OnScreenDeactivate()
	{
	}
	
	public void Draw()
	{
		center.x = (float)Screen.width * 0.5f;
		center.y = (float)Screen.height * 0.5f;
		
		bgRect.width = (float)Screen.width;
		bgRect.height = (float)Screen.height;
		GUI.DrawTexture(bgRect, bg);
		
		buttonRect.x = center.x - (buttonRect.width * 0.5f);
		// Resume is centred on the screen, and exit starts one button height below the centre.
		// With a 30 px button and a 600 px screen, resume is at 285 and exit at 330.
		buttonRect.y = center.y - (buttonRect.height * 0.5f);
		if(GUI.Button(buttonRect, "resume", buttonStyle))
		{
			Resources.UnloadUnusedAssets();
			callback();
		}
		
		buttonRect.y = center.y + (buttonRect.height);
		if(GUI.Button(buttonRect, "exit", buttonStyle))
		{
if(Global.MyPlayer != null && Global.MyPlayer.PlayerPatientInventory.Count > 0)
{
Global.MyPlayer.DropAllPatientsWhereTheyAre(); //because probably still going to receive an exception
}
			Resources.UnloadUnusedAssets();
			// Application.Quit has no effect when running inside the Unity editor.
			Application.Quit();
		}
	}
}
