/*
 * Shared static hub for triage and player actions. It maps triage levels and actions to display
 * text and keeps the highlighted clickable and other active UI and player references in static
 * fields. ExecuteAction routes a UI button's Action to player, panel or server request calls.
 * Because all of this state is static, every caller sees and overwrites the same highlighted
 * object, active menu and abort-pickup flag, so highlight changes should go through
 * HighlightClickable and UnhighlightClickable. ExecuteAction reports whether it recognised the
 * action, so callers can handle the rest.
 */
using UnityEngine;

public class Core
{
    /// <summary>
    /// Triage priorities from NONE (untagged) to P0_EXPECTANT; the P number is the digit that the
    /// SET_TAG cases in ExecuteAction send as the tag string.
    /// </summary>
    public enum TriageLevel{NONE, P3_MINOR, P2_DELAYED, P1_IMMEDIATE, P0_EXPECTANT}

    /// <summary>
    /// Letter-spaced variants, returned when GetTriageText is asked for spaced-out text; each
    /// matches the plain string of the same level below.
    /// </summary>
    public readonly static string TRIAGE_TEXT_NOT_TAGGED_S = "N O   T A G";
    public readonly static string TRIAGE_TEXT_P3_S = "M I N O R";
    public readonly static string TRIAGE_TEXT_P2_S = "D E L A Y E D";
    public readonly static string TRIAGE_TEXT_P1_S = "I M M E D I A T E";
    public readonly static string TRIAGE_TEXT_P0_S = "E X P E C T A N T";

    public readonly static string TRIAGE_TEXT_NOT_TAGGED = "No tag";
    public readonly static string TRIAGE_TEXT_P3 = "Minor";
    public readonly static string TRIAGE_TEXT_P2 = "Delayed";
    public readonly static string TRIAGE_TEXT_P1 = "Immediate";
    public readonly static string TRIAGE_TEXT_P0 = "Expectant";

    /// <summary>
    /// Picks the plain or spaced string for a level; NONE and any integer outside the enum fall
    /// through to the "no tag" text.
    /// </summary>
    public static string GetTriageText(TriageLevel triageLevel, bool isSpacedOut)
    {
        switch (triageLevel)
        {
            case TriageLevel.P3_MINOR:
		return isSpacedOut ? TRIAGE_TEXT_P3_S : TRIAGE_TEXT_P3;
	    case TriageLevel.P2_DELAYED:
	        return isSpacedOut ? TRIAGE_TEXT_P2_S : TRIAGE_TEXT_P2;
            case TriageLevel.P1_IMMEDIATE:
		return isSpacedOut ? TRIAGE_TEXT_P1_S : TRIAGE_TEXT_P1;
	    case TriageLevel.P0_EXPECTANT:
	        return isSpacedOut ? TRIAGE_TEXT_P0_S : TRIAGE_TEXT_P0;
	    default:
                return isSpacedOut ? TRIAGE_TEXT_NOT_TAGGED_S : TRIAGE_TEXT_NOT_TAGGED;
	}
    }
	
    /// <summary>
    /// Values are numbered in declaration order from UNDEFINED = 0, so inserting or reordering
    /// members changes the integer of every later action.
    /// </summary>
    public enum Action
    {
	UNDEFINED = 0,

        PICK_UP, ADD_TAG, ADD_RIBBON, SET_TAG_NONE, SET_TAG_P0, SET_TAG_P1, SET_TAG_P2, SET_TAG_P3,

        CLOSE_COMMAND_PANEL, OPEN_PATIENT_PANEL_TREAT, CLOSE_PATIENT_PANEL,

        PLAYER_JOIN, PLAYER_RESCUE,

        CMD_LINE_UP, CMD_SHOUT, CMD_PICKUP_UNINJURED, CMD_PICKUP_WALKING_WOUNDED, CMD_RIBBON_WALKING_WOUNDED,

        FLAG_GREEN, FLAG_YELLOW, FLAG_RED, FLAG_BLACK, FLAG_REMOVE,

	EXECUTE_TREATMENT_OPTION,
	ABORT_CONFIRMATION,
	ABORT_CONFIRM, ABORT_CANCEL,
    ABORT_CONFIRMATION_PICKUP,

    CLEAR_PICK_UP
    }

    public readonly static string ACTION_TEXT_UNDEFINED = "Undefined";
    public readonly static string ACTION_TEXT_PICK_UP = "Pick up";
    public readonly static string ACTION_TEXT_ADD_TAG = "Add Tag";
    public readonly static string ACTION_TEXT_ADD_RIBBON = "Add Ribbon";

