/*
 * Draws a final message screen with one exit button that unloads unused assets and quits the game;
 * Message sets the text it shows.
 */
using UnityEngine;

public class EndScreen : IScreen 
{
		private Texture errorBG;
		private Texture buttonNormal;
		private Texture buttonOver;
		
		private Rect errorRect = new Rect (0, 0, 0, 0);
		private Rect messageRect = new Rect (0,0,0,0 );
		public string errorMessage = "";
		private Vector2 center = Vector2.zero;
		private GUIStyle style = new GUIStyle();
	
		private Rect buttonRect = new Rect (0,0,0,0);
		private GUIStyle buttonStyle = new GUIStyle();

		
	
	public EndScreen ()
	{
		errorBG = (Texture)Resources.Load ("UI/Background");

		buttonNormal = (Texture)Resources.Load ("UI/Label");// button normal
		buttonOver = (Texture)Resources.Load ("UI/LabelOver");
		
		buttonStyle.padding = new RectOffset (20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = (Texture2D)buttonNormal;
		buttonStyle.hover.background = (Texture2D)buttonOver;
		
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
	}
	
	public void Message(string msg)
	{
		errorMessage = msg;
	}
	
	public void OnScreenActivate ()
	{
		
	}
	
	public void OnScreenDeactivate ()
	{
	}

		public void Draw ()
		{
			// Unlocks and shows the cursor on every frame, so the player can reach the exit
			// button.
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			center.x = (float)Screen.width*.5f;
			center.y = (float)Screen.height *.5f;
			
			// The panel and the button take their sizes from their textures at each frame.
			errorRect.width = errorBG.width;
			errorRect.height = errorBG.height;
			
			buttonRect.width = buttonNormal.width;
			buttonRect.height = buttonNormal.height;
			
			if(errorBG != null)
			{
				errorRect.x = center.x - errorRect.width * .5f;
				errorRect.y = center.y - errorRect.height * .5f;
				GUI.DrawTexture(errorRect, errorBG);
				
				buttonRect.x = center.x - buttonRect.width * .5f;
				// Centers the button horizontally and sets its bottom 5 pixels above the panel's
				// bottom edge.
				buttonRect.y = center.y + (errorRect.height  * .5f) -  (buttonRect.height + 5);
				
				// The text area is inset 20 pixels on the left and 30 at the top, and leaves one
				// button height free at the bottom.
				messageRect.x = errorRect.x + 20;
				messageRect.y = errorRect.y + 30;
				messageRect.width = errorRect.width - 20;
				messageRect.height = errorRect.height - 30 - buttonRect.height;
				GUI.Label(messageRect, errorMessage, style);
			}
		
			if (GUI.Button (buttonRect, "exit", buttonStyle))
			{	
				Resources.UnloadUnusedAssets();
				Global.QuitNow();
			}
			
	}
}
