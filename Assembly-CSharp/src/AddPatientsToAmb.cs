/*
 * Shows a small dialog for moving patients between the player and the currently selected vehicle,
 * and reports the choice through a string callback. When the player's checkAmbulance flag is set,
 * Draw reads the vehicle's capacity and occupant count once, then clears the flag and reuses the
 * cached numbers on later frames. It picks deposit or remove from the player's inventory and the
 * vehicle's free space. If there is nothing to move, it closes itself by calling back with an
 * empty string. Dialog draws the chosen message with an action button and a Cancel button.
 */
using System;
using UnityEngine;

public class AddPatientsToAmb : MonoBehaviour, IScreen
{
	private Action<string> callback;
	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;
	
	private Rect bgRect = new Rect(0.0f, 0.0f, 300, 200);
		
	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle LabelStyle = new GUIStyle();
	
	private Rect labelRect = new Rect(0.0f, 0.0f, 280, 100);
	
	private int[] id = new int[3];
	private int playerPatientLimit = 20;
	private enum Action
	{
		deposit,
		remove, 
		close
	}
	private int pcount;
	private int vehicleCapacity;
	
	/// <summary>
	/// Runs as a MonoBehaviour, so the textures are loaded in Awake, before Draw can use them.
	/// </summary>
	void Awake()
	{
		bg = Resources.Load("UI/Background") as Texture;
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = buttonNormal as Texture2D;
		buttonStyle.hover.background = buttonOver as Texture2D;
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
	
		//pull data from vehicle, or not, and display two options to the user
		if(Global.MyPlayer.checkAmbulance)
		{
			// Clearing the flag after the read stops the vehicle being queried every frame.
			// Another component must set it again to refresh.
			ISFSVehicle v = Global.vehicles.getSFSVehicle(Global.MyPlayer.currentlySelectedVehicle);
			vehicleCapacity = v.getMaxPatients();
			pcount = v.getPatientCount();
			Global.MyPlayer.checkAmbulance = false;
		}
		if(Global.MyPlayer.PlayerPatientInventory.Count > 0)
		{
			// Example: capacity 6 with 4 aboard gives 2 free seats, so deposit is offered. At 6 of
			// 6 the full-vehicle remove prompt is shown.
			if(vehicleCapacity - pcount > 0)
			{
				string msg = "You are carrying " + Global.MyPlayer.PlayerPatientInventory.Count + " patient(s).\n You can load " + (vehicleCapacity - pcount) + " (vehicle max is " + vehicleCapacity + ").";
				string button = "Add patients?";
				Dialog(msg, button, Action.deposit);
				
			}
			else
			{
				string msg = "The vehicle is full (" + vehicleCapacity + " max occupants). ";
				string button = "Remove occupants?";
				Dialog(msg, button, Action.remove);
			}
		}
		else if(pcount > 0)
		{
			// The player can only take up to their remaining carry room. With maxPatientsPickup 4,
			// an empty inventory and 6 occupants, avail is 4.
			int avail = Math.Min(Global.maxPatientsPickup - Global.MyPlayer.PlayerPatientInventory.Count, pcount);
			string msg = "There are " + pcount + " occupant(s) in this vehicle. \nYou can unload " + avail + ".";
			string button = "Remove occupants?";
			Dialog(msg, button, Action.remove);
		}
		else
		{
			// Nothing to deposit or remove, so the dialog dismisses itself at once.
			callback("");
		}
	}
	private void Dialog(string msg, string buttonLabel, Action action)
	{
		buttonRect.width = (float)buttonNormal.width;
		buttonRect.height = (float)buttonNormal.height;
		bgRect.x = (float)Screen.width * 0.5f - (bgRect.width  * 0.5f);
		bgRect.y = (float)Screen.height * 0.5f - (bgRect.height * 0.5f);
		GUI.DrawTexture(bgRect, bg);
		
		GUI.BeginGroup(bgRect);
		
		labelRect.x = 10;
		LabelStyle.normal.textColor = Color.white;
		labelRect.y = 15;
		
		buttonStyle.normal.textColor = Color.black;
		buttonRect.x = 42.5f;
		// Buttons stack upward from the bottom edge. With a 200 px panel and 30 px buttons, Cancel
		// is at y 160 and the action button at 120.
		buttonRect.y = (float)bgRect.height - (buttonRect.height + 10);
		if(GUI.Button(buttonRect, "Cancel", buttonStyle))
		{
			callback("");
		}
	
		buttonStyle.normal.textColor = Color.black;
		buttonRect.x = 42.5f;
		buttonRect.y = (float)bgRect.height - (buttonRect.height + 10)*2;
		GUI.Label(labelRect, msg, LabelStyle);
		
		if(GUI.Button(buttonRect, buttonLabel, buttonStyle))
		{
			// Sends the enum member's name, such as "deposit" or "remove", as the command string.
			callback(action.ToString());
		}
		GUI.EndGroup();
		
	}
	
}
