/*
 * Prepares a background, a button style sized from the Label texture, and a callback slot in the
 * same way as the confirmation dialogs. Its Draw renders nothing, so activating it shows no UI and
 * never invokes the callback.
 */
using System;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class InUseScreen : IScreen
{
	private Action<string> callback;

	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect buttonRect = new Rect(0,0,0,0);
	
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle LabelStyle  = new GUIStyle();

	private Rect labelRect             = new Rect(0, 0, 150, 35);

	
	
	public InUseScreen()
	{
		bg = Resources.Load("UI/Background") as Texture;
		
		buttonNormal  = Resources.Load("UI/Label") as Texture;
		buttonOver    = Resources.Load("UI/LabelOver") as Texture;
		
		// Button size follows the loaded texture; a missing resource makes this width read throw.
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

	/// <summary>
	/// Replaces any earlier callback; only one listener is kept.
	/// </summary>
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


    }
}
