/*
 * Shows a 400 by 300 confirmation panel in one of two modes chosen by Global.MyPlayer.EVACPAT. One
 * mode is an evacuation prompt with Confirm and Cancel, the other a drop-off notice with OK. The
 * caller fills CurrentHospital and DroppedOffPatients before drawing. The chosen button is
 * reported as "EVAC", "CANCEL" or "Confirmed" through the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConfirmationScreen : IScreen 
{
	private System.Action<string> callback;

	private Texture bg;
	private Texture buttonNormal;
	private Texture buttonOver;

	private Rect buttonRect = new Rect (0,0,0,0);
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle LabelStyle = new GUIStyle();
	private Rect labelRect = new Rect (0, 0, 150, 35);

	/// <summary>
	/// Index into Global.HospitalNames; any negative value leaves the hospital name blank.
	/// </summary>
	public int CurrentHospital = -1;
	public List<PatientBase> DroppedOffPatients = new List<PatientBase>();

	public ConfirmationScreen ()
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
		Rect a = new Rect (0, 0, 400, 300);
		a.x = (float)Screen.width*.5f - a.width*.5f;
		a.y = (float)Screen.height *.5f - a.height*.5f;
		
		GUI.DrawTexture(a, bg);
		GUI.BeginGroup(a);
		
		labelRect.x = 55;
		LabelStyle.normal.textColor = Color.white;
		labelRect.y = labelRect.height - 5;
		if (Global.MyPlayer.EVACPAT)
		{
			labelRect.x = 75;
			labelRect.y = 10;
			GUI.Label(labelRect, "Evacuate patients?", LabelStyle);
		}
		else 
		{
			string GUILabel = "Patients sent to hospital.";

			String HospitalName = "";
			if(CurrentHospital >= 0)
			{
				HospitalName = Global.HospitalNames[CurrentHospital];
			}

			// Builds one line per patient, each preceded by a newline, so two patients A and B
			// give "\nA\nB".
			String PatientsSent = "";

			for(int i = 0; i < DroppedOffPatients.Count; i++)
			{
				PatientsSent = PatientsSent + "\n" + DroppedOffPatients[i].DialogName;
			}

			// Only players whose vehicleName is not "none" see the hospital, patient names and
			// phone instructions; others keep the short generic text.
			if(Global.MyPlayer.vehicleName != "none")
			{
				GUILabel = "Patient(s) transported to " + HospitalName +"\n\n" + "Call Transport by PHONE and give patient names:" + PatientsSent + "\n\nWhen DONE, click OK to return to Staging and\ncheck -in with Staging Manager face-to - face.";
			}

			GUI.Label(labelRect,GUILabel, LabelStyle);
		}

		if (Global.MyPlayer.EVACPAT)
		{
			buttonStyle.normal.textColor = Color.black;
			buttonRect.x = 20;
			// Confirm sits two button heights plus 10 above the bottom and Cancel one height plus
			// 10, so the two stack edge to edge.
			buttonRect.y = a.height - ((buttonRect.height  * 2) + 10);
			
			if(GUI.Button(buttonRect, "Confirm", buttonStyle))
			{
				callback("EVAC");
			}
			
			buttonRect.x = 20;
			buttonRect.y = a.height - (buttonRect.height + 10);
			
			if (GUI.Button (buttonRect, "Cancel", buttonStyle)) 
			{
				callback ("CANCEL");
			}
		}
		else 
		{
			buttonStyle.normal.textColor = Color.black;
			buttonRect.x = 20;
			buttonRect.y = a.height - (buttonRect.height + 10);
			
			if (GUI.Button (buttonRect, "OK", buttonStyle)) 
			{
				callback ("Confirmed");
			}
		}

		
		GUI.EndGroup();
	}
}
