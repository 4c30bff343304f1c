/*
 * Lists every hospital in Global.HospitalNames as a button in a centered panel. A click records
 * the index in LastSelectedHospital and sends it as a string through the callback, and cancel
 * sends an empty string.
 */
using UnityEngine;

public class DestinationScreen : IScreen 
{
	private System.Action<string> callback;
	
	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect buttonRect = new Rect (0,0,0,0);
	private GUIStyle buttonStyle = new GUIStyle();

	public int LastSelectedHospital = -1;
	
	public DestinationScreen ()
	{
		bg = (Texture)Resources.Load ("UI/Background");
		
		buttonNormal = (Texture)Resources.Load ("UI/Label");// button normal
		buttonOver = (Texture)Resources.Load ("UI/LabelOver");
		buttonRect.width = buttonNormal.width;
		buttonRect.height = buttonNormal.height;
		
		buttonStyle.padding = new RectOffset (20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = (Texture2D)buttonNormal;
		buttonStyle.hover.background = (Texture2D)buttonOver;
	}
	
	private void Update ()
	{
		
	}
	
	public void AddCallback (System.Action<string> a)
	{
		callback = a;
		
	}
	
	public void OnScreenActivate ()
	{
		
	}
	
	public void OnScreenDeactivate ()
	{
	}
	
	public void Draw ()
	{
		// Height grows with the hospital count: 42 pixels per hospital plus 102, so 3 hospitals
		// give 228.
		Rect a = new Rect (0, 0, 255, Global.HospitalCount*42+ 102);
		a.x = (float)Screen.width*.5f - a.width*.5f;
		a.y = (float)Screen.height *.5f - a.height*.5f;
		
		GUI.DrawTexture(a, bg);
		GUI.BeginGroup(a);
		
		
		buttonRect.x = 20;
		

		for(uint i = 0; i < Global.HospitalCount; ++i)
		{
			
			buttonStyle.normal.textColor = Color.black;
				// Buttons stack one texture height apart from a 20-pixel top margin.
				buttonRect.y = buttonRect.height * i + 20;
			
				if (GUI.Button (buttonRect, Global.HospitalNames[(int)i], buttonStyle)) 
				{
					// Set before the callback runs, so the callback can already read it; the index
					// goes out as text, such as "2".
					LastSelectedHospital = (int)i;
					callback (i + "");
				}
		}
		
		
		buttonStyle.normal.textColor = Color.black;
		buttonRect.y = a.height - (buttonRect.height + 10);
		
		if (GUI.Button (buttonRect, "cancel", buttonStyle)) 
		{
			callback ("");
		}


		
		GUI.EndGroup();
	}
}
