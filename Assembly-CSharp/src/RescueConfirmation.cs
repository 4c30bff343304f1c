/*
 * Shows a centred 300×180 dialog asking whether to pick up the player. "Rescue Player" sends
 * "rescue" and "Cancel" sends TagRibbonCommands.REMOVE_TAG_CANCEL, the same key the tag removal
 * dialog uses for cancel. The callback is invoked without a null check, so it must be set through
 * AddCallback before a click.
 */
using System;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class RescueConfirmation : IScreen
{
	private Action<string> callback;

	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect buttonRect = new Rect(0,0,0,0);
	
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle LabelStyle  = new GUIStyle();

	private Rect labelRect             = new Rect(0, 0, 220, 35);

	public RescueConfirmation()
	{
		bg = Resources.Load("UI/Background") as Texture;
		
		buttonNormal  = Resources.Load("UI/Label") as Texture;
		buttonOver    = Resources.Load("UI/LabelOver") as Texture;
		
		buttonRect.width  = buttonNormal.width;
		buttonRect.height = buttonNormal.height;
		
		buttonStyle.padding   = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background  = buttonNormal as Texture2D;
		buttonStyle.hover.background   = buttonOver as Texture2D;

    }
	
    private void Update()
    {
		
    }

	public void AddCallback(Action<String> a)
	{
		callback = a;
	}
	
    public void OnScreenActivate()
    {
		
    }

    public void OnScreenDeactivate()
    {
		
    }

    public void Draw()
    {
		// The panel rectangle is rebuilt and recentred on each Draw, so it follows screen size
		// changes.
		Rect r = new Rect(0,0,300,180);
        r.x = Screen.width * 0.5f - r.width * 0.5f;
        r.y = Screen.height * 0.5f - r.height * 0.5f;
        GUI.DrawTexture(r, bg);

        GUI.BeginGroup(r);

		labelRect.x = 40;
		LabelStyle.normal.textColor = Color.white;
		// The prompt sits at y = 35 − 5 = 30 inside the panel, drawn in white with otherwise
		// default style settings.
		labelRect.y = labelRect.height -5;
		GUI.Label(labelRect, "Pick up active player?", LabelStyle);
		
		buttonStyle.normal.textColor = Color.black;
		
        buttonRect.x = 40;
		// Both buttons are stacked up from the bottom with a 10 px margin; 30 px buttons land at y
		// = 110 and 140.
		buttonRect.y = r.height-(2*buttonRect.height+10);
		if( GUI.Button(buttonRect, "Rescue Player", buttonStyle) )
		{
            callback.Invoke("rescue");
		}
		
		buttonRect.y = r.height-(buttonRect.height+10);
		if( GUI.Button(buttonRect, "Cancel", buttonStyle) )
		{
            // Reuses the tag dialog's cancel key rather than a key of its own.
            callback.Invoke(TagRibbonCommands.REMOVE_TAG_CANCEL);
		}
		
		GUI.EndGroup();
    }
	
}