    /// <summary>
    /// Only PICK_UP, ADD_RIBBON and ADD_TAG have labels; every other action, including the tag and
    /// command ones, comes back as "Undefined".
    /// </summary>
    public static string GetActionText(Action action)
    {
        if (action == Action.PICK_UP)
            return ACTION_TEXT_PICK_UP;
	else if (action == Action.ADD_RIBBON)
	    return ACTION_TEXT_ADD_RIBBON;
	else if (action == Action.ADD_TAG)
	    return ACTION_TEXT_ADD_TAG;
	else
	    return ACTION_TEXT_UNDEFINED;
    }

    /// <summary>
    /// Replaces the static highlight with the given clickable and calls Highlight on it. The
    /// previous one is not unhighlighted here, so call UnhighlightClickable first when it should
    /// lose its highlight.
    /// </summary>
    public static void HighlightClickable(IClickable clickable)
    {
	if ( clickableHighlighted != null ) {
	    //For some reason weird things can happen with a struct/class/object/whatever and null "equals" functions get invoked, returning string.Equals()...
	    if ( clickableHighlighted.Equals(null) || Equals(clickableHighlighted, "null") ) {
		clickableHighlighted = null;
	}
        }
	    
	
        clickableHighlighted = clickable;
        clickableHighlighted.Highlight();
    }

    /// <summary>
    /// Calls Unhighlight on the current clickable unless it has been destroyed, then clears the
    /// reference in every case, so a second call does nothing.
    /// </summary>
    public static void UnhighlightClickable()
    {
	 if (clickableHighlighted != null) {
	    //For some reason weird things can happen with a struct/class/object/whatever and null "equals" functions get invoked, returning string.Equals()...
	    if ( clickableHighlighted.Equals(null) || Equals(clickableHighlighted, "null") ) {
		clickableHighlighted = null;
	}
        else
            clickableHighlighted?.Unhighlight();
        }
	    

	clickableHighlighted = null;
    } 

    public static void HighlightClickableShader(IClickable clickable)
    {
	
    }
    
    public static void UnhighlightClickableShader()
    {
	
    }

    /// <summary>
    /// Shared state that any code can read and write; clickableHighlighted is managed by the two
    /// highlight methods above.
    /// </summary>
    public static IClickable clickableHighlighted;
    public static IGlanceable glanceableActive; 
    public static UIActionMenu actionMenuActive;
    public static PatientBase activePatient;
    public static UIPanelManager activePatientPanel;
    public static UIPanelManager activeCommandPanel;
    public static Player activePlayer;
    /// <summary>
    /// Set by ABORT_CONFIRMATION_PICKUP so that the following ABORT_CONFIRM also picks the patient
    /// up; cleared once that pickup runs.
    /// </summary>
    public static bool actionOverride;

