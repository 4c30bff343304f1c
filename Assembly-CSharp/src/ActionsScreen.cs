/*
 * Draws a centred panel of action buttons and reports the one the player clicks as a command
 * string through a single callback. ActionsScreenCommand holds the strings that are sent. The
 * constructor loads the shared background and label textures and builds three button styles: black
 * text, grey text that looks disabled, and one that switches between the two. Draw must run inside
 * OnGUI every frame. It reads Global state to decide which buttons are live and what they say, so
 * the panel follows game state with no refresh call. AddCallback must be called before any click,
 * or invoking the null callback throws.
 */
using System;
using UnityEngine;

public class ActionsScreen : IScreen
{
	private Action<string> callback;
	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	/// <summary>
	/// Fixed 255x550 panel. Draw re-centres it each frame, so a window resize is picked up.
	/// </summary>
	private Rect bgRect = new Rect(0.0f, 0.0f, 255, 550);
		
	/// <summary>
	/// Every button shares this rect. Its size comes from the label texture, and Draw only changes
	/// x and y.
	/// </summary>
	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private GUIStyle buttonStyle = new GUIStyle();
	/// <summary>
	/// Grey text on a background that does not change on hover, used for buttons that look
	/// disabled.
	/// </summary>
	private GUIStyle buttonStyle2 = new GUIStyle();
	/// <summary>
	/// Draw replaces this with buttonStyle or buttonStyle2 on each frame, so the values set in the
	/// constructor are soon overwritten.
	/// </summary>
	private GUIStyle buttonStyle3 = new GUIStyle();
	private bool lineup;
	/// <summary>
	/// Position of the line-up marker, read once at construction. A marker that appears later is
	/// not seen by this screen.
	/// </summary>
	private Vector3 mapPos = Vector3.zero;
	
	public ActionsScreen()
	{
		bg = Resources.Load("UI/Background") as Texture;
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		buttonRect.width = (float)buttonNormal.width;
		buttonRect.height = (float)buttonNormal.height;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = buttonNormal as Texture2D;
		buttonStyle.hover.background = buttonOver as Texture2D;
		buttonStyle.normal.textColor = Color.black;
		buttonStyle.hover.textColor = Color.black;
		
		buttonStyle2.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle2.alignment = TextAnchor.MiddleLeft;
		buttonStyle2.normal.background = buttonNormal as Texture2D;
		buttonStyle2.hover.background = buttonNormal as Texture2D;
		buttonStyle2.normal.textColor = Color.gray;
		buttonStyle2.hover.textColor = Color.gray;
		
		buttonStyle3.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle3.alignment = TextAnchor.MiddleLeft;
		buttonStyle3.normal.background = buttonNormal as Texture2D;
		buttonStyle3.hover.background = buttonOver as Texture2D;
		
		
		buttonStyle3.normal.textColor = Color.black;
		buttonStyle3.hover.textColor = Color.black;
		
		// If no MapLineUpPositions instance exists when the screen is built, lineup stays false
		// and the line-up button stays disabled.
		if(MapLineUpPositions.instance != null)
		{
			mapPos = MapLineUpPositions.instance.transform.position;
			lineup = true;
		}
		Debug.Log("lineup=" + lineup);
	}
	
	void Update()
	{
	}
	
	public void AddCallback(Action<string> a)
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
		bgRect.x = (float)Screen.width * 0.5f - (bgRect.width  * 0.5f);
		bgRect.y = (float)Screen.height * 0.5f - (bgRect.height * 0.5f);
		GUI.DrawTexture(bgRect, bg);
		
		GUI.BeginGroup(bgRect);
		
		// Assigns a reference, not a copy. The throw-flag buttons show normally while no flag is
		// out, and grey once any flag colour is set.
		if(Global.TarpColor == "")
		{
			buttonStyle3 = buttonStyle;
		}
		else
		{
			buttonStyle3 = buttonStyle2;
		}
		// Row k sits at y = height*k + 20 inside the group. With a 30 px label, shout (row 3) is
		// at 110. Rows are drawn out of order: ribbon (row 2) comes after line up (row 4).
		buttonRect.x = 20;
		buttonRect.y = (buttonRect.height * 0) + 20;
		if(GUI.Button(buttonRect, "call uninjured", buttonStyle))
		{
			callback(ActionsScreenCommand.PICKUP_UNINJURED);
		}
		
		buttonRect.y = (buttonRect.height * 1) + 20;
		if(GUI.Button(buttonRect, "pick up walking wounded", buttonStyle))
		{
			callback(ActionsScreenCommand.PICKUP_WALKING);
		}
		
		buttonRect.y = (buttonRect.height * 3) + 20;
		if(GUI.Button(buttonRect, "shout", buttonStyle))
		{
			callback(ActionsScreenCommand.SHOUT);
		}
		
		buttonRect.y = (buttonRect.height * 4) + 20;
		// Turns the line-up button off unless the player is within 50 units of the marker. It is
		// re-enabled straight after so later buttons still respond.
		GUI.enabled = false;
		if(lineup && Vector3.Distance(mapPos, Global.MyPlayer.transform.position) < 50)
		{
			GUI.enabled = true;
		}
		if(GUI.Button(buttonRect, "line up", buttonStyle))
		{
			callback(ActionsScreenCommand.LINEUP);
		}
		GUI.enabled = true;
		
		
		buttonRect.y = (buttonRect.height * 2) + 20;
		if(GUI.Button(buttonRect, "ribbon walking green", buttonStyle))
		{
			callback(ActionsScreenCommand.RIBBON_WALKING);
		}
		
