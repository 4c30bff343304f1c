/*
 * Holds the patients to offer for drop, a callback taking the chosen patient, and button and
 * scrollbar styles. It also maps triage level strings to coloured button textures. Its Draw
 * renders nothing, so the list, scroll position and styles are only prepared here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class PatientDropScreen : IScreen
{
	private Action<PatientBase> callback;
	
	private Texture buttonWhite;
	private Texture buttonBlack;
	private Texture buttonRed;
	private Texture buttonYellow;
	private Texture buttonGreen;
	
	private Texture2D buttonNormal;
	
	private Texture scrollTrack;
	private Texture scrollThumb;

	/// <summary>
	/// SetPatients assigns the caller's list reference, so later changes the caller makes to that
	/// list are visible here.
	/// </summary>
	private List<PatientBase> patients = new List<PatientBase>();

	private Vector2 scroll         = Vector2.zero;
	private Rect areaRect          = new Rect(0,0,300,180);
	
	private Vector2 center         = Vector2.zero;
	
	private Rect buttonRect        = new Rect(0,0,0,0);
	
	private GUIStyle buttonStyle    = new GUIStyle();
	private GUIStyle scrollStyle    = new GUIStyle();
	private GUIStyle thumbStyle     = new GUIStyle();
	
	public PatientDropScreen()
	{
		buttonWhite  = Resources.Load("UI/ButtonWhite") as Texture;
		buttonBlack  = Resources.Load("UI/ButtonBlack") as Texture;
		buttonRed    = Resources.Load("UI/ButtonRed") as Texture;
		buttonYellow = Resources.Load("UI/ButtonYellow") as Texture;
		buttonGreen  = Resources.Load("UI/ButtonGreen") as Texture;
		
		// All buttons share the black button texture's dimensions.
		buttonRect.width = buttonBlack.width;
		buttonRect.height = buttonBlack.height;
		
		buttonStyle.padding = new RectOffset(20,10,5,5);
		buttonStyle.margin = new RectOffset(0,5,4,4);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		// Fixed sizes make every button exactly the texture size regardless of its label length.
		buttonStyle.fixedWidth  = buttonRect.width;
		buttonStyle.fixedHeight = buttonRect.height;
		buttonStyle.normal.textColor = Color.black;
		
		scrollTrack = Resources.Load("UI/ScrollbarTrack") as Texture;
		scrollThumb = Resources.Load("UI/ScrollbarThumb") as Texture;
		
		scrollStyle.normal.background = scrollTrack as Texture2D;
		scrollStyle.hover.background = scrollTrack as Texture2D;
		// Both track and thumb are 8 px wide.
		scrollStyle.fixedWidth = 8;
		
		thumbStyle.normal.background = scrollThumb as Texture2D;
		thumbStyle.hover.background = scrollThumb as Texture2D;
		thumbStyle.fixedWidth = 8;
		
		// The area is the button width plus 30 px, leaving room for the 8 px scrollbar and button
		// margins.
		areaRect.width = buttonRect.width + 30;
	}
	
	public void SetPatients( List<PatientBase> patients)
	{
		this.patients = patients;
	}
	
	public void AddCallback(Action<PatientBase> a)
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
	
	public Texture2D GetButtonByLevel(String level)
	{
		// Trim and ToUpper let " red " or "Immediate" match; a null level throws here.
		String level2 = level.Trim().ToUpper();
		Texture2D tex = null;
		
		// The checks are independent but their values never overlap, so at most one matches. An
		// unmatched level such as "WHITE" returns null, since buttonWhite is never returned.
		if( level2 == "BLACK" || level2 == "EXPECTANT" )
		{
			tex = buttonBlack as Texture2D;
		}
		if( level2 == "RED" || level2 == "IMMEDIATE" )
		{
			tex =  buttonRed as Texture2D;
		}
		if( level2 == "YELLOW" || level2 == "DELAYED" )
		{
			tex = buttonYellow as Texture2D;
		}
		if( level2 == "GREEN" || level2 == "MINOR" )
		{
			tex = buttonGreen as Texture2D;
		}
		
		return tex;
	}
}
