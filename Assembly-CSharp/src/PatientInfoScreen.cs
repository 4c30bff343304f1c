/*
 * Shows a text panel just below screen centre. ShowInfo sets the text and makes the panel visible
 * by setting the draw colour to white. Reset clears the text and sets the colour to clear, so Draw
 * still runs but draws invisibly. Draw tints both GUI.color and contentColor, then restores them
 * to white.
 */
using System;
using UnityEngine;

public class PatientInfoScreen : IScreen
{
	private Texture bg;
	
	private Rect bgRect      = new Rect(0,0,200,150);
	
	private string info      = "";
	private Color color      = Color.clear;

	private GUIStyle style   = new GUIStyle();
	
	
	
	public PatientInfoScreen()
	{
		style.alignment        = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
		style.fontSize         = Global.fontSize;
		
		bg = Resources.Load("UI/Background") as Texture;
	}
	
    public void Update()
    {
		
    }
	
	public void ShowInfo( String str )
	{
		// E.g. ShowInfo("Red") yields "INFO:\nRed\nLEFT CLICK: Options".
		info = "INFO:\n" + str + "\nLEFT CLICK: Options";
		color = Color.white;
	}
	
	public void Reset()
	{
		info = "";
		color = Color.clear;
	}
	
    public void OnScreenActivate()
    {
		
    }

    public void OnScreenDeactivate()
    {

    }

    public void Draw()
    {
		GUI.color = color;
		GUI.contentColor = color;
        bgRect.x = Screen.width * 0.5f - bgRect.width * 0.5f;
        // The top edge sits 45 px below screen centre, so the panel clears a centred crosshair.
        bgRect.y = Screen.height * 0.5f + 45;
        GUI.DrawTexture(bgRect, bg);
		
		GUI.Label(bgRect, info, style);
		
		GUI.color = Color.white;
		GUI.contentColor = Color.white;
    }
}
