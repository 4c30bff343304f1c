/*
 * Draws the in-game heads-up display: a centred crosshair or a panel cursor, plus coloured counts
 * of the patients the local player carries. Nothing but a colour reset happens while the player is
 * driving or a passenger. Update anchors the drop-arrow rectangle at the bottom centre and starts
 * a blink cycle whenever the carried count changes. Draw reads that position, which only Update
 * sets, to place the counts and tints them with the blink colour. The public isPanelSelect flag
 * chooses between drawing a crosshair texture and activating the panel cursor object.
 * OnPatientsInAmb reads up to three ids from a server query reply and counts the nonzero ones.
 */
using System;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;


public class HUDScreen : IScreen {

	/// <summary>
	/// Default crosshair; its size also sizes the gun crosshair, which is drawn 15 px larger in
	/// each dimension.
	/// </summary>
	private Texture normalCrosshair;
	/// <summary>
	/// Texture chosen by Draw each frame; null means no crosshair is drawn because the panel cursor
	/// is shown instead.
	/// </summary>
	private Texture crosshair;
    private Texture guncrosshair;
	private Texture guncrosshairselect;
	private Texture panelselectcursor;
	private Texture VehicleIcon;
	private Texture JoinedIcon;
	private Texture PlayerIcon;
	private Texture PrinterIcon;
	private Texture GreenIcon;
	private Texture YellowIcon;
	private Texture BlackIcon;
	private Texture GrayIcon;
	private Texture healthbar;
	
	private Rect crosshairRect         = new Rect(0, 0, 0, 0);
	private Rect VehicleIconRect       = new Rect(0, 0, 0, 0);

	private Rect HealthBarBG           = new Rect(0, 0, 475, 35);
	private Rect HealthBar             = new Rect(0, 0, 400, 30);
	private Rect HealthBarLabel        = new Rect(0, 0, 475, 35);


    private GUIStyle style             = new GUIStyle();
	private GUIStyle style2             = new GUIStyle();
	private GUIStyle style3             = new GUIStyle();
    
    private Rect labelRect             = new Rect(0, 0, 25, 25);
    private Rect labelUnit             = new Rect(0, 0, 100, 35);
    private float start                = 50;
    private float spacing              = 25;
    private float top                  = 8;
	
	//carrying patients
	private Rect carriedRect          = new Rect(0, 0, 0, 0);
	private Rect patientIconRect      = new Rect(0, 0, 0, 0);
	private Rect dropArrowRect        = new Rect(0, 0, 0, 0);
	
	private Texture carried;
	private Texture patientIcon;
	private Texture dropArrow;
	
	private Color dropColor      = Color.white;
	/// <summary>
	/// Blink state: blink stays true while a cycle runs, blinks counts 0.25 s half-periods, and
	/// blinkColor is the tint applied to the count labels.
	/// </summary>
	private bool blink           = false;
	private Color blinkColor     = Color.white;
	private int totalBlinks      = 6;
	private int blinks;
	private float blinkCounter;

    public bool refreshPatList = true;

    /// <summary>
    /// previousPatientCount starts at 0, so the first Update that sees a non-empty inventory also
    /// starts a blink.
    /// </summary>
    private int currentPatientCount;
    private int previousPatientCount;
    /// <summary>
    /// Filled by OnPatientsInAmb; pcount holds how many of id1..id3 were nonzero.
    /// </summary>
    private int id1;
    private int id2;
    private int id3;
    private int pcount;
    private Texture unitbg;

    public bool isSelect;
    public bool isPanelSelect;

    private GameObject panelCursor;
	
