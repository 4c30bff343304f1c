/*
 * Shows a centered prompt that lets the player load carried patients into the selected vehicle or
 * unload the ones already in it. The choice goes out through a callback that takes an action word
 * and three patient ids. The seat ids and their count live in id and pcount, and two paths fill
 * them. PatientsInAmb sends a database query whose reply OnPatientsInAmb parses, and Draw reloads
 * them from the vehicle object whenever Global.MyPlayer.checkAmbulance is set. Draw then picks a
 * message and button from pcount and the size of the player's patient inventory.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Core;

public class AddPatienttoAmb : MonoBehaviour, IScreen
{
	/// <summary>
	/// Receives "deposit" or "remove" with the three seat ids, or an empty string and zeros when
	/// the prompt is closed.
	/// </summary>
	private System.Action<string, int,int,int> callback;

	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;

	private Rect buttonRect = new Rect (0,0,0,0);
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle LabelStyle = new GUIStyle();
	private Rect labelRect = new Rect (0, 0, 280, 100);
	/// <summary>
	/// Patient id per seat, three seats; zero marks an empty seat.
	/// </summary>
	private int[] id = new int[3];
	/// <summary>
	/// Number of nonzero entries in id, normally 0 to 3.
	/// </summary>
	private int pcount;

	/// <summary>
	/// Loads the background and button textures; the button rectangle takes its size from the
	/// texture at each Draw.
	/// </summary>
	void Awake ()
	{
		bg = (Texture)Resources.Load ("UI/Background");

		buttonNormal = (Texture)Resources.Load ("UI/Label");// button normal
		buttonOver = (Texture)Resources.Load ("UI/LabelOver");
		buttonStyle.padding = new RectOffset (20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = (Texture2D)buttonNormal;
		buttonStyle.hover.background = (Texture2D)buttonOver;


	}

	/// <summary>
	/// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal; for
	/// example O'Neil becomes O''Neil.
	/// </summary>
	private static string EscapeSql(object value)
	{
		string text = Convert.ToString(value);
		if (text == null)
		{
			return "";
		}
		return text.Replace("\\", "\\\\").Replace("'", "''");
	}

	public void PatientsInAmb()
	{
		// Reads the three seat columns of the row matching both the selected vehicle name and the
		// current simulation.
		string sqlStr= "SELECT p1, p2, p3 FROM `assets` WHERE name = '" + EscapeSql(Global.MyPlayer.currentlySelectedVehicle) + "' AND simulation = '" + EscapeSql(Global.SimulationName) + "'";

		SFSObject sendObject = new SFSObject();
		sendObject.PutUtfString("command", SFSCommand.GET_DATA);
		sendObject.PutUtfString("query", sqlStr);
		// The reply is routed by this string, which names OnPatientsInAmb after a "2 " prefix.
		sendObject.PutUtfString("response", "2 " +"OnPatientsInAmb");
		Global.SendExtensionRequest(SFSCommand.QUERY, sendObject);

	}

	/// <summary>
	/// Handles the reply to PatientsInAmb: an error reply is shown to the user, and a data reply
	/// refills id and pcount from the first result row.
	/// </summary>
	public void OnPatientsInAmb(BaseEvent e)
	{
		string cmd = (string)e.Params["cmd"];
		
		SFSObject response = (SFSObject)e.Params["params"];

		if (cmd == SFSCommand.QUERY) 
		{
			String message = response.GetUtfString ("command").Trim();
			if (message == "error") 
			{
				Global.ShowError (response.GetUtfString ("status").Trim());
			} 
			else if (message == SFSCommand.GET_DATA) 
			{
				SFSArray insert = (SFSArray)response.GetSFSArray ("results");

				// Clears the previous state first, so a reply with no rows leaves every seat empty
				// and pcount at zero.
				id [0] = 0;
				id[1] = 0;
				id[2] = 0;
				pcount = 0;

				// Reading stops at the first failure, such as an empty result array, and seats
				// read before it keep their values. Example: p1=12, p2=0, p3=7 gives id {12,0,7}
				// and pcount 2.
				try{
					id[0] = insert.GetSFSObject(0).GetInt("p1");
					if(id[0] != 0){ pcount++;}
					id [1] = insert.GetSFSObject (0).GetInt("p2");
					if(id[1] != 0){ pcount++;}
					id [2] = insert.GetSFSObject (0).GetInt("p3");
					if(id[2] != 0){ pcount++;}
				}catch(Exception e1){
					Debug.Log("Error in addoattoamb. Error: " + e1);
				}
			}
		}
	}

	public void AddCallback (System.Action<string,int,int,int> a)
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
		buttonRect.width = buttonNormal.width;
		buttonRect.height = buttonNormal.height;

		// One-shot refresh: reads the occupant count and each seat from the live vehicle, then
		// clears the flag so later frames keep these values until it is set again.
		if(Global.MyPlayer.checkAmbulance == true)
		{
			ISFSVehicle v = global::Global.vehicles.getSFSVehicle(Global.MyPlayer.currentlySelectedVehicle);
			pcount = v.getPatientCount();

			for(int i = 0; i < 3; i++)
			{
				id[i] = v.getPatientInPosition(i);
			}

			Global.MyPlayer.checkAmbulance = false;
		}
		// A 300 by 200 panel centered on screen; the controls below use coordinates relative to
		// it.
		Rect a = new Rect (0, 0, 300, 200);
		a.x = (float)Screen.width*.5f - a.width*.5f;
		a.y = (float)Screen.height *.5f - a.height*.5f;

		GUI.DrawTexture(a, bg);
		GUI.BeginGroup(a);

			labelRect.x = 10;
			LabelStyle.normal.textColor = Color.white;
			labelRect.y = 15;


			// Branches are tested in order, so a full vehicle wins over every inventory check.
			// Examples: 1 inside and carrying 2 makes 3, which offers Add; 2 inside and carrying 2
			// makes 4, which offers only Remove; an empty vehicle with 4 carried shows the limit
			// text and no action button.
			if(pcount == 3)
			{
				//Ambulance is full, do you want to remove them?
				GUI.Label(labelRect, "\n   Vehicle is already full. Would you like\n  to remove the patients from the vehicle?", LabelStyle);
				

				buttonStyle.normal.textColor = Color.black;
				buttonRect.x = 42.5f;
				// Puts the action button two rows above the bottom edge, leaving the last row for
				// Close: with a 40-pixel texture, y = 200 - 2*(40+10) = 100.
				buttonRect.y = a.height - ((buttonRect.height + 10)*2);
				
				if(GUI.Button(buttonRect, "Remove Patients", buttonStyle))
				{
					callback("remove",id[0],id[1],id[2]);
				}

			}
			else if(pcount != 0 && (pcount + Global.MyPlayer.PlayerPatientInventory.Count <= 3) && Global.MyPlayer.PlayerPatientInventory.Count != 0)
			{
				// Patients are already in vehicle, you have patients to put in, do you want to add them?
				GUI.Label(labelRect, "       There are already " + pcount + " patients\n     in this vehicle. Would you like\n   to add the patients you are carrying?", LabelStyle);

				buttonStyle.normal.textColor = Color.black;
				buttonRect.x = 42.5f;
				buttonRect.y = a.height - ((buttonRect.height + 10)*2);
				
				if(GUI.Button(buttonRect, "Add Patients", buttonStyle))
				{
					callback("deposit",id[0],id[1],id[2]);
				}
			}
			else if(pcount != 0 && (pcount + Global.MyPlayer.PlayerPatientInventory.Count > 3) && Global.MyPlayer.PlayerPatientInventory.Count != 0)
			{
				// Patients are already in vehicle, you have patients, but adding them would be too many. 
				GUI.Label(labelRect, "  The max for each vehicle is 3. There are " + pcount + "\n patients inside and you are carrying " + Global.MyPlayer.PlayerPatientInventory.Count + ". You may\n   remove the patients from the ambulance or\nyou need to reduce the number you are carrying.", LabelStyle);

				buttonStyle.normal.textColor = Color.black;
				buttonRect.x = 42.5f;
				buttonRect.y = a.height - ((buttonRect.height + 10)*2);
				
				if(GUI.Button(buttonRect, "Remove Patients", buttonStyle))
				{
					callback("remove",id[0],id[1],id[2]);
				}
			}
			else if(pcount != 0 && Global.MyPlayer.PlayerPatientInventory.Count == 0)
			{
				//Patients are in the vehicle already, and you don't have any patients with you. Ask if want to remove the patients
				GUI.Label(labelRect, "         There are already " + pcount + " patients\n      in this vehicle. Would you like\n to remove the patients from the vehicle?", LabelStyle);

				buttonStyle.normal.textColor = Color.black;
				buttonRect.x = 42.5f;
				buttonRect.y = a.height - ((buttonRect.height + 10)*2);
				
				if(GUI.Button(buttonRect, "Remove Patients", buttonStyle))
				{
					callback("remove",id[0],id[1],id[2]);
				}

			}
			else if(Global.MyPlayer.PlayerPatientInventory.Count > 3)
			{
				//Player has more than 3 patients outside of the vehicle. Prompt them again they can only add 3 patients at a time.
				GUI.Label(labelRect, "\n\n           You have more than 3 patients.\n           You are only allowed to place 3\n        patients in the vehicle at a time.", LabelStyle);
				
			}
			else if(Global.MyPlayer.PlayerPatientInventory.Count == 0)
			{
				//Player does not have any patients.
				GUI.Label(labelRect, "\n\n\n          You are not carrying any patients.", LabelStyle);

			}
			else
			{
				//If all else fails, ask if player wants to put patients into ambulance.
				GUI.Label(labelRect, "\n\n             Add patients into vehicle?", LabelStyle);
				
				// Reached only when pcount is zero and the player carries 1 to 3 patients.
				buttonStyle.normal.textColor = Color.black;
				buttonRect.x = 42.5f;
				buttonRect.y = a.height - ((buttonRect.height + 10)*2);
				
				if(GUI.Button(buttonRect, "Add Patients", buttonStyle))
				{
					callback("deposit",id[0],id[1],id[2]);
				}

			}
			buttonStyle.normal.textColor = Color.black;
			buttonRect.x = 42.5f;
			// Close sits one row above the bottom edge: y = 200 - (40+10) = 150 for a 40-pixel
			// texture.
			buttonRect.y = a.height - (buttonRect.height + 10);
			
			if (GUI.Button (buttonRect, "Close", buttonStyle)) 
			{
				// Closing sends an empty action with zero ids.
				callback ("",0,0,0);
			}

		GUI.EndGroup();
	}
}
