/*
 * Shows a centred error box with a message and a close button. Message stores the text that Draw
 * shows. The close button unloads unused assets and asks Global to hide the error. The box and
 * button sizes come from their textures and are recomputed in every Draw call.
 */
using UnityEngine;

public class ErrorScreen : IScreen
{
	private Texture buttonNormal;
	private Texture buttonOver;
	/// <summary>
	/// A field initializer, so this texture is loaded before the constructor body runs.
	/// </summary>
	private Texture errorBG = Resources.Load("UI/ErrorBackground") as Texture;
	private Rect errorRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private Rect messageRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector2 center = Vector2.zero;
	
	//Public variables
	public string errorMessage = "";
	
	private GUIStyle style = new GUIStyle();
	private GUIStyle buttonStyle = new GUIStyle();
	
	public ErrorScreen()
	{
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = buttonNormal as Texture2D;
		buttonStyle.hover.background = buttonOver as Texture2D;
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
	}
	
	public void Message(string msg)
	{
		errorMessage = msg;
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
		errorRect.width = (float)errorBG.width;
		errorRect.height = (float)errorBG.height;
		buttonRect.width = (float)buttonNormal.width;
		buttonRect.height = (float)buttonNormal.height;
		if(errorBG != null)
		{
			errorRect.x = center.x - (errorRect.width * 0.5f);
			errorRect.y = center.y - (errorRect.height * 0.5f);
			GUI.DrawTexture(errorRect, errorBG);
			
			buttonRect.x = center.x - (buttonRect.width * 0.5f);
			// The button sits 5 px above the bottom edge of the error box.
			buttonRect.y = center.y + (errorRect.height * 0.5f) - (buttonRect.height + 5);
			
			// The message area is inset 20 px from the left and 30 px from the top, and its height
			// leaves room for the button below.
			messageRect.x = (float)errorRect.x + 20.0f;
			messageRect.y = (float)errorRect.y + 30.0f;
			messageRect.width = (float)errorRect.width - 20.0f;
			messageRect.height = (float)errorRect.height - 30.0f - buttonRect.height;
			GUI.Label(messageRect, errorMessage, style);
		}
		
		if(GUI.Button(buttonRect, "close", buttonStyle))
		{
			Resources.UnloadUnusedAssets();
			Global.HideError();
		}
	}
}