    public HUDScreen()
    {
		// Needs the player object and its cursor child to exist when the screen is constructed; a
		// failed Find returns null and the .gameObject access then throws.
		panelCursor = GameObject.Find("Actor_MyPlayer").transform.Find("UI Layer/Mouse - Cursor").gameObject;

        normalCrosshair     = Resources.Load("UI/Crosshair") as Texture;
        guncrosshair        = Resources.Load("UI/guncrosshair") as Texture;
        guncrosshairselect  = Resources.Load("UI/guncrosshairselect") as Texture;
		panelselectcursor   = Resources.Load("UI/Panel Select Cursor New") as Texture;
		VehicleIcon         = Resources.Load("UI/vehicleIcon") as Texture;
		JoinedIcon          = Resources.Load("UI/FollowingIcon") as Texture;
		PlayerIcon          = Resources.Load("UI/PlayerIcon") as Texture;
		PrinterIcon         = Resources.Load("UI/Printer-icon") as Texture;
		GreenIcon           = Resources.Load("UI/GreenIcon") as Texture;
		YellowIcon          = Resources.Load("UI/YellowIcon") as Texture;
		BlackIcon           = Resources.Load("UI/BlackIcon") as Texture;
		GrayIcon            = Resources.Load("UI/GrayIcon") as Texture;

		VehicleIconRect.width = 20;
		VehicleIconRect.height = 20;
		
        // Sizes come from the loaded textures, so a missing resource makes Resources.Load return
        // null and these width reads throw.
        crosshairRect.width = normalCrosshair.width;
        crosshairRect.height = normalCrosshair.height;
		
		carried = Resources.Load("UI/PatientsCarried") as Texture;
		carriedRect.width = carried.width;
		carriedRect.height = carried.height;
		
		patientIcon             = Resources.Load("UI/PatientIcon") as Texture;
		patientIconRect.width  = patientIcon.width;
		patientIconRect.height = patientIcon.height;
		dropArrow = Resources.Load("UI/DropArrow") as Texture;
		dropArrowRect.width  = dropArrow.width;
		dropArrowRect.height = dropArrow.height;
		
        // Draw overwrites this style's text colour for each count label and leaves it on the last
        // colour used.
        style.alignment         = TextAnchor.MiddleCenter;
		style.normal.textColor  = Color.white;
		style.fontSize          = Global.fontSize;

        style2.alignment        = TextAnchor.MiddleLeft;
        style2.normal.textColor = Color.white;
        style2.fontSize         = Global.fontSize;

        style3.alignment        = TextAnchor.LowerCenter;
        style3.normal.textColor = Color.white;
        style3.fontSize =  Global.fontSize;
 
        unitbg = Resources.Load("UI/UnitBack") as Texture;
        healthbar = Resources.Load("UI/healthbar") as Texture;

    }

    public void Update()
    {
        // The drop arrow sits at the bottom centre; Draw places the carried counts above it.
        dropArrowRect.x = Screen.width * 0.5f - dropArrowRect.width * 0.5f;
        // Keeps the arrow 20 px above the bottom edge; the carried counts are later placed 40 px
        // above this.
        dropArrowRect.y = Screen.height - dropArrowRect.height - 20;

        // A change in the carried count blinks the counts totalBlinks times.
        currentPatientCount = Global.MyPlayer.PlayerPatientInventory.Count;
        // Any change, up or down, restarts the cycle from zero even if a blink is already running.
        if (currentPatientCount != previousPatientCount)
        {
            previousPatientCount = currentPatientCount;
            blink = true;
            blinks = 0;
            blinkCounter = 0;
        }
        if (blink)
        {
            blinkCounter += Time.deltaTime;
            // Toggles every 0.25 s. With totalBlinks = 6 the cycle lasts 1.5 s: odd counts 1, 3
            // and 5 hide the labels, and count 6 shows them and ends the cycle.
            if (blinkCounter >= 0.25f)
            {
                blinkCounter = 0;
                blinks++;
                blinkColor = blinks % 2 == 1 ? Color.clear : dropColor;
                blink = blinks < totalBlinks;
            }
        }
    }

    public void OnScreenActivate()
    {
    }

    public void OnScreenDeactivate()
    {
    

	}

