/*
 * Draws the admin menu: a centered 255 by 600 panel with eleven stacked toggle or action buttons
 * and a cancel button. Each button sends a command word through the callback set by AddCallback.
 * Each row's label and command come from a Global flag, so a toggle shows its opposite state only
 * after whatever receives the command updates that flag. Admin Speed and God View are the
 * exceptions and flip their flags here when clicked. Draw calls GUI methods, so it has to run
 * during Unity's GUI pass.
 */
using UnityEngine;

public class AdminScreen : IScreen 
{
	private System.Action<string> callback;
	
	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect bgRect = new Rect (0, 0, 255, 600);
	private Rect buttonRect = new Rect (0,0,0,0);
	private GUIStyle buttonStyle = new GUIStyle();
	/// <summary>
	/// Gray text with the same background in both states, so a button drawn with it shows no hover
	/// change.
	/// </summary>
	private GUIStyle buttonStyle2 = new GUIStyle();
	private GUIStyle buttonStyle3 = new GUIStyle();

	public AdminScreen ()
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
		buttonStyle.normal.textColor = Color.black;
		buttonStyle.hover.textColor = Color.black;

		buttonStyle2.padding = new RectOffset (20, 10, 5, 5);
		buttonStyle2.alignment = TextAnchor.MiddleLeft;
		buttonStyle2.normal.background = (Texture2D)buttonNormal;
		buttonStyle2.hover.background = (Texture2D)buttonNormal;
		buttonStyle2.normal.textColor = Color.gray;
		buttonStyle2.hover.textColor = Color.gray;

		buttonStyle3.padding = new RectOffset (20, 10, 5, 5);
		buttonStyle3.alignment = TextAnchor.MiddleLeft;
		buttonStyle3.normal.background = (Texture2D)buttonNormal;
		buttonStyle3.hover.background = (Texture2D)buttonOver;
		buttonStyle3.normal.textColor = Color.black;
		buttonStyle3.hover.textColor = Color.black;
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
		bgRect.x = (float)Screen.width*.5f - bgRect.width*.5f;
		bgRect.y = (float)Screen.height *.5f - bgRect.height*.5f;
		
		GUI.DrawTexture(bgRect, bg);
		GUI.BeginGroup(bgRect);

		// Change the style depending on your precense in the tag loop.
		if(Global.TarpColor == "")
		{
			// Default button style if once is active.
			buttonStyle3 = buttonStyle;
		}
		else
		{
			// Graying out style to tell user that they are ineligable for use in first responder FL Tag Loop.
			buttonStyle3 = buttonStyle2;
		}


		// Rows are spaced by the button texture height from a 50-pixel top margin: row k sits at
		// height*k + 50, so with a 40-pixel texture row 10 lands at 450.
		buttonRect.x = 20;

			buttonRect.y = buttonRect.height * 0 + 50;

