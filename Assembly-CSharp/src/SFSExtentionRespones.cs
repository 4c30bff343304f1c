/*
 * Handles server extension responses: it reads each event's command string and parameter object
 * and applies the change to local game state, such as patient panels, tags, injuries, treatments,
 * object transforms, players turned into patients, vehicle loading and exercise end. Initialize
 * caches scene references and registers OnSFSevent with the loader. InitializePlayer then finds
 * the sync manager and tag data objects, which transform updates and query route 1 depend on.
 * QUERY responses are passed on by method name to one of several receivers. Many handlers look a
 * patient up by ID and then update its active panel's treatment buttons and their descriptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class SFSExtentionRespones
{
    /// <summary>
    /// Read fresh on every access, so it follows whatever hudScreen the local player has at that
    /// moment; the QUERY route 6 call allows it to be null.
    /// </summary>
    HUDScreen hud { get { return Global.MyPlayer.hudScreen; } }
    private SFSObjSyncManager sfsSyncManager;
    private SFSMyPlayer sfsmyplayer;
    private SFSTagData sfstagdata;
    private AddPatienttoAmb addpatienttoamb;
    private Simulation simulation;
    private SceneLoaderScreen sceneloader;
    private TimeSynch timeSynch;

    public void Initialize()
    {
        sfsmyplayer = Global.MyPlayer.sfsMyPlayer;
        simulation = NIMSPro3.simulation;
        sceneloader = simulation.sceneLoaderScreen;
        timeSynch = Simulation.timeSynch;
        // Registers OnSFSevent under the name "OnSFSevent"; until this runs, no extension response
        // reaches this class.
        Global.Loading.AddModifyExtensionResponse(OnSFSevent, "OnSFSevent", "From Function SFSExtensionRespones.cs _ Initialize()");
    }
    public void InitializePlayer()
    {
        sfsmyplayer = Global.MyPlayer.sfsMyPlayer;  //*MAIN*
        // Transform updates depend on this lookup; if it runs too late or finds nothing,
        // SFSResponse_UpdateTransform hits a null reference and silently drops the update in its
        // catch.
        sfsSyncManager = GameObject.FindObjectOfType<SFSObjSyncManager>();
        sfstagdata = GameObject.FindObjectOfType<SFSTagData>();
    }

    /// <summary>
    /// The command blocks are separate ifs rather than else-ifs, but each compares the same command
    /// string, so only blocks whose constant equals it run.
    /// </summary>
    private void OnSFSevent(BaseEvent e)
    {
        bool filler = true;
        // Pumps the client's queued events before this event's parameters are read.
        Global.SFS.ProcessEvents();

        string text = (string)e.Params["cmd"];
        ISFSObject data = (SFSObject)e.Params["params"];

        // Commands with specifiers
        if (text == SFSCommand.QUERY)
        {
            // The response is a route number and a method name separated by a space, for example
            // "3 OnReady", which sends "OnReady" to the simulation object through Unity's
            // SendMessage.
            string tempresult = data.GetUtfString("response").Trim();
            // Returns from the whole handler, so nothing after this runs for that response.
            if (tempresult == "NOTNEEDED") { return; }
            // Split on single spaces: a leading space is removed by Trim, but a double space would
            // leave an empty token at result[1].
            string[] result = tempresult.Split(' ');
            if (result[0] == "1")
            { 
                // addpatienttoamb is never assigned in this class, so route 2 depends on it being
                // set elsewhere.
                sfstagdata.SendMessage(result[1], e); 
            }
            else if (result[0] == "2")
            {
                addpatienttoamb.SendMessage(result[1], e);
            }
            else if (result[0] == "3")
            {
                // The cached reference is read again before each route uses it, so a simulation or
                // time sync object replaced since Initialize is still reached.
                simulation = NIMSPro3.simulation;
                simulation.SendMessage(result[1], e);
            }
            else if (result[0] == "4")
            {
                timeSynch = Simulation.timeSynch;
                timeSynch.SendMessage(result[1], e);
            }
            else if(result[0] == "5")
            {
                sceneloader = simulation.sceneLoaderScreen;
                sceneloader.SortSFSCalls(result[1], e);
            }
            else if(result[0] == "6")
            {
                hud?.OnPatientsInAmb(e);
            }
            else
            {
                // Any first token other than 1 to 6 is taken as the method name itself, for
                // example "OnSpawned" with no route number, and is sent to the local player's SFS
                // component.
                sfsmyplayer = Global.MyPlayer.sfsMyPlayer;
                sfsmyplayer.SendMessage(result[0], e);
            }
        }
        if (text == SFSCommand.COMMAND_CHANGE_PANEL_STATUS)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            bool openpanel = data.GetBool(SFSVariable.PANEL);
            bool assessed = data.GetBool(SFSVariable.IS_ASSESSED);
            // Every later step dereferences p, so an unknown patient ID throws here rather than
            // being skipped.
            PatientBase p = Global.Patient.GetPatientById(pid);

            if (openpanel)
            {
                if (openpanel == filler)
                {
                    p.ActionOpenPatientPanel();
                    // After the panel opens, its tag buttons are synced to the patient's current
                    // triage level.
                    p.activePatientPanel.UpdateTagButtons(p.TriageLevel);
                }
                else
                    Debug.Log("isOpened Null");
            }

            else
            {
                p.activePatientPanel.ClosePanel();
                // The "disable" call runs after ClosePanel, so the close-warning check runs
                // against the closed panel.
                p.activePatientPanel.closeHandler.CheckWarning(MyPlayer.main, "disable");
            }

            Debug.Log("SFS Open Patient Panel Request: " + " Patient:" + pid + " Player:" + playerid + " OpenPanel:" + openpanel + " RECIEVED");
        }
        if (text == SFSCommand.COMMAND_UPDATE_TAG)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            string triage = data.GetUtfString(SFSVariable.TRIAGE_LEVEL);
            PatientBase patient = Global.Patient.GetPatientById(pid);

            patient.ShowTag(true);
            // The triage level arrives as a string, so "2" becomes 2 here; int.Parse throws on any
            // non-numeric text and stops the rest of the handler.
            patient.SetTag(int.Parse(triage));
            patient.activePatientPanel.UpdateTagButtons(Int32.Parse(triage));

            Debug.Log("SFS Add Update Request: " + "Patient: " + pid + " Triage: " + triage + " RECIEVED");
        }
        if (text == SFSCommand.COMMAND_ADD_INJURY)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            int iid = data.GetInt(SFSVariable.INJURY_ID);
            int bid = data.GetInt(SFSVariable.BODY_REGION_ID);
            PatientBase patient = Global.Patient.GetPatientById(pid);

            // The injury is recorded first for everyone; the panel below is redrawn only when it
            // exists and is active, so a closed panel shows the injury the next time it is filled.
            MyPlayer.main.AssignInjury(pid, iid);

            if (patient.activePatientPanel != null && patient.activePatientPanel.gameObject.activeSelf)
            {
                patient.activePatientPanel.PopulateInjuryRegion(pid, bid, iid);
            }

            Debug.Log("SFS Add Injury Request: " + "Patient: " + pid + " Injury: " + iid + " RECIEVED");
        }

        if (text == SFSCommand.COMMAND_ADD_TREATMENT)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            int TID = data.GetInt(SFSVariable.TREATMENT_ID);
            // DateTime.Parse uses the current culture and throws FormatException if the timestamp
            // text cannot be parsed.
            DateTime startTime = GetStartTime(data.GetUtfString(SFSVariable.TREATMENT_STARTTIME));
            float tLength = GetTreatmentLength(); //for later
            // The assessment treatment is the one named "BATH" in the treatment table; if the
            // table has none, this is 0, so only a TID of 0 would start an assessment.
            int assessTID = GetAssessTID();
            PatientBase patient = Global.Patient.GetPatientById(pid);
            patient.activePatientPanel.AssignVideo(TID);
            ISFSObject tempData = data.GetSFSObject(SFSVariable.TREATMENTS);
            // The treatments object from the message is applied before any button changes, so the
            // patient's status matches the server before the panel is redrawn.
            patient.UpdateTreatmentStatus(tempData);


            // player cheking
            if(playerid == MyPlayer.main.Id)
            {

                patient.SpawnTreatmentIndicators();

                patient.innerZoneIndicatorHandler.Init(
                    Color.blue,
                    new Vector3(0.0f, -0.25f, 0f),
                    new Vector3(Global.interiorColliderScale, 0.5f, Global.interiorColliderScale),
                    true,
                    0.2f,
                    0.5f
                );

            }

            Debug.Log("Assess Functionality Plays");
            // Only the player who started the assessment runs StartAssessment, so the reveal
            // timestamps are sent once and not by every client.
            if(TID == assessTID && playerid == Global.MyPlayer.Id)
            {
                Debug.Log("Player " + playerid + " is responsible for sending reveal timestamps to the server for everyone else to catch and execute reveal respones");
                patient.activePatientPanel.StartAssessment();
            }


            Debug.Log("Normal Treatment Functionality Plays");
            if (playerid == Global.MyPlayer.Id)
            {
                // The message is compared with what the local player believes it is treating; a
                // mismatch is only logged, and the buttons below are still updated.
                if (!Global.MyPlayer.isTreating || Global.MyPlayer.ongoingTID != TID || Global.MyPlayer.treatingPID != pid)
                {
                    Debug.LogError("Treatment Add Failure. Bad Message");
                }
            }

            // Every button whose template has this TID is set to ongoing and bound to the panel's
            // assigned video player, with a different text for the acting player and for other
            // players.
            foreach (UIActionButtonNew button in patient.activePatientPanel.treatmentButtons)
            {
                if (button.template.tID == TID)
                {
                    button.SetButtonState(UIActionButtonNew.State.TREATMENT_ONGOING);
                    button.template.videoPlayer = patient.activePatientPanel.GetAssignedVideoPlayer();
                    if (playerid == Global.MyPlayer.Id)
                    {
                        button.descriptionHandler.SetDescription(patient.activePatientPanel, "You are currently applying " + button.template.name);
                    }
                    else
                    {
                        // GetPlayerById is called twice to build the name and its result is used
                        // without a null check, so an unknown player ID throws here.
                        button.descriptionHandler.SetDescription(patient.activePatientPanel, button.template.name + " is IN-PROGRESS by " + MyPlayer.main.GetPlayerById(playerid).PlayerName + " " + MyPlayer.main.GetPlayerById(playerid).LastName);
                    }
                    
                }
            }
            patient.activePatientPanel.closeHandler.CheckWarning(MyPlayer.main, "enable");



            Debug.Log("SFS Add Treatment Request: " + "Patient: " + pid + " Player: " + playerid + " Treatment: " + TID + " Start Time: " + startTime + " Treatment Length " + tLength + " RECIEVED");
        }
        if (text == SFSCommand.COMMAND_ABORT_TREATMENT)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            int TID = data.GetInt(SFSVariable.TREATMENT_ID);
            ISFSObject tempData = data.GetSFSObject(SFSVariable.TREATMENTS);
            PatientBase patient = Global.Patient.GetPatientById(pid);
            patient.UpdateTreatmentStatus(tempData);

            if (MyPlayer.main.isTreating && playerid == pid)
            {
                Debug.LogError("Treatment Abort Failure. Still Treating something after treatment abort. Possibly from bad handling on switching treatments with same patient");
            }
            foreach (UIActionButtonNew button in patient.activePatientPanel.treatmentButtons)
            {
                if (button.template.tID == TID)
                {
                    // The video bound when the treatment started is ended before the button goes
                    // back to its clear state and asks again whether to apply the treatment.
                    patient.activePatientPanel.EndVideoOnAbort(button.template.videoPlayer);
                    button.SetButtonState(UIActionButtonNew.State.BUTTON_CLEAR);
                    button.descriptionHandler.SetDescription(patient.activePatientPanel, "Apply " + button.template.name + "?");
                }
            }
            Debug.Log("SFS Abort Treatment Request: " + "Patient: " + pid + " Player: " + playerid + " Treatment: " + TID + " RECIEVED");
        }
        if (text == SFSCommand.COMMAND_UPDATE_TREATMENT)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            int TID = data.GetInt(SFSVariable.TREATMENT_ID);
            ISFSObject tempData = data.GetSFSObject(SFSVariable.TREATMENTS);
            PatientBase patient = Global.Patient.GetPatientById(pid);
            // The completed treatment is recorded through AssignTreatment, then the patient status
            // is updated from the message.
            MyPlayer.main.AssignTreatment(pid, TID);
            patient.UpdateTreatmentStatus(tempData);
            foreach(UIActionButtonNew button in patient.activePatientPanel.treatmentButtons)
            {
                if(button.template.tID == TID)
                {
                    button.SetButtonState(UIActionButtonNew.State.TREATMENT_COMPLETED);
                    if(playerid == Global.MyPlayer.Id)
                    {
                        button.descriptionHandler.SetDescription(patient.activePatientPanel, button.template.name + " COMPLETED");
                    }
                    else
                    {
                        button.descriptionHandler.SetDescription(patient.activePatientPanel, button.template.name + " was COMPLETED by " + MyPlayer.main.GetPlayerById(playerid).PlayerName + " " + MyPlayer.main.GetPlayerById(playerid).LastName);
                    }
                }
            }

            Debug.Log("SFS Completed Treatment Request: " + "Patient: " + pid + " Player: " + playerid + " Treatment: " + TID + " RECIEVED");
        }
        if (text == SFSCommand.COMMAND_REVEAL_INJURY)
        {
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            int breid = data.GetInt(SFSVariable.BODY_REGION_ID);

            // The revealed IDs come as an int array and are passed to the PopulateInjuryRegion
            // overload that takes an array, while the add-injury block passes a single ID.
            int [] revealed_injuries = data.GetIntArray(SFSVariable.REVEALED_INJURIES_ID);

            PatientBase patient = Global.Patient.GetPatientById(pid);
            patient.activePatientPanel.PopulateInjuryRegion(pid, breid, revealed_injuries);

            Debug.Log("SFS Completed Reveal Injury Subpanel Request: " + "Patient: " + pid + " Player: " + playerid + " Region: " + breid + " RECIEVED");
        }
        if(text == SFSCommand.COMMAND_MOVE)
        {
            // Each entry holds an object ID, a type, and position and rotation arrays with x, y
            // and z at indexes 0, 1 and 2.
            foreach (SFSObject transform in data.GetSFSArray(SFSVariable.TRANSFORMATIONS))
            {
                int playerid = transform.GetInt(SFSVariable.OBJ_ID);
                string tag = transform.GetUtfString(SFSVariable.OBJ_TYPE);

                ISFSArray pos = transform.GetSFSArray(SFSVariable.POSITION);
                Vector3 vecPos = new Vector3(pos.GetFloat(0), pos.GetFloat(1), pos.GetFloat(2));

                ISFSArray rot = transform.GetSFSArray(SFSVariable.ROTATION);
                Vector3 vecRot = new Vector3(rot.GetFloat(0), rot.GetFloat(1), rot.GetFloat(2));

                SFSResponse_UpdateTransform(playerid, vecPos, vecRot);
            }

        }

        // Unlike COMMAND_MOVE, this list applies only entries whose type is "obj" and skips all
        // others.
        if (text == SFSCommand.COMMAND_LIST)
        {
            foreach (SFSObject transform in data.GetSFSArray(SFSVariable.TRANSFORMATIONS))
            {
                int id = transform.GetInt(SFSVariable.OBJ_ID);
                string type = transform.GetUtfString(SFSVariable.OBJ_TYPE);

                ISFSArray pos = transform.GetSFSArray(SFSVariable.POSITION);
                Vector3 vecPos = new Vector3(pos.GetFloat(0), pos.GetFloat(1), pos.GetFloat(2));

                ISFSArray rot = transform.GetSFSArray(SFSVariable.ROTATION);
                Vector3 vecRot = new Vector3(rot.GetFloat(0), rot.GetFloat(1), rot.GetFloat(2));

                if(type == "obj")
                {
                    SFSResponse_UpdateTransform(id, vecPos, vecRot);
                }
            }

        }

        if (text == SFSCommand.COMMAND_CONVERT_PLAYER)
        {
            string unit_name = data.GetUtfString(SFSVariable.UNIT_NAME);
            int pid = data.GetInt(SFSVariable.PATIENT_ID);
            int playerid = data.GetInt(SFSVariable.PLAYER_ID);
            int avatarID = data.GetInt(SFSVariable.AVATAR_ID);
            int age = data.GetInt(SFSVariable.AGE);
            int weight = data.GetInt(SFSVariable.WEIGHT);
            string gender = data.GetUtfString(SFSVariable.SEX);
            ISFSArray posArray = data.GetSFSArray(SFSVariable.POSITION);
            Vector3 pos = new Vector3(posArray.GetFloat(0), posArray.GetFloat(1), posArray.GetFloat(2));
            ISFSArray rotArray = data.GetSFSArray(SFSVariable.ROTATION);
            Vector3 rot = new Vector3(rotArray.GetFloat(0), rotArray.GetFloat(1), rotArray.GetFloat(2));

            // For the local player, the shotTooMuch flag is set and any running treatment is
            // stopped before the avatar is replaced by a patient.
            if (Global.MyPlayer.Id == playerid)
            {
                Global.shotTooMuch = true;
                Global.MyPlayer.StopAnyTreatment();
            }

            simulation = NIMSPro3.simulation;
            simulation.CreatePatientFromPlayer(unit_name, pid, avatarID, pos, rot, gender, age, weight, 0);
            // The null-conditional chain lets this step do nothing when the player or its object
            // is not found, after the patient has already been created.
            NIMSPro3.simulation?.GetPlayerById(playerid)?.gameObject?.SetActive(false);

        }

        if (text == "send")
        {
            if (data.ContainsKey("broadcast_obj"))
            {
                SFSObject broadCastObj = (SFSObject)data.GetSFSObject("broadcast_obj");
                if (broadCastObj.ContainsKey("subcommand"))
                {
                    string subCommand = broadCastObj.GetUtfString("subcommand");
                    // The subcommand string is also the key of its payload: a subcommand "foo"
                    // reads broadCastObj["foo"] and passes both to ProcessSubCommand.
                    SFSObject subObj = (SFSObject)broadCastObj.GetSFSObject(subCommand);
                    SFSManager.ProcessSubCommand(subCommand, subObj);
                }
            }
        }

        //NEW PATIENT HANDLING
        if (text == SFSCommand.COMMAND_ADD_PATIENTS_TO_VEHICLE)
        {
            int playerid = data.GetInt("player_id");
            ISFSArray pList = data.GetSFSArray("pts");
            Player tempplayer = Global.MyPlayer.GetPlayerById(playerid);
            PatientBase patient;

            int tid;
            // Each entry in "pts" is a patient ID; IDs with no patient are skipped.
            for(int i = 0; i < pList.Size(); i++)
            {
                tid = pList.GetInt(i);
                if (Global.Patient.GetPatientById(tid) != null)
                {
                    patient = Global.Patient.GetPatientById(tid);
                    // The acting local player also sends each patient to the hospital point; for
                    // another player the patient is only removed from that player's inventory, and
                    // only if that player is known.
                    if (playerid == Global.MyPlayer.Id)
                    {
                        Global.MyPlayer.RemovePatientFromInventory(patient);
                        patient.gameObject.GetComponent<SimplePatient>().ForceEndMove(Global.Locations.HospitalPoint);
                    }
                    else if (tempplayer != null)
                    {
                        tempplayer.RemovePatientFromInventory(patient);
                    }
                }
            } 
        }   

        if(text == SFSCommand.COMMAND_REMOVE_PATIENTS_FROM_VEHICLE)
        {
            int playerid = data.GetInt("player_id");
            ISFSArray pList = data.GetSFSArray("pts");
            // Only the player named in the message acts, so other clients leave these patients as
            // they are.
            if(playerid == Global.MyPlayer.Id)
            {
                int tid;
                PatientBase patient;
                List<PatientBase> patientList = new List<PatientBase>();
                for (int i = 0; i < pList.Size(); i++)
                {
                    tid = pList.GetInt(i);
                    if (Global.Patient.GetPatientById(tid) != null)
                    {
                        patient = Global.Patient.GetPatientById(tid);
                        // Each patient is moved to one unit along world -z from the player's
                        // position, for example a player at (5, 0, 10) puts patients at (5, 0, 9).
                        patient.gameObject.GetComponent<SimplePatient>().ForceEndMove(Global.MyPlayer.transform.position + Vector3.back);
                        patientList.Add(patient);
                    }
                }
                // The patients found are picked up again in one batched call after the loop and
                // not one at a time.
                Global.MyPlayer.sfsMyPlayer.PickipMultiplePatients(Global.MyPlayer.Id, patientList);
            }
        }
      
        if (text == SFSCommand.END_EXERCISE)
        {
            // When already disconnected, nothing happens: Global.SFS is kept and the application
            // keeps running.
            if (Global.SFS.IsConnected)
            {
                Global.SFS.Disconnect();
                // The shared client reference is cleared before the quit request, so anything that
                // runs before shutdown sees null.
                Global.SFS = null;
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// The whole table is scanned without stopping, so if several entries are named "BATH", the
    /// last one's ID is returned.
    /// </summary>
    private int GetAssessTID()
    {
        int t = 0;
        foreach (MedicalModuleSync.Treatments treat in MyPlayer.main.MedModule.TreatmentTable)
        {
            if (treat.name == "BATH")
            {
                t = treat.tID;
            }
        }

        return t;
    }

    private MedicalModuleSync.Treatments GetTreatmentByID (int _tID)
    {
        MedicalModuleSync.Treatments ret = null;
        foreach (var treat in MyPlayer.main.MedModule.TreatmentTable)
        {
            if (_tID == treat.tID)
            {
                ret = treat;
            }
        }
        return ret;
    }

    private DateTime GetStartTime(string _timeStamp)
    {
        return DateTime.Parse(_timeStamp);
    }

    private float GetTreatmentLength()
    {
        return 0;
    }



    private void SFSResponse_UpdateTransform(int _objID, Vector3 _pos, Vector3 _rot)
    {
        try
        {
            // The sync manager keys objects by string, so the numeric ID is converted first, for
            // example 17 becomes "17".
            SFSObjSyncHandler handler = sfsSyncManager.GetObjectByID(_objID.ToString());

            // Incoming transforms are ignored while the handler is flagged as updating.
            if (handler.isUpdating)
            {
                return;
            }

            // The rotation arrives as Euler angles in degrees and is turned into a quaternion
            // before it is queued for interpolation.
            handler.lerpHandler.AddTransform(_pos, Quaternion.Euler(_rot));
        }
        catch (Exception)
        {
            return;
        }
    }
}
