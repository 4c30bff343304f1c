/*
 * Shows a centred menu of items that can be placed and reports the choice through a callback. Each
 * button passes a fixed key string, and "cancel" passes an empty string. The callback is invoked
 * without a null check, so AddCallback must be called before a click reaches Draw. Buttons are
 * stacked in one column inside a 255×450 background group.
 */
using System;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class IEDSelectScreen : IScreen
{
	/// <summary>
	/// Only one listener is kept; each AddCallback call replaces the previous one.
	/// </summary>
	private Action<string> callback;

	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect bgRect     = new Rect(0,0,255,450);	
	private Rect buttonRect = new Rect(0,0,0,0);
	
	private GUIStyle buttonStyle = new GUIStyle();
	/// <summary>
	/// buttonStyle2 draws grey text and keeps the normal background on hover, so its buttons show
	/// no hover change; Draw uses only buttonStyle.
	/// </summary>
	private GUIStyle buttonStyle2 = new GUIStyle();
	private GUIStyle buttonStyle3 = new GUIStyle();
	
	
	public IEDSelectScreen()
	{
		bg = Resources.Load("UI/Background") as Texture;
		
		buttonNormal  = Resources.Load("UI/Label") as Texture;
		buttonOver    = Resources.Load("UI/LabelOver") as Texture;
		
		// Every button takes the Label texture's size, and rows are spaced by this height.
		buttonRect.width  = buttonNormal.width;
		buttonRect.height = buttonNormal.height;
		
		buttonStyle.padding   = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		// If the loaded asset is not a Texture2D, `as` yields null and the style has no
		// background.
		buttonStyle.normal.background  = buttonNormal as Texture2D;
		buttonStyle.hover.background   = buttonOver as Texture2D;
		buttonStyle.normal.textColor   = Color.black;
		buttonStyle.hover.textColor    = Color.black;
		
		buttonStyle2.padding   = new RectOffset(20, 10, 5, 5);
		buttonStyle2.alignment = TextAnchor.MiddleLeft;
		buttonStyle2.normal.background  = buttonNormal as Texture2D;
		buttonStyle2.hover.background   = buttonNormal as Texture2D;
		buttonStyle2.normal.textColor   = Color.gray;
		buttonStyle2.hover.textColor    = Color.gray;
		
		buttonStyle3.padding   = new RectOffset(20, 10, 5, 5);
		buttonStyle3.alignment = TextAnchor.MiddleLeft;
		buttonStyle3.normal.background  = buttonNormal as Texture2D;
		buttonStyle3.hover.background   = buttonOver as Texture2D;
		buttonStyle3.normal.textColor   = Color.black;
		buttonStyle3.hover.textColor    = Color.black;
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
        // Centres the panel; for an 800×600 screen it lands at (272.5, 75).
        bgRect.x = Screen.width * 0.5f - bgRect.width * 0.5f;
        bgRect.y = Screen.height * 0.5f - bgRect.height * 0.5f;

        GUI.DrawTexture(bgRect, bg);
        GUI.BeginGroup(bgRect);

        // Inside the group, x = 20 and the row offsets are relative to the panel's top-left
        // corner.
        buttonRect.x = 20;
		
		buttonStyle.normal.textColor = Color.black;

		// Row i sits at height × i + 20; with 30 px buttons the rows are 20, 50, … 260.
		buttonRect.y = buttonRect.height * 0 + 20;
		if( GUI.Button(buttonRect, "Place cardboard box IED", buttonStyle) )
		{
            callback.Invoke("cardboardbox");
		}

		buttonRect.y = buttonRect.height * 1 + 20;
		if( GUI.Button(buttonRect, "Place briefcase IED", buttonStyle) )
		{
            callback.Invoke("briefcase");
		}

        buttonRect.y = buttonRect.height * 2 + 20.0f;
        if (GUI.Button(buttonRect, "Place munitions IED Type A", buttonStyle))
        {
            callback.Invoke("munitionsA");
        }
        buttonRect.y = buttonRect.height * 3 + 20.0f;
        if (GUI.Button(buttonRect, "Place munitions IED Type B", buttonStyle))
        {
            callback.Invoke("munitionsB");
        }

        buttonRect.y = buttonRect.height * 4 + 20;
        if (GUI.Button(buttonRect, "Place Dirtybomb IED", buttonStyle))
		{
            callback.Invoke("dirtybomb");
		}

        buttonRect.y = buttonRect.height * 5 + 20.0f;
        if (GUI.Button(buttonRect, "Place EVAC Bus", buttonStyle))
        {
            // The callback receives "bombtable", not the button text, so listeners must match on
            // this key.
            callback.Invoke("bombtable");
        }

        buttonRect.y = buttonRect.height * 6.0f + 20.0f;
        if (GUI.Button(buttonRect, "Place SUV", buttonStyle))
        {
            callback.Invoke("SUV");
        }

        buttonRect.y = buttonRect.height * 7.0f + 20.0f;
        if (GUI.Button(buttonRect, "Place Van", buttonStyle))
        {
            callback.Invoke("van");
        }

        buttonRect.y = buttonRect.height * 8.0f + 20.0f;
        if (GUI.Button(buttonRect, "Place Bleacher", buttonStyle))
        {
            callback.Invoke("bleacher");
        }

		
		buttonStyle.normal.textColor = Color.black;
		
		// Cancel is anchored to the panel bottom at 450 − (height + 10), e.g. 410 for 30 px
		// buttons, independent of the row count.
		buttonRect.y = bgRect.height-(buttonRect.height+10);
		if( GUI.Button(buttonRect, "cancel", buttonStyle) )
		{
            // An empty string is the cancel signal for this screen.
            callback.Invoke("");
		}

		
		
		GUI.EndGroup();
    }
	
}