			if (Global.firearmshot == 0)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Turn On Firearms", buttonStyle)) {
					callback ("firearms_on");
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Turn Off Firearms", buttonStyle)) {
					callback ("firearms_off");
				}
			}

			buttonRect.y = buttonRect.height * 1 + 50;
			if (Global.AdminSpeed == 0)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Turn On Admin Speed", buttonStyle)) {
					// Sends the same empty command as cancel, then flips Global.AdminSpeed here
					// instead of leaving it to the receiver.
					callback ("");
					Global.AdminSpeed = 1;
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Turn Off Admin Speed", buttonStyle)) {
					callback ("");
					Global.AdminSpeed = 0;
				}
			}

			buttonRect.y = buttonRect.height * 2 + 50;
			// The tag type can be switched only while Global.PatsTagged is zero; otherwise the row
			// shows a button whose click does nothing.
			if (Global.PatsTagged == 0) 
			{
				// The label names the active tag type and the command names the other one: tagtype
				// 0 shows FL-Tag and sends SM_TagOn.
				if (Global.tagtype == 0) {
					buttonStyle.normal.textColor = Color.black;
					if (GUI.Button (buttonRect, "FL-Tag Active. Click to switch.", buttonStyle)) {
						callback ("SM_TagOn");
					}
				} else {
					if (GUI.Button (buttonRect, "SmartTag Active. Click to switch.", buttonStyle)) {
						callback ("FL_TagOn");
					}
				}

			} 
			else 
			{
				GUI.Button (buttonRect, "Remove active tags to swap.", buttonStyle);

			}
				

			
			buttonRect.y = buttonRect.height * 3 + 50;
			if (Global.invulnerability == 0)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Turn On Invulnerability", buttonStyle)) {
					callback ("invun_on");
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Turn Off Invulnerability", buttonStyle)) {
					callback ("invun_off");
				}
			}
			
			
			
			buttonRect.y = buttonRect.height * 4 + 50;
			if (Global.printing == 0)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Turn On Printing", buttonStyle)) {
					callback ("printing_on");
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Turn Off Printing", buttonStyle)) {
					callback ("printing_off");
				}
			}
			
			
			buttonRect.y = buttonRect.height * 5 + 50;

			
			if (Global.IEDSelected == 0)
			{    
				string text = "Place Asset(IED or Bus)";

				// The label warns when Global.IEDDropArea is false, but a click still sends
				// placeIED.
				if(!Global.IEDDropArea)
				{
					text = "Can't place Asset here";
				}
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect,text, buttonStyle)) {
					callback ("placeIED");
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Remove Asset", buttonStyle)) {
					callback ("removeIED");
				}
			}

			buttonRect.y = buttonRect.height * 6 + 50;
			// Three states: 0 offers AI_on, a value equal to Global.PlayerId offers AI_off, and
			// any other value reports the AI as in use elsewhere and only sends AI_check.
			if (Global.AI == 0)
			{
				buttonStyle.normal.textColor = Color.black;
				if(GUI.Button (buttonRect, "Turn On AI", buttonStyle))
				{
					callback ("AI_on");
				}
			}else if (Global.AI == Global.PlayerId)
			{
				if(GUI.Button(buttonRect, "Turn Off AI", buttonStyle))
				{
					callback("AI_off");
				}
			}else
			{
				if(GUI.Button(buttonRect, "AI in use on other admin", buttonStyle))
				{
					callback("AI_check");
				}
			}

			buttonRect.y = buttonRect.height * 7 + 50;
			if (Global.GodMode == 0)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Turn On God View", buttonStyle)) {
					callback ("GodMode_on");
					// Like Admin Speed, the flag is set here as well as sent.
					Global.GodMode = 1;
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Turn Off God View", buttonStyle)) {
					callback ("GodMode_off");
					Global.GodMode = 0;
				}
			}

			buttonRect.y = buttonRect.height * 8 + 50;
			// The waypoint and patrol rows read per-player state on Global.MyPlayer rather than
			// shared Global flags.
			if (Global.MyPlayer.isRallySelected == false)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Place Patrol Waypoint", buttonStyle)) {
					callback ("place_rally");
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Remove Patrol Waypoint", buttonStyle)) {
					callback ("remove_rally");
				}
			}

			buttonRect.y = buttonRect.height * 9 + 50;
			if (Global.MyPlayer.PlayerPatrolling == false)
			{
				buttonStyle.normal.textColor = Color.black;
				if (GUI.Button (buttonRect, "Start Patrol", buttonStyle)) {
					callback ("patrol_start");
				}
			} 
			else 
			{
				if (GUI.Button (buttonRect, "Stop Patrol", buttonStyle)) {
					callback ("patrol_end");
				}
			}

			buttonRect.y = buttonRect.height * 10 + 50;
			buttonStyle.normal.textColor = Color.black;
			if (GUI.Button (buttonRect, "Revive VR Player", buttonStyle)) {
				callback ("revive_character");
			}


			buttonStyle.normal.textColor = Color.black;
			// Cancel is pinned 11 pixels above the panel's bottom edge: with a 40-pixel texture, y
			// = 600 - 51 = 549, below row 10, which ends at 490.
			buttonRect.y = bgRect.height - (buttonRect.height + 11);
			if (GUI.Button (buttonRect, "cancel", buttonStyle)) {
				callback ("");
			}
			
		GUI.EndGroup();
	}
}