    /// <summary>
    /// Returns true when the action has a case here and false otherwise; UNDEFINED, ADD_RIBBON and
    /// FLAG_REMOVE return false. The tag, panel, treatment and abort cases dereference
    /// _activePatient, and the treatment and abort-confirmation cases also read _button.template.
    /// </summary>
    public static bool ExecuteAction(UIActionButtonNew _button, Action _action, PatientBase _activePatient)
    {
	switch (_action)
	{
	    /////////////////////////////////////
	    //Interactions with the world/others
        case Action.CLEAR_PICK_UP:
            // With no patient, CLEAR_PICK_UP sends nothing and still returns true.
            if(_activePatient != null)
            {
                // If no known player matches the patient's playerId, the local player's id is
                // written into it before the drop request is sent.
                if (Global.MyPlayer.GetPlayerById(_activePatient.playerId) == null)
                {
                    _activePatient.playerId = Global.MyPlayer.Id;
                }
                Global.MyPlayer.sfsMyPlayer.DropPatient(_activePatient.PlayerId, _activePatient, _activePatient.transform.position, _activePatient.CalculateHealth());
            }

            break;

	    case Action.PICK_UP:
	        MyPlayer.main.OnPickUp(_activePatient);
		
		break;
		
	    case Action.ADD_TAG:
		actionMenuActive.AddTagMenu();

		if(_activePatient.TagId==0)//Tag id = 0 means no tag
                    MyPlayer.main.sfsMyPlayer.SendTagID(_activePatient);//trigger tag id generation

		break;

	    //////////////////////////////
	    //Interactions with a patient
	    case Action.SET_TAG_NONE:
		// Clearing a tag goes through the patient's own ActionSetTag. The P0–P3 cases instead send
		// a server update carrying the tag digit as a string and the current health.
		_activePatient.ActionSetTag(Core.TriageLevel.NONE);
		break;
	    case Action.SET_TAG_P0:
            // "0" matches P0_EXPECTANT; Global.tagcolor is set locally as soon as the request is
            // sent.
            MyPlayer.main.sfsMyPlayer.SFSRequest_UpdateTag(_activePatient.Id, Global.MyPlayer.Id, "0" ,_activePatient.CalculateHealth());
            Global.tagcolor = "black";
            break;
	    case Action.SET_TAG_P1:
		    MyPlayer.main.sfsMyPlayer.SFSRequest_UpdateTag(_activePatient.Id, Global.MyPlayer.Id, "1",_activePatient.CalculateHealth());
		    Global.tagcolor = "red";
		    break;
	    case Action.SET_TAG_P2:
		    MyPlayer.main.sfsMyPlayer.SFSRequest_UpdateTag(_activePatient.Id, Global.MyPlayer.Id, "2",_activePatient.CalculateHealth());
		    Global.tagcolor = "yellow";
		    break;
	    case Action.SET_TAG_P3:
		    MyPlayer.main.sfsMyPlayer.SFSRequest_UpdateTag(_activePatient.Id, Global.MyPlayer.Id,"3",_activePatient.CalculateHealth());
		    Global.tagcolor = "green";
		    break;

	    case Action.CLOSE_COMMAND_PANEL:
		activeCommandPanel.ClosePanel();
		break;
	
	    case Action.OPEN_PATIENT_PANEL_TREAT:
	        // Opening and closing the treatment panel use the same request, told apart by the
	        // boolean, with the patient id cast to int.
	        MyPlayer.main.sfsMyPlayer.SFSRequest_TogglePatientPanel((int)_activePatient.Id, MyPlayer.main.Id, true, _activePatient.CalculateHealth());
		break;

	    case Action.CLOSE_PATIENT_PANEL:
	 MyPlayer.main.sfsMyPlayer.SFSRequest_TogglePatientPanel((int)_activePatient.Id, MyPlayer.main.Id, false, _activePatient.CalculateHealth());

		break;

	
	    //////////////////////////////
	    //Player Interactions
	    case Action.PLAYER_JOIN:
		// Joining and rescuing close the active action menu afterwards, so actionMenuActive must
		// be set for these actions.
		MyPlayer.main.ActionJoinPlayer();
		actionMenuActive.Close();
		break;

	    case Action.PLAYER_RESCUE:
		MyPlayer.main.ActionRescuePlayer();
		actionMenuActive.Close();
		break;
		
	    /////////////////////////////////
	    //Command interactions
	    case Action.CMD_LINE_UP:
		// Every command and flag case forwards the enum value unchanged to ActionCommand.
		MyPlayer.main.ActionCommand(_action);
		break;

	    case Action.CMD_PICKUP_UNINJURED:
		MyPlayer.main.ActionCommand(_action);
		break;

	    case Action.CMD_PICKUP_WALKING_WOUNDED:
		MyPlayer.main.ActionCommand(_action);
		break;

	    case Action.CMD_RIBBON_WALKING_WOUNDED:
		MyPlayer.main.ActionCommand(_action);
		break;

	    case Action.CMD_SHOUT:
		MyPlayer.main.ActionCommand(_action);
		break;

	    ////////////////////////////////
	    //Flag Interactions
	    case Action.FLAG_BLACK:
		MyPlayer.main.ActionCommand(_action);
		break;
	
	    case Action.FLAG_RED:
		MyPlayer.main.ActionCommand(_action);
		break;
	
	    case Action.FLAG_YELLOW:
		MyPlayer.main.ActionCommand(_action);
		break;

	    case Action.FLAG_GREEN:
		MyPlayer.main.ActionCommand(_action);
		break;

	    case Action.EXECUTE_TREATMENT_OPTION:
		// The treatment id comes from the pressed button's template.
		MyPlayer.main.sfsMyPlayer.SFSRequest_AddTreatmentEvent(_activePatient.Id, Global.MyPlayer.Id,_button.template.tID, _activePatient.CalculateHealth());
		break;
	
	    /////////////////////
	    //Abort panel
	    case Action.ABORT_CONFIRMATION:
		_activePatient.activePatientPanel.OnAbortConfirmation(_button.template.tID);
		break;
		
	    // After the panel confirms, a pickup queued by ABORT_CONFIRMATION_PICKUP runs and the flag
	    // resets, so a later plain confirm does not pick up.
	    case Action.ABORT_CONFIRM:
		_activePatient.activePatientPanel.OnAbortConfirm();

		if(actionOverride) {
		    MyPlayer.main.OnPickUp(_activePatient);
		    actionOverride = false;
		}

		break;

	    case Action.ABORT_CANCEL:
		_activePatient.activePatientPanel.OnAbortCancel();
		break;
            // Shows the same confirmation prompt as ABORT_CONFIRMATION, but marks that confirming
            // should also pick the patient up.
            case Action.ABORT_CONFIRMATION_PICKUP:
                _activePatient.activePatientPanel.OnAbortConfirmation(_button.template.tID);
                actionOverride = true;
                break;

	    default:
		return false;
	}
	
	return true;
    }
}