	public void Draw()
	{
		MyPlayer player               = Global.MyPlayer;

            // All crosshair and count drawing happens only on foot; GUI.color is still reset to
            // white below in either case.
            if (!Global.MyPlayer.isDriving && !Global.MyPlayer.isPassenger)
            {
                refreshPatList = true;

                //The selection cursor while playing.
                if (Global.firearmshot != 0 && Global.AvatarId > 2 && Global.AvatarId < 7)
                {
                    if (isPanelSelect)
                    {
                        crosshair = null;
                        panelCursor.SetActive(true);
                    }
                    else
                    {
                        panelCursor.SetActive(false);
                        crosshair = guncrosshair;
                        crosshairRect.width = normalCrosshair.width + 15;
                        crosshairRect.height = normalCrosshair.height + 15;
                    }
                }
                else
                {
                    if (!isPanelSelect)
                    {
                        panelCursor.SetActive(false);
                        crosshair = normalCrosshair;
                        crosshairRect.width = normalCrosshair.width;
                        crosshairRect.height = normalCrosshair.height;
                    }
                    else
                    {
                        crosshair = null;
                        panelCursor.SetActive(true);
                    }
                }
                // Centring, e.g. a 1920 px wide screen and a 32 px crosshair give x = 960 - 16 =
                // 944.
                crosshairRect.x = Screen.width * 0.5f - crosshairRect.width * 0.5f;
                crosshairRect.y = Screen.height * 0.5f - crosshairRect.height * 0.5f;
                // The gun crosshairs are drawn tinted red; the tint is reset to white right after
                // a texture is drawn.
                if (crosshair == guncrosshair || crosshair == guncrosshairselect)
                {
                    GUI.color = Color.red;
                }
                if (crosshair != null)
                {
                    GUI.DrawTexture(crosshairRect, crosshair);
                    GUI.color = Color.white;
                }
                // Everything drawn after this, i.e. the count labels, uses the blink tint until it
                // is reset at the end of Draw.
                GUI.color = blinkColor;

                //CARRIED PATIENTS

                carriedRect.x = dropArrowRect.x + 10;
                // The counts panel sits 10 px in from the arrow's left edge and 40 px above it,
                // recomputed every frame.
                carriedRect.y = dropArrowRect.y - 40;

                // Draw label HUD if player is carrying a patient
                if (player.PlayerPatientInventory.Count != 0)
                {

                    // Inside the group, coordinates are relative to carriedRect and drawing is
                    // clipped to it; zeroing carriedRect below does not last, since its position
                    // is recomputed on the next Draw.
                    GUI.BeginGroup(carriedRect);

                    carriedRect.x = 0;
                    carriedRect.y = 0;


                    // Labels sit in one row at x = 50 + 25 × i, giving 50, 75, 100, 125 and 150
                    // for black, red, yellow, green and white.
                    labelRect.y = top;

                    //Black
                    labelRect.x = start + spacing * 0;
                    style.normal.textColor = Color.black;
                    GUI.Label(labelRect, "" + player.PatientsBlack, style);

                    //Red
                    labelRect.x = start + spacing * 1;
                    style.normal.textColor = Color.red;
                    GUI.Label(labelRect, "" + player.PatientsRed, style);

                    //Yellow
                    labelRect.x = start + spacing * 2;
                    style.normal.textColor = new Color(0.9f, 0.5f, 0);
                    GUI.Label(labelRect, "" + player.PatientsYellow, style);


                    //Green
                    labelRect.x = start + spacing * 3;
                    style.normal.textColor = new Color(0, 0.7f, 0);
                    GUI.Label(labelRect, "" + player.PatientsGreen, style);


                    //White
                    labelRect.x = start + spacing * 4;
                    style.normal.textColor = Color.gray;
                    GUI.Label(labelRect, "" + player.PatientsWhite, style);

                    // Must pair with the BeginGroup above, or later GUI calls keep its offset and
                    // clipping.
                    GUI.EndGroup();

                }

            }
		
		
		// Restores the tint so GUI drawn after this screen is neither red nor blinking.
		GUI.color = Color.white;

	}

    /// <summary>
    /// Expects the event to carry a string "cmd" and an SFSObject "params"; the casts throw if
    /// either has another type.
    /// </summary>
    public void OnPatientsInAmb(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject softData = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {

            // Trim the command sent back to remove any leading/trailing whitespace
            string command = softData.GetUtfString("command").Trim();

            // Check the response
            if (command == "error")
            {

                // Retrieve the error description
                string status = softData.GetUtfString("status").Trim();
                // The server's status text is passed straight to the error display.
                Global.ShowError(status);

            }
            else if (command == SFSCommand.GET_DATA)
            {
                // The fields are zeroed first, so a failed read leaves zeros for every id not yet
                // read; e.g. if "p2" fails, id1 and a pcount of 1 remain.
                SFSArray result = (SFSArray)softData.GetSFSArray("results");
                id1 = 0;
                id2 = 0;
                id3 = 0;
                pcount = 0;

                // Any exception while reading the first result object, including an empty array,
                // is only logged and is not passed to the caller.
                try
                {
                    id1 = result.GetSFSObject(0).GetInt("p1");
                    if (id1 != 0)
                    {
                        pcount++;
                    }
                    id2 = result.GetSFSObject(0).GetInt("p2");
                    if (id2 != 0)
                    {
                        pcount++;
                    }
                    id3 = result.GetSFSObject(0).GetInt("p3");
                    if (id3 != 0)
                    {
                        pcount++;
                    }

                }
                catch (Exception es)
                {
                    Debug.Log("hud screen issue:" + es.ToString());
                }
            }
        }
        
    }
}