		buttonRect.y = (buttonRect.height * 5) + 20;
		// Off the boat or with no hull targeted, the ladder button is drawn grey and its click is
		// ignored.
		if(Global.OnBoat && Global.HullTargeted)
		{
			if(GUI.Button(buttonRect, "place ladder", buttonStyle))
			{
				callback(ActionsScreenCommand.PLACE_LADDER);
			}
		}
		else
		{
			GUI.Button(buttonRect, "place ladder", buttonStyle2);
		}
		
		// The flag rows add 30 px more than the earlier rows, which leaves a gap above the first
		// flag button.
		buttonRect.y = (buttonRect.height * 6) + 50;
		// If the flag out is this colour, the row offers pick-up instead. Otherwise it offers a
		// throw, which only fires while no flag is selected.
		if(Global.TarpColor == "BLACK")
		{
			buttonStyle.normal.textColor = Color.black;
			if(GUI.Button(buttonRect, "pick up black flag", buttonStyle))
			{
				callback(ActionsScreenCommand.PICKUP_TARP);
			}
		}
		else
		{
			if(GUI.Button(buttonRect, "throw black flag", buttonStyle3))
			{
				if(!Global.TarpSelected)
				{
					callback(ActionsScreenCommand.THROW_BLACK_TARP);
				}
			}
		}
		
		buttonRect.y = (buttonRect.height * 7) + 50;
		if(Global.TarpColor == "RED")
		{
			buttonStyle.normal.textColor = Color.black;
			if(GUI.Button(buttonRect, "pick up red flag", buttonStyle))
			{
				callback(ActionsScreenCommand.PICKUP_TARP);
			}
		}
		else
		{
			if(GUI.Button(buttonRect, "throw red flag", buttonStyle3))
			{
				if(!Global.TarpSelected)
				{
					callback(ActionsScreenCommand.THROW_RED_TARP);
				}
			}
		}
		
		buttonRect.y = (buttonRect.height * 8) + 50;
		if(Global.TarpColor == "YELLOW")
		{
			buttonStyle.normal.textColor = Color.black;
			if(GUI.Button(buttonRect, "pick up yellow flag", buttonStyle))
			{
				callback(ActionsScreenCommand.PICKUP_TARP);
			}
		}
		else
		{
			if(GUI.Button(buttonRect, "throw yellow flag", buttonStyle3))
			{
				if(!Global.TarpSelected)
				{
					callback(ActionsScreenCommand.THROW_YELLOW_TARP);
				}
			}
		}
		
		buttonRect.y = (buttonRect.height * 9) + 50;
		if(Global.TarpColor == "GREEN")
		{
			buttonStyle.normal.textColor = Color.black;
			if(GUI.Button(buttonRect, "pick up green flag", buttonStyle))
			{
				callback(ActionsScreenCommand.PICKUP_TARP);
			}
		}
		else
		{
			if(GUI.Button(buttonRect, "throw green flag", buttonStyle3))
			{
				if(!Global.TarpSelected)
				{
					callback(ActionsScreenCommand.THROW_GREEN_TARP);
				}
			}
		}
		
		
		// A further 30 px gap separates the flight-file button from the flags. Both of its labels
		// send the same command.
		buttonRect.y = (buttonRect.height * 10) + 80;
		if(Global.FlightControlsLoader.FileLoaded)
		{
			buttonStyle.normal.textColor = Color.black;
			if(GUI.Button(buttonRect, "Reload flight axis file", buttonStyle))
			{
				callback(ActionsScreenCommand.LOAD_FLIGHT_FILE);
			}
		}
		else
		{
			if(GUI.Button(buttonRect, "Load flight axis file", buttonStyle3))
			{
				if(!Global.FlightControlsLoader.FileLoaded)
				{
					callback(ActionsScreenCommand.LOAD_FLIGHT_FILE);
				}
			}
		}
		
		
		buttonStyle.normal.textColor = Color.black;
		// Cancel is pinned to the panel's bottom edge and sends an empty string, which callers
		// read as "no action".
		buttonRect.y = (float)bgRect.height - buttonRect.height;
		if(GUI.Button(buttonRect, "cancel", buttonStyle))
		{
			callback("");
		}
		
		GUI.EndGroup();
	}
}

/// <summary>
/// Fixed strings passed to the callback. Receivers must compare against these exact values.
/// </summary>
public class ActionsScreenCommand
{
	public static string PICKUP_WALKING = "pickup_walking";
	public static string PICKUP_UNINJURED = "pickup_uninjured";
	public static string RIBBON_WALKING = "ribbon_walking";
	public static string THROW_BLACK_TARP = "throw_black_tarp";
	public static string THROW_RED_TARP = "throw_red_tarp";
	public static string THROW_YELLOW_TARP = "throw_yellow_tarp";
	public static string THROW_GREEN_TARP = "throw_green_tarp";
	public static string PICKUP_TARP = "pickup_tarp";
	public static string PLACE_LADDER = "place_ladder";
	public static string SHOUT = "shout";
	public static string LINEUP = "line_up";
	public static string LOAD_FLIGHT_FILE = "load_flight_file";
}
