/*
 * Turns the local player's actions in a shared triage simulation into network traffic of three
 * kinds: SQL strings sent to a database-query server extension, object messages broadcast to every
 * simulation user, and room-variable updates that hold shared admin, asset and vehicle state. Most
 * database requests carry a "response" name equal to one of the On… methods here, which check the
 * reply's "command" for "error" and show either the status or a confirmation. Some flows span two
 * replies and carry data between them in fields: SendTagID and OnTagIDInsert share lastpid,
 * TAGIDSET and TEMPTAGID; SendThrowTarp and OnThrowTarpInsert share the tarp fields;
 * OnPatientInsert and OnPatientInsertRESPONSE share TEMPPID. Start schedules CheckArrival every
 * second, which begins the chain that moves an arrived asset's patients to the hospital point and
 * removes the asset. The drop-point methods use physics overlap tests to pull a drop point toward
 * the player until it clears navigation obstacles.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SFSMyPlayer : MonoBehaviour
{
    /// <summary>
    /// Builds the SQL text for most database requests below; this class only wraps the returned
    /// string into an extension request and does not inspect it.
    /// </summary>
    private SFSDBQueries dbQueries = new SFSDBQueries();
    /// <summary>
    /// Patient ID of the tag request in flight, set by SendTagID and RemoveTagID and read by
    /// OnTagIDInsert when the reply arrives; being static, all instances share one value, so only
    /// the latest request's patient is remembered.
    /// </summary>
    public static int lastpid = 0;
    /// <summary>
    /// False from the moment SendTagID sends its request until a tag ID is known; OnTagIDInsert and
    /// RemoveTagID set it back to true together with TEMPTAGID, while an error reply leaves it
    /// false.
    /// </summary>
    public static bool TAGIDSET = false;
    /// <summary>
    /// Tag ID from the last completed tag change: the inserted ID after OnTagIDInsert, or 0 after
    /// RemoveTagID.
    /// </summary>
    public static int TEMPTAGID = 0;
    /// <summary>
    /// Triage level passed to GetPatientPres in OnPatientInsert when a presentation is fetched for
    /// a newly inserted patient.
    /// </summary>
    public static string triagelevel = "GREEN";
    public static string RescueName = " ";


    /// <summary>
    /// Layer names combined into one mask with LayerMask.GetMask for the drop-point overlap tests,
    /// so colliders on any other layer can never block a drop.
    /// </summary>
    string[] DropDetectionLayers = new string[] 
    {
        "Concrete",
        "Default",
    };

    void Start()
    {
        // Calls CheckArrival by name right away and then once per second; the method is found by
        // this string, which the compiler does not check, so renaming CheckArrival breaks the
        // schedule.
        InvokeRepeating("CheckArrival", 0f, 1f);
    }

    /// <summary>
    /// Each Global.Assets entry maps an asset name to a time string, and "00:00:00" marks an entry
    /// with no arrival time. Once a parsed time is in the past, MoveAmbulanceToHos asks the
    /// database for that asset's patients. This method does not remove entries itself, so a
    /// past-due entry is queried again each second until it leaves Global.Assets;
    /// OnMoveAmbulanceToHos removes it for each row returned.
    /// </summary>
    public void CheckArrival()
    {
        // The catch wraps the whole loop, so an exception on one entry ends this tick's check and
        // the entries after it wait for the next second.
        try
        {

            foreach(KeyValuePair<string, string> n in Global.Assets)
            {
                if(n.Value  != "00:00:00")
                {
                    // DateTime.Parse reads the text with the current culture and throws on text it
                    // cannot parse, which lands in the catch below.
                    DateTime calc = DateTime.Parse(n.Value);

                    if(DateTime.Now > calc)
                    {
                        MoveAmbulanceToHos(n.Key);
                    }
                }


            }
        }
        catch
        {
            Debug.Log("Failed check Arrival");
        }


    }

    /// <summary>
    /// Logs the "test" string of the given object and changes no state.
    /// </summary>
    public void TESTPRINT(SFSObject test)
    {
        Debug.Log("TESTPRINT " + test.GetUtfString("test"));
    }

    public static int TEMPPID = 0;
    public static int TEMPID = 0;
    //
    // PATIENTS
    //
    public static int Rescued = 0;

    public static string newtriage = "GREEN";

    /// <summary>
    /// Tells the patient extension about the pickup, with the health snapshot, through
    /// SFSRequest_PatientPickUp, then broadcasts PATIENT_PICKUP with the patient and player IDs.
    /// Unlike PatientShout and PatientLineUP, no database query is built here.
    /// </summary>
    public void PickupPatient(int _playerId, int _pid, PatientBase.Health _health)
    {
        SFSRequest_PatientPickUp(_playerId,_pid,_health);

        SFSObject o = new SFSObject();


        o.PutUtfString("msg", SFSMessage.PATIENT_PICKUP);
        o.PutInt("id", _pid);
        o.PutInt("player_id", _playerId);

        // The broadcast goes out right after the extension request without waiting for any reply.
        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Writes the same SendPatientPickup query as PatientLineUP, answered by OnPickupPatient, then
    /// broadcasts PATIENT_SHOUT; the two methods differ only in the message name they broadcast.
    /// </summary>
    public void PatientShout(int playerId, int pid)
    {

        //Puts patient in DB as picked up.
        string queString = dbQueries.SendPatientPickup(pid, playerId, Global.SimulationName);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnPickupPatient");
        // The database request and the broadcast are sent back to back, so other users get the
        // shout whatever the database reply turns out to be.
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        //Send message to all simulation users that the patient shouted.
        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.PATIENT_SHOUT);
        o.PutInt("id", pid);
        o.PutInt("player_id", playerId);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Same database write and reply handler as PatientShout, but broadcasts PATIENT_LINEUP.
    /// </summary>
    public void PatientLineUP(int playerId, int pid)
    {

        //Puts patient in DB as picked up.
        string queString = dbQueries.SendPatientPickup(pid, playerId, Global.SimulationName);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnPickupPatient");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        //Send message to all simulation users that the patient lined up.
        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.PATIENT_LINEUP);
        o.PutInt("id", pid);
        o.PutInt("player_id", playerId);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Handles the reply to the pickup query; its name matches the "response" string set by
    /// PatientShout and PatientLineUP. Only replies whose "cmd" equals SFSCommand.QUERY are looked
    /// at; "command" is "error" on failure, with the reason in "status", and any other value counts
    /// as success.
    /// </summary>
    public void OnPickupPatient(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Paitent Pickup: Sent to DB.");
            }
        }
        else { return; }

    }

    /// <summary>
    /// Slides the requested drop point back toward the player until the patient's mesh bounds
    /// overlap no navigation obstacle, reports the drop with that point and the patient's current
    /// health, and returns the same point that was broadcast. With ModifyForCollisions false the
    /// point is used as given, though the renderer is still fetched and its flag reset.
    /// </summary>
    public Vector3 DropPatientCalculated(int playerId, PatientBase p, Vector3 position, bool ModifyForCollisions = true)
    {
        if (p.SKMeshRenderer == null)
        {
            // The skinned renderer is cached on the patient on first use; updateWhenOffscreen
            // keeps the renderer, and its bounds, updating while the patient is off screen.
            p.SKMeshRenderer = p.GetComponentInChildren<SkinnedMeshRenderer>();
            p.SKMeshRenderer.updateWhenOffscreen = true;
        }
        if (p.SKMeshRenderer != null)
        {
            if (ModifyForCollisions)
            {
                // Only the extents are used, as the half-size of a world-aligned box
                // (Quaternion.identity) centred on the candidate point; the bounds' own centre is
                // not used.
                Bounds SKbounds = p.SKMeshRenderer.bounds;
                // positionOffset stays fixed from the original request; every candidate is player
                // + offset × distancePath, so the point slides along the straight line from the
                // requested spot toward the player.
                Vector3 positionOffset = position - MyPlayer.main.transform.position;

                float distancePath = 1f;
                position = MyPlayer.main.transform.position + (positionOffset * distancePath);

                // The first test is at distancePath 1, that is exactly the requested point.
                var CollidersTest = new List<Collider>(Physics.OverlapBox(position, SKbounds.extents, Quaternion.identity, LayerMask.GetMask(DropDetectionLayers)));
                // A collider on the mask's layers blocks only if its object has a NavMeshObstacle;
                // other colliders on those layers are dropped from the list.
                CollidersTest.RemoveAll(x => x.gameObject.GetComponent<NavMeshObstacle>() == null);

                for (int i = 0; i < CollidersTest.Count; i++)
                {
                    // Logs the name of each blocking object found at the requested point.
                    Debug.Log(CollidersTest[i].gameObject.name);
                }

                // Retries while something blocks and the candidate is more than 0.02 from the
                // player, each pass cutting distancePath by 0.1, i.e. a tenth of the offset.
                // Example with a 4-unit offset: candidates at 3.6, 3.2, 2.8, 2.4, 2.0, 1.6 and 1.2
                // units from the player; the next step would move 3.2 units from the request, so
                // the loop breaks and position stays at the spot 1.2 units away even if it is
                // still blocked.
                while (CollidersTest != null && CollidersTest.Count > 0 && (position - MyPlayer.main.transform.position).magnitude > .02)
                {
                    distancePath -= .1f;

                    // The retreat limit is measured from the requested point: (1 − distancePath) ×
                    // offset length. With an offset under 3 units it never fires, and the loop
                    // ends at the latest once the candidate comes within 0.02 of the player.
                    if ((positionOffset - distancePath * positionOffset).magnitude > 3)
                    {
                        break;
                    }

                    // Recomputed from the fixed offset each pass rather than stepped from the
                    // previous candidate, so float error in distancePath does not build up in the
                    // position.
                    position = MyPlayer.main.transform.position + (positionOffset * distancePath);

                    CollidersTest.Clear();
                    CollidersTest.AddRange(Physics.OverlapBox(position, SKbounds.extents, Quaternion.identity, LayerMask.GetMask(DropDetectionLayers)));

                    CollidersTest.RemoveAll(x => x.gameObject.GetComponent<NavMeshObstacle>() == null);
                }
            }
            // Turned back off after the search; CalculateDropPoint checks this flag and re-fetches
            // the renderer when it is off.
            p.SKMeshRenderer.updateWhenOffscreen = false;
        }
        // The drop report uses the adjusted point, so other users are told the same position this
        // method returns.
        DropPatient(playerId, p, position, p.CalculateHealth());

        return position;
    }

    /// <summary>
    /// Runs the same search as DropPatientCalculated, always with collision adjustment, but sends
    /// nothing and only returns the point. Because it ends by turning updateWhenOffscreen off, the
    /// check at the top finds the flag off on the next call and fetches the renderer again.
    /// </summary>
    public Vector3 CalculateDropPoint(PatientBase p, Vector3 position)
    {
        if (p.SKMeshRenderer == null || p.SKMeshRenderer.updateWhenOffscreen == false)
        {
            p.SKMeshRenderer = p.GetComponentInChildren<SkinnedMeshRenderer>();
            p.SKMeshRenderer.updateWhenOffscreen = true;
        }
        if (p.SKMeshRenderer != null)
        {
            // Same box test and retreat rules as DropPatientCalculated: a tenth of the offset per
            // pass, stopping when clear, within 0.02 of the player, or more than 3 units back from
            // the request.
            Bounds SKbounds = p.SKMeshRenderer.bounds;
            Vector3 positionOffset = position - MyPlayer.main.transform.position;

            float distancePath = 1f;
            position = MyPlayer.main.transform.position + (positionOffset * distancePath);

            var CollidersTest = new List<Collider>(Physics.OverlapBox(position, SKbounds.extents, Quaternion.identity, LayerMask.GetMask(DropDetectionLayers)));
            CollidersTest.RemoveAll(x => x.gameObject.GetComponent<NavMeshObstacle>() == null);

            for (int i = 0; i < CollidersTest.Count; i++)
            {
                Debug.Log(CollidersTest[i].gameObject.name);
            }

            while (CollidersTest != null && CollidersTest.Count > 0 && (position - MyPlayer.main.transform.position).magnitude > .02)
            {
                distancePath -= .1f;

                if ((positionOffset - distancePath * positionOffset).magnitude > 3)
                {
                    break;
                }

                position = MyPlayer.main.transform.position + (positionOffset * distancePath);

                CollidersTest.Clear();
                CollidersTest.AddRange(Physics.OverlapBox(position, SKbounds.extents, Quaternion.identity, LayerMask.GetMask(DropDetectionLayers)));
                CollidersTest.RemoveAll(x => x.gameObject.GetComponent<NavMeshObstacle>() == null);

            }
            p.SKMeshRenderer.updateWhenOffscreen = false;
        }
        return position;
    }




    /// <summary>
    /// Tells the patient extension about the drop with the given health, then broadcasts
    /// PATIENT_DROPPED with the position split into doubles px, py and pz. Finally the glance panel
    /// of Core.activePatient is rechecked with false; both the patient and its panel are
    /// null-checked, so with either missing that step is skipped.
    /// </summary>
    public void DropPatient(int _playerId, PatientBase _p, Vector3 _pos, PatientBase.Health _health)
    {
        // Only the patient's Id is taken from _p for the extension request.
        SFSRequest_PatientDrop(_playerId,_p.Id,_health);

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.PATIENT_DROPPED);
        o.PutInt("id", _p.Id);
        o.PutInt("player_id", _playerId);
        o.PutDouble("px", _pos.x);
        o.PutDouble("py", _pos.y);
        o.PutDouble("pz", _pos.z);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);

        if (Core.activePatient != null)
        {
            if (Core.activePatient.activeGlancePanel != null)
            {
                Core.activePatient.activeGlancePanel.CheckGlanceUnavailable(false);
            }
        }
    }

    /// <summary>
    /// Same reply check as OnPickupPatient, confirming the drop write on success.
    /// </summary>
    public void OnDropPatient(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Paitent Drop: Sent to DB.");
            }
        }
        else
        {
            return;
        }

    }

    /// <summary>
    /// Sends the given patients' IDs both as a PICKUP_WALKING query to the database extension,
    /// answered by OnPickupMultiplePatients, and as a broadcast to all simulation users; the same
    /// SFSArray goes into both messages. The list is not filtered by distance, triage or holder
    /// here.
    /// </summary>
    public void PickipMultiplePatients(int playerID, List<PatientBase> patients)
    {
        SFSObject o = new SFSObject();
        o.PutUtfString("command", SFSCommand.PICKUP_WALKING);
        o.PutInt("id", playerID);
        o.PutUtfString("sim", Global.SimulationName);

        SFSArray SendArray = new SFSArray();

        int count = 0;

        for (int i = 0; i < patients.Count; i++)
        {
            // The limit is checked before each add against the carried count plus IDs already
            // added, breaking once the sum exceeds 20; with 18 carried, IDs are added for count 0,
            // 1 and 2, then 18 + 3 = 21 breaks, so three IDs go out.
            if(Global.MyPlayer.PlayerPatientInventory.Count + count > 20)
            {
                break;
            }

            SendArray.AddInt(patients[i].Id);
            count++;
        }

        o.PutSFSArray("array", SendArray);

        o.PutUtfString("response", "OnPickupMultiplePatients");

        Global.SendExtensionRequest(SFSCommand.QUERY, o);

        SFSObject p = new SFSObject();

        p.PutUtfString("msg", SFSCommand.PICKUP_WALKING);
        p.PutInt("id", playerID);
        p.PutSFSArray("array", SendArray);

        Global.SendObjectMessageRequest_AllSimulationUsers(p);
    }
    /// <summary>
    /// Reply handler for PickipMultiplePatients; errors show the "status" text, anything else shows
    /// the walking-wounded confirmation.
    /// </summary>
    public void OnPickupMultiplePatients(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Pickup Walking Wounded: Sent to DB.");
            }
        }
    }

    /// <summary>
    /// Collects nearby GREEN patients whose PlayerId is 0 and that the main camera can see, then
    /// sends their IDs to the database as PICKUP_WALKING and broadcasts the same array. Distance is
    /// measured from this component's transform, while visibility is tested from Camera.main.
    /// </summary>
    public void PickupWalkingWounded(int playerId)
    {
        SFSObject o = new SFSObject();
        o.PutUtfString("command", SFSCommand.PICKUP_WALKING);
        o.PutInt("id", playerId);
        o.PutUtfString("sim", Global.SimulationName);

        int count = 0;

        List<PatientBase> patients = Global.Patient.Patients;
        int PatientCount = patients.Count;

        SFSArray SendArray = new SFSArray();

        for (int i = 0; i < PatientCount; i++)
        {
            // The carried count plus IDs collected so far must stay below 12, so carrying 9 allows
            // at most 3 more; once full, the loop still runs to the end but skips every patient.
            if (Global.MyPlayer.PlayerPatientInventory.Count + count < 12)
            {

                PatientBase temp = Global.Patient.Patients[i];

                // Global.CallDistance is inclusive: a patient exactly at that distance is still
                // considered.
                if (Vector3.Distance(temp.transform.position, this.transform.position) <= Global.CallDistance)
                {

                    // The sight line runs from the camera to one unit above the patient's origin.
                    // A patient counts as visible when nothing is hit, or, in the next block, when
                    // the first hit is tagged Patient or Player. Both Linecast calls test the same
                    // segment, so only one of the two branches can add a given patient and no ID
                    // is added twice.
                    if (!Physics.Linecast(Camera.main.transform.position, temp.transform.position + new Vector3(0, 1, 0)))
                    {
                        if (temp.InstructorTriageLevel == "GREEN" && temp.PlayerId == 0)
                        {
                            SendArray.AddInt(temp.Id);
                            count++;
                        }
                    }
                    RaycastHit hit2;
                    if (Physics.Linecast(Camera.main.transform.position, temp.transform.position + new Vector3(0, 1, 0), out hit2))
                    {
                        // A line stopped by any patient or player, not only the one being tested,
                        // still counts as visible.
                        if (hit2.collider.tag == "Patient" || hit2.collider.tag == "Player")
                        {
                            if (temp.InstructorTriageLevel == "GREEN" && temp.PlayerId == 0)
                            {
                                SendArray.AddInt(temp.Id);
                                count++;
                            }

                        }
                    }
                }
            }
        }

        // The array is sent even when empty, so the query and the broadcast go out with zero IDs
        // when nobody qualifies.
        o.PutSFSArray("array", SendArray);

        o.PutUtfString("response", "OnPickupWalkingWounded");

        Global.SendExtensionRequest(SFSCommand.QUERY, o);


        SFSObject p = new SFSObject();

        p.PutUtfString("msg", SFSCommand.PICKUP_WALKING);
        p.PutInt("id", playerId);
        p.PutSFSArray("array", SendArray);

        Global.SendObjectMessageRequest_AllSimulationUsers(p);
    }

    /// <summary>
    /// Reply handler for PickupWalkingWounded, with the same error and confirmation handling as
    /// OnPickupMultiplePatients.
    /// </summary>
    public void OnPickupWalkingWounded(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Pickup Walking Wounded: Sent to DB.");
            }
        }
    }

    /// <summary>
    /// Same search as PickupWalkingWounded but for WHITE patients, capped by
    /// Global.maxPatientsPickup instead of 12 and answered by OnPickupUninjured; the query and the
    /// broadcast still use the PICKUP_WALKING command.
    /// </summary>
    public void PickupUninjured(int playerId)
    {
        SFSObject o = new SFSObject();
        o.PutUtfString("command", SFSCommand.PICKUP_WALKING);
        o.PutInt("id", playerId);
        o.PutUtfString("sim", Global.SimulationName);

        int count = 0;

        List<PatientBase> patients = Global.Patient.Patients;
        int PatientCount = patients.Count;

        SFSArray SendArray = new SFSArray();

        for(int i = 0; i < PatientCount; i++)
        {
            // The cap compares against Global.maxPatientsPickup with <, so carried plus collected
            // stays strictly under it, as with the fixed 12 above.
            if(Global.MyPlayer.PlayerPatientInventory.Count + count < Global.maxPatientsPickup)
            {

                PatientBase temp = Global.Patient.Patients[i];

                if (Vector3.Distance(temp.transform.position, this.transform.position) <= Global.CallDistance)
                {

                    if (!Physics.Linecast(Camera.main.transform.position, temp.transform.position + new Vector3(0, 1, 0)))
                    {
                        if (temp.InstructorTriageLevel == "WHITE" && temp.PlayerId == 0)
                        {
                            SendArray.AddInt(temp.Id);
                            count++;
                        }
                    }
                    RaycastHit hit2;
                    if (Physics.Linecast(Camera.main.transform.position, temp.transform.position + new Vector3(0, 1, 0), out hit2))
                    {
                        if (hit2.collider.tag == "Patient" || hit2.collider.tag == "Player")
                        {
                            if (temp.InstructorTriageLevel == "WHITE" && temp.PlayerId == 0)
                            {
                                SendArray.AddInt(temp.Id);
                                count++;
                            }

                        }
                    }
                }
            }
        }
        
        o.PutSFSArray("array",SendArray);

        o.PutUtfString("response", "OnPickupUninjured");

        Global.SendExtensionRequest(SFSCommand.QUERY, o);


        SFSObject p = new SFSObject();

        p.PutUtfString("msg", SFSCommand.PICKUP_WALKING);
        p.PutInt("id", playerId);
        p.PutSFSArray("array", SendArray);

        Global.SendObjectMessageRequest_AllSimulationUsers(p);
    }

    /// <summary>
    /// Reply handler for PickupUninjured; its confirmation text is the same as the walking-wounded
    /// handlers'.
    /// </summary>
    public void OnPickupUninjured(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Pickup Walking Wounded: Sent to DB.");
            }
        }
    }

    /// <summary>
    /// Finds GREEN patients within a fixed 10 units of this transform with PlayerId 0 and TagId 0
    /// or below, visible by the same camera test as the pickups, with no count limit. The IDs go to
    /// the database as RIBBON_WALKING and to all users; unlike the pickups, neither message carries
    /// a player ID.
    /// </summary>
    public void RibbonWalkingWounded()
    {
        SFSObject o = new SFSObject();
        o.PutUtfString("command", SFSCommand.RIBBON_WALKING);
        o.PutUtfString("sim", Global.SimulationName);

        List<PatientBase> patients = Global.Patient.Patients;
        int PatientCount = patients.Count;

        SFSArray SendArray = new SFSArray();

        for (int i = 0; i < PatientCount; i++)
        {

            PatientBase temp = Global.Patient.Patients[i];

            if (Vector3.Distance(temp.transform.position, this.transform.position) <= 10f)
            {

                if (!Physics.Linecast(Camera.main.transform.position, temp.transform.position + new Vector3(0, 1, 0)))
                {
                    if (temp.InstructorTriageLevel == "GREEN" && temp.PlayerId == 0 && temp.TagId <= 0)
                    {
                        // TagId <= 0 means a patient whose tag was cleared to 0 by RemoveTagID
                        // qualifies again.
                        SendArray.AddInt(temp.Id);
                    }
                }
                RaycastHit hit2;
                if (Physics.Linecast(Camera.main.transform.position, temp.transform.position + new Vector3(0, 1, 0), out hit2))
                {
                    if (hit2.collider.tag == "Patient" || hit2.collider.tag == "Player")
                    {
                        if (temp.InstructorTriageLevel == "GREEN" && temp.PlayerId == 0 && temp.TagId <= 0)
                        {
                            SendArray.AddInt(temp.Id);
                        }

                    }
                }
            }
            
        }

        o.PutSFSArray("array", SendArray);

        o.PutUtfString("response", "OnRibbonWalkingWounded");

        Global.SendExtensionRequest(SFSCommand.QUERY, o);


        SFSObject p = new SFSObject();

        p.PutUtfString("msg", SFSCommand.RIBBON_WALKING);
        p.PutSFSArray("array", SendArray);

        Global.SendObjectMessageRequest_AllSimulationUsers(p);
    }

    /// <summary>
    /// Reply handler for RibbonWalkingWounded with the usual error or confirmation display.
    /// </summary>
    public void OnRibbonWalkingWounded(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Ribbon Walking Wounded: Sent to DB.");
            }
        }
    }

    /// <summary>
    /// Only building the query is guarded: if it throws, for example from a null patient at p.Id,
    /// the exception is logged and nothing is sent.
    /// </summary>
    public void SendPatientRibbonColor(string color, PatientBase p)
    {
        string queString = "";

        try
        {
            queString = dbQueries.SendPatientRibbonColor(p.Id, color, Global.SimulationName);
        }
        catch(Exception ex)
        {
            Debug.Log(ex);
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnPatientRibbonColor");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.RIBBON_COLOR);
        o.PutInt("id", p.Id);
        // The query builder receives color exactly as passed while other users get it trimmed and
        // upper-cased, so " green" reaches the builder unchanged but is broadcast as "GREEN". The
        // player ID comes from Global.PlayerId, not from a parameter.
        o.PutUtfString("color", color.Trim().ToUpper());
        o.PutInt("player_id", Global.PlayerId);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Reply handler for the ribbon-color query, confirming success or showing the error status.
    /// </summary>
    public void OnPatientRibbonColor(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Paitent Ribbon Color: Sent to DB.");
            }
        }
    }
    /// <summary>
    /// The tarp's color, position and rotation are kept in fields because they are broadcast only
    /// after the database returns the new row's ID in OnThrowTarpInsert. The fields hold one throw
    /// at a time: a second call before the first reply overwrites them, and that reply then
    /// broadcasts the newer values.
    /// </summary>
    public void SendThrowTarp(Vector3 pos, Vector3 rot, string color)
    {
        tarpPos = pos;
        tarpRot = rot;
        tarpColor = color;

        string queString = dbQueries.ThrowTarpInsert(tarpColor, tarpPos, tarpRot, Global.SimulationName);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.INSERT_GET_ID);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnThrowTarpInsert");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);
    }

    /// <summary>
    /// Written by SendThrowTarp and read by OnThrowTarpInsert when the insert reply arrives.
    /// </summary>
    private Vector3 tarpPos, tarpRot;
    private string tarpColor = "";

    /// <summary>
    /// On an INSERT_GET_ID reply the first result row's "id" becomes the tarp ID. A positive ID is
    /// broadcast as THROW_TARP with the stored color and the position and rotation split into px…rz
    /// doubles; zero or a negative ID shows an error and broadcasts nothing. Replies with any other
    /// non-error command are ignored.
    /// </summary>
    public void OnThrowTarpInsert(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.INSERT_GET_ID)
            {
                SFSArray results = (SFSArray)dataObj.GetSFSArray("results");
                // Only the first row is read; the insert returns the new ID there.
                int id = results.GetSFSObject(0).GetInt("id");

                if (id > 0)
                {
                    Global.ShowMessage("Throw Tarp: Sent to DB. Got ID.");
                    SFSObject o = new SFSObject();

                    o.PutUtfString("msg", SFSMessage.THROW_TARP);
                    o.PutInt("id", id);
                    o.PutUtfString("color", tarpColor);
                    o.PutDouble("px", tarpPos.x);
                    o.PutDouble("py", tarpPos.y);
                    o.PutDouble("pz", tarpPos.z);
                    o.PutDouble("rx", tarpRot.x);
                    o.PutDouble("ry", tarpRot.y);
                    o.PutDouble("rz", tarpRot.z);

                    Global.SendObjectMessageRequest_AllSimulationUsers(o);

                    Global.ShowMessage("Throwing tarp, ID: " + id);
                }
                else
                {
                    Global.ShowError("Tarp ID on Insert was not valid.");
                    Global.ShowMessage("Tarp ID: " + id);
                }
            }
        }
        else { return; }

    }
    /// <summary>
    /// The database delete and the REMOVE_TARP broadcast are sent together, so other users remove
    /// the tarp whatever the database reply is; OnRemoveTarp only reports that reply.
    /// </summary>
    public void SendRemoveTarp(int id)
    {
        string queString = dbQueries.SendDeleteTarp(id, Global.SimulationName);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnRemoveTarp");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.REMOVE_TARP);
        o.PutInt("id", id);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Reply handler for the tarp delete, confirming success or showing the error status.
    /// </summary>
    public void OnRemoveTarp(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Remove Tarp: Sent to DB.");
            }
        }
        else { return; }

    }

    /// <summary>
    /// First step of tag creation: TAGIDSET is cleared and lastpid remembers the patient, then an
    /// INSERT_GET_ID request for the patient's tag goes out. The rest happens in OnTagIDInsert,
    /// which relies on lastpid being unchanged until the reply; another SendTagID or RemoveTagID in
    /// between replaces it. The Debug.Log lines only trace Global.currenttagid and the patient.
    /// </summary>
    public void SendTagID(PatientBase p)
    {
        Debug.Log(Global.currenttagid);
        Debug.Log("Sending ID for " + p);
        Debug.Log("Sending ID for " + Global.currenttagid);

        TAGIDSET = false;
        lastpid = p.Id;
             
        string queString = dbQueries.AddPatientTag(p.Id);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.INSERT_GET_ID);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnTagIDInsert");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        Debug.Log("SendTagID Goes For Real First");
        Debug.Log(Global.currenttagid);
    }

    /// <summary>
    /// Second step of tag creation: the inserted tag ID from the first result row is linked to
    /// patient lastpid by a follow-up query, NEW_TAG is broadcast with both IDs, and the ID is
    /// stored in TEMPTAGID before TAGIDSET turns true. A SEND_DATA reply falls into the empty
    /// branch and changes nothing.
    /// </summary>
    public void OnTagIDInsert(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.SEND_DATA)
            {
            }
            else if (command == SFSCommand.INSERT_GET_ID)
            {
                SFSArray results = (SFSArray)dataObj.GetSFSArray("results");
                int id = results.GetSFSObject(0).GetInt("id");

                // The follow-up query sets no "response", unlike the other requests here.
                string queString = dbQueries.SendNewTagID(lastpid, id, Global.SimulationName);
                SFSObject obj = new SFSObject();
                obj.PutUtfString("command", SFSCommand.SEND_DATA);
                obj.PutUtfString("query", queString);
                Global.SendExtensionRequest(SFSCommand.QUERY, obj);

                SFSObject o = new SFSObject();

                o.PutUtfString("msg", SFSMessage.NEW_TAG);
                o.PutInt("id", lastpid);
                o.PutInt("tag_id", id);

                Global.SendObjectMessageRequest_AllSimulationUsers(o);
                Debug.Log("TAG SCREEN UPDATE "+lastpid);
                // TEMPTAGID is written before TAGIDSET becomes true, so whenever the flag reads
                // true the ID is already in place.
                TEMPTAGID = id;
                TAGIDSET = true;
            }
        }
        else { return; }


    }

    /// <summary>
    /// Broadcasts TAG_COLOR with the trimmed, upper-cased color for the patient, then sends the
    /// tag-level update for the patient's tag with the color as passed; the broadcast goes out
    /// before the database write.
    /// </summary>
    public void UpdatePatientTagColor(string color, int pid)
    {
        PatientBase p = Global.Patient.GetPatientById(pid);
        // The tag ID is read from the local patient object, so the update targets whatever tag
        // this client currently knows for that patient.
        int tagid = p.TagId;

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.TAG_COLOR);
        o.PutInt("id", pid);
        o.PutUtfString("color", color.Trim().ToUpper());

        Global.SendObjectMessageRequest_AllSimulationUsers(o);

        string queString = dbQueries.UpdateFLtriageTagLevel(tagid, color); // Florida Tag.
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);
    }

    /// <summary>
    /// Builds the UPDATE text here from Global state instead of SFSDBQueries. The table is
    /// florida_tag unless Global.tagtype is 1, which picks smart_tag. Global.tagcolor must match
    /// exactly in lower case: green → MINOR, yellow → DELAYED, red → IMMEDIATE, black → EXPECTANT.
    /// Example: tagtype 1, tagcolor "red", currenttagid 42 gives UPDATE `smart_tag` SET
    /// `triage_level` = 'IMMEDIATE' WHERE `id` =42;.
    /// </summary>
    public void UpdateTriageLvl()
    {
       

        string table = "florida_tag";

        if(Global.tagtype == 0)
        {
            table = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            table = "smart_tag";
        }
        // Any other color, including upper case, leaves smt empty, and the empty query is still
        // sent below.
        string smt = "";
        if (Global.tagcolor == "green")
        {
            smt = "UPDATE `"+table+"` SET `triage_level` = 'MINOR' WHERE `id` =" + Global.currenttagid + ";";
            Debug.Log("UPDATE `" + table + "` SET `triage_level` = 'MINOR' WHERE `id` =" + Global.currenttagid + ";");
        }
        if (Global.tagcolor == "yellow")
        {
            smt = "UPDATE `" + table + "` SET `triage_level` = 'DELAYED' WHERE `id` =" + Global.currenttagid + ";";
            Debug.Log("UPDATE `" + table + "` SET `triage_level` = 'DELAYED' WHERE `id` =" + Global.currenttagid + ";");
        }
        if (Global.tagcolor == "red")
        {
            smt = "UPDATE `" + table + "` SET `triage_level` = 'IMMEDIATE' WHERE `id` =" + Global.currenttagid + ";";
            Debug.Log("UPDATE `" + table + "` SET `triage_level` = 'IMMEDIATE' WHERE `id` =" + Global.currenttagid + ";");
        }
        if (Global.tagcolor == "black")
        {
            smt = "UPDATE `" + table + "` SET `triage_level` = 'EXPECTANT' WHERE `id` =" + Global.currenttagid + ";";
            Debug.Log("UPDATE `" + table + "` SET `triage_level` = 'EXPECTANT' WHERE `id` =" + Global.currenttagid + ";");
        }
        // This log line shows the raw tagcolor rather than the mapped level and is printed for
        // every color.
        Debug.Log("UPDATE `"+table+"` SET `triage_level` = " + Global.tagcolor+ " WHERE `id` =" + Global.currenttagid+";");

        SFSObject obj = new SFSObject();
        // The command is the literal "send" rather than an SFSCommand constant; the response name
        // "NOTNEEDED", also used by RemoveTagID and OnPatientInsertRESPONSE, matches no method in
        // this class.
        obj.PutUtfString("command", "send");
        obj.PutUtfString("query", smt);
        obj.PutUtfString("response", "NOTNEEDED");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        

        

    }

    /// <summary>
    /// Sends the hospital assignment to the database only; no broadcast is made, and OnToHospital
    /// reports the reply.
    /// </summary>
    public void ToHospital(int HospitalID, int pId)
    {

            string queString = dbQueries.SendPatientToHospital(pId, Global.SimulationName, HospitalID);
            SFSObject obj = new SFSObject();
            obj.PutUtfString("command", SFSCommand.SEND_DATA);
            obj.PutUtfString("query", queString);
            obj.PutUtfString("response", "OnToHospital");
            Global.SendExtensionRequest(SFSCommand.QUERY, obj);
        

    }

    /// <summary>
    /// Writes the ambulance's hospital and time to the database and broadcasts "add_asset" with the
    /// same name and time; both go out without waiting for the reply, and the time string is passed
    /// through unchanged.
    /// </summary>
    public void AmbToHospital(int HospitalID, string ambname, string time)
    {

        string queString = dbQueries.FromAmbToHosp(HospitalID, ambname, time);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnToHospital");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", "add_asset");
        o.PutUtfString("name", ambname);
        o.PutUtfString("time", time);


        Global.SendObjectMessageRequest_AllSimulationUsers(o);


    }

    /// <summary>
    /// Reply handler shared by ToHospital and AmbToHospital.
    /// </summary>
    public void OnToHospital(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Hospital ID: Sent to DB.");
            }
        }
    }
    /// <summary>
    /// Sends the PatInUseZero query for the patient and player, then broadcasts PatientInUse with
    /// the trimmed unit ID. A null unitid throws at Trim after the query has already gone out, so
    /// the broadcast is skipped.
    /// </summary>
    public void PatientInUse(string unitid, int pid, int playerId)
    {
       

        string queString = dbQueries.PatInUseZero(pid, Global.SimulationName, playerId);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnInUse");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.PatientInUse);
        o.PutInt("id", pid);
        o.PutUtfString("unit_id", unitid.Trim());
        o.PutInt("player_id", playerId);


        Global.SendObjectMessageRequest_AllSimulationUsers(o);


    }

    /// <summary>
    /// Reply handler for PatientInUse; its confirmation text reads "Remove Tag".
    /// </summary>
    public void OnInUse(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Remove Tag: Sent to DB.");
            }
        }
        else { return; }


    }

    /// <summary>
    /// Sends two database writes in order, deleting the tag by the patient's current TagId and then
    /// setting the patient's tag ID to 0, and broadcasts NEW_TAG with tag_id 0 plus the patient's
    /// RibbonLevel as color. Unlike SendTagID it waits for no reply: TEMPTAGID is 0 and TAGIDSET
    /// true as soon as the messages are sent.
    /// </summary>
    public void RemoveTagID(PatientBase p)
    {
        TAGIDSET = false;

       lastpid = p.Id;

        //First remove the tag.
        string queString = dbQueries.SendDeleteTag(p.TagId);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "NOTNEEDED");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);


        //Second clear the tag id on the patient.
        string queString2 = dbQueries.SendNewTagID(lastpid, 0, Global.SimulationName);
        SFSObject obj2 = new SFSObject();
        obj2.PutUtfString("command", SFSCommand.SEND_DATA);
        obj2.PutUtfString("query", queString2);
        obj2.PutUtfString("response", "OnRemoveTag");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj2);

        SFSObject o = new SFSObject();

        o.PutUtfString("msg", SFSMessage.NEW_TAG);

        Debug.Log("RemoveTagID is being called");
        o.PutInt("id", lastpid);
        o.PutInt("tag_id", 0);
        o.PutUtfString("color", p.RibbonLevel);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
        TEMPTAGID = 0;
        TAGIDSET = true;
    }

    /// <summary>
    /// Reply handler for clearing the patient's tag ID in RemoveTagID.
    /// </summary>
    public void OnRemoveTag(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Remove Tag: Sent to DB.");
            }
        }
        else { return; }


    }

    /// <summary>
    /// Builds an insert query for the new patient and sends it with
    /// "convert_player_to_shot_patient" as both command and response name instead of an SFSCommand
    /// constant.
    /// </summary>
    public void CreateNewPatient(string name, string presentation, string triage, int age, string sex, Vector3 pos, int weight, int avatarid)
    {

        string queString = dbQueries.AddNewPatient(name, presentation, triage, age, sex, pos, weight, avatarid);

        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", "convert_player_to_shot_patient");
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "convert_player_to_shot_patient");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);



    }

    /// <summary>
    /// First step of patient setup: on an INSERT_GET_ID reply the new patient's ID is kept in
    /// static TEMPPID and a presentation is requested for "Male", the static triagelevel and the
    /// range 25 to 50, answered by OnPatientInsertRESPONSE.
    /// </summary>
    public void OnPatientInsert(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.SEND_DATA)
            {
                
           }
            else if (command == SFSCommand.INSERT_GET_ID)
            {
                SFSArray results = (SFSArray)dataObj.GetSFSArray("results");

               
                // TEMPPID must still hold this ID when OnPatientInsertRESPONSE runs;
                // OnAddMedEventToDB also writes TEMPPID, so an event insert answered in between
                // changes which patient the second step updates.
                TEMPPID = (int)results.GetSFSObject(0).GetInt("id");

                

                string queString = dbQueries.GetPatientPres("Male", triagelevel, 25, 50);
                SFSObject getpres = new SFSObject();
                getpres.PutUtfString("command", SFSCommand.GET_DATA);
                getpres.PutUtfString("query", queString);
                getpres.PutUtfString("response", "OnPatientInsertRESPONSE");
                Global.SendExtensionRequest(SFSCommand.QUERY, getpres);
                

            }
        }
        else { return; }


    }

    /// <summary>
    /// Second step of patient setup: on a GET_DATA reply the returned rows are not read; BP and
    /// SPO2 are drawn at random and written for patient TEMPPID, then NEW_PATIENT is broadcast with
    /// that ID.
    /// </summary>
    public void OnPatientInsertRESPONSE(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.SEND_DATA)
            {
                
               
            }
            else if (command == SFSCommand.GET_DATA)
            {

                // Random.Range with int arguments excludes its upper bound, so the + 1 makes both
                // ranges inclusive: BP 25 to 50 and SPO2 80 to 100.
                int BP = UnityEngine.Random.Range(25, 50 + 1);
                int SPO2 = UnityEngine.Random.Range(80, 100 + 1);

                string queString = dbQueries.SendPres(TEMPPID, BP, SPO2);
                SFSObject obj = new SFSObject();
                obj.PutUtfString("command", SFSCommand.SEND_DATA);
                obj.PutUtfString("query", queString);
                obj.PutUtfString("response", "NOTNEEDED");
                Global.SendExtensionRequest(SFSCommand.QUERY, obj);

                SFSObject o = new SFSObject();

                o.PutUtfString("msg", SFSMessage.NEW_PATIENT);
                o.PutInt("id", TEMPPID);
               

                // The broadcast carries only the ID and is sent right after the vitals query,
                // without waiting for that write's reply.
                Global.SendObjectMessageRequest_AllSimulationUsers(o);
            }
        }
        else { return; }


    }

    /// <summary>
    /// Global.adminObj is one shared object holding every admin setting; each setter in this group
    /// writes one key into it and sends the whole object as room variable "admin", so changing one
    /// setting also resends the current values of the others.
    /// </summary>
    public void SFSAdmin_ToggleFirearms(bool firearms)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        Global.adminObj.PutBool("firearms", firearms);
        gameVariables.Add(new SFSRoomVariable("admin", Global.adminObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }

    /// <summary>
    /// Same pattern as SFSAdmin_ToggleFirearms, writing the "invulnerability" key.
    /// </summary>
    public void SFSAdmin_Invulnerability(bool invun)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        Global.adminObj.PutBool("invulnerability", invun);
        gameVariables.Add(new SFSRoomVariable("admin", Global.adminObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }
    
    /// <summary>
    /// Same pattern, writing the "printing" key.
    /// </summary>
    public void PrintingOption(bool print)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        Global.adminObj.PutBool("printing", print);
        gameVariables.Add(new SFSRoomVariable("admin", Global.adminObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }
    /// <summary>
    /// Same pattern, writing the tag type under "tagtype" as an int.
    /// </summary>
    public void TagSwitch(int tag)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        Global.adminObj.PutInt("tagtype", tag);
        gameVariables.Add(new SFSRoomVariable("admin", Global.adminObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }

    /// <summary>
    /// Same pattern, writing ai under the "AI" key as an int.
    /// </summary>
    public void AI(int ai)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        Global.adminObj.PutInt("AI", ai);
        gameVariables.Add(new SFSRoomVariable("admin", Global.adminObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }

    /// <summary>
    /// Records a placed asset under its name in Global.PlacedAssets, replacing any entry with the
    /// same name, and sends the whole collection as the assets room variable. Position and rotation
    /// are stored as floats, unlike the doubles in the broadcasts above, and the IED settings go
    /// into a nested "IEDObject" only when _isIED is true, so readers of an entry must check
    /// "isIED" before looking for it.
    /// </summary>
    public void SFSAdmin_PlaceAsset(string _name, int _assetIndex, Vector3 _pos, Vector3 _rot, int _playerID, bool _isIED,int _IEDID, int _armType, float _sootScale, float _particleScale, float _radius, float _force)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        SFSObject infoObj = new SFSObject();
        infoObj.PutUtfString("name", _name);
        infoObj.PutInt("assetIndex", _assetIndex);
        infoObj.PutFloat("px", _pos.x);
        infoObj.PutFloat("py", _pos.y);
        infoObj.PutFloat("pz", _pos.z);
        infoObj.PutFloat("rx", _rot.x);
        infoObj.PutFloat("ry", _rot.y);
        infoObj.PutFloat("rz", _rot.z);
        infoObj.PutBool("isIED", _isIED);
        if (_isIED)
        {
            SFSObject IEDObj = new SFSObject();
            IEDObj.PutInt("playerID", _playerID);
            IEDObj.PutInt("IEDID", _IEDID);
            IEDObj.PutInt("armType", _armType);
            IEDObj.PutFloat("sootScale", _sootScale);
            IEDObj.PutFloat("particleScale", _particleScale);
            IEDObj.PutFloat("radius", _radius);
            IEDObj.PutFloat("force", _force);
            infoObj.PutSFSObject("IEDObject", IEDObj);
        }

        // Every placement resends the entire collection, so the room variable always reflects all
        // assets placed through this shared object.
        Global.PlacedAssets.PutSFSObject(_name, infoObj);
        gameVariables.Add(new SFSRoomVariable(SFSVariable.ROOMVAR_ASSETS, Global.PlacedAssets));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }


    /// <summary>
    /// Removes the named entry from Global.PlacedAssets and resends the whole collection as the
    /// assets room variable.
    /// </summary>
    public void IEDRemove(string name)
    {
        
        List<RoomVariable> gameVariables = new List<RoomVariable>();

        Global.PlacedAssets.RemoveElement(name);
        gameVariables.Add(new SFSRoomVariable(SFSVariable.ROOMVAR_ASSETS, Global.PlacedAssets));

        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);
    }

    /// <summary>
    /// Marks the local player as exiting a car, removes the named vehicle from the current
    /// "Vehicles" room variable and sends it back whole, then broadcasts RemoveVehicle with this
    /// player's ID.
    /// </summary>
    public void VehicleRemove(string name)
    {
        Global.MyPlayer.isExitingCar = true;
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        // The current value is read from the room, edited and sent back whole, so a change made by
        // another user between reading and sending is overwritten.
        SFSObject VehicleObj = (SFSObject)Global.SimulationRoom.GetVariable("Vehicles").GetSFSObjectValue();

        VehicleObj.RemoveElement(name);
        gameVariables.Add(new SFSRoomVariable("Vehicles", VehicleObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);

        SFSObject o = new SFSObject();
        o.PutUtfString("msg", "RemoveVehicle");
        o.PutUtfString("name", name);
        o.PutInt("PlayerID", Global.PlayerId);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }


    /// <summary>
    /// Builds a complete vehicle entry and stores it under name in the current "Vehicles" object,
    /// replacing that vehicle's previous state, then resends the whole object. Direction goes in
    /// dx, dy, dz; "userID" takes playID, "wheels" takes tires, "full" takes driver and "pass" the
    /// passenger count.
    /// </summary>
    public void BoatMove(string name,  Vector3 location, Vector3 rotation, Vector3 boatdirection, float engineRPM, float tires, int playID, bool driver, int passengers)
    {

        List<RoomVariable> gameVariables = new List<RoomVariable>();
        SFSObject VehicleObj = (SFSObject)Global.SimulationRoom.GetVariable("Vehicles").GetSFSObjectValue();

        SFSObject vehicle = new SFSObject();
        vehicle.PutUtfString("name", name);

        vehicle.PutInt("userID", playID);

        vehicle.PutFloat("px", location.x);
        vehicle.PutFloat("py", location.y);
        vehicle.PutFloat("pz", location.z);
        vehicle.PutFloat("rx", rotation.x);
        vehicle.PutFloat("ry", rotation.y);
        vehicle.PutFloat("rz", rotation.z);

        vehicle.PutFloat("dx", boatdirection.x);
        vehicle.PutFloat("dy", boatdirection.y);
        vehicle.PutFloat("dz", boatdirection.z);

        vehicle.PutFloat("rpm", engineRPM);
        vehicle.PutFloat("wheels", tires);
        vehicle.PutBool("full", driver);
        vehicle.PutInt("pass", passengers);

        VehicleObj.PutSFSObject(name, vehicle);
        gameVariables.Add(new SFSRoomVariable("Vehicles", VehicleObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);

    }

    /// <summary>
    /// Broadcast only: the adjust value is sent as given, and no room variable or database row
    /// changes.
    /// </summary>
    public void VehiclePassengers(string name, int adjust)
    {
        SFSObject o = new SFSObject();

        o.PutUtfString("msg", "VehiclePassengers");
        o.PutUtfString("name", name);
        o.PutInt("adjust", adjust);


        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Database only: the patient ID, count and ambulance name are passed to PutPatientInAmbulance,
    /// and OnInAmbulance reports the reply.
    /// </summary>
    public void InAmbulance(string Ambname, int pid,int count)
    {

        string queString = dbQueries.PutPatientInAmbulance(pid, count, Ambname);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnInAmbulance");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

    }

    /// <summary>
    /// Reply handler for InAmbulance, confirming success or showing the error status.
    /// </summary>
    public void OnInAmbulance(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Amb ID: Sent to DB.");
            }
        }
        else { return; }

    }

    /// <summary>
    /// Asks the database for the named asset's three patient slots and destination within the
    /// current simulation, with EscapeSql applied to both values; OnMoveAmbulanceToHos receives the
    /// rows, and it does not read the destination column.
    /// </summary>
    public void MoveAmbulanceToHos(string AmbName)
    {
        string queString = "SELECT p1, p2, p3, name, destination FROM `assets` WHERE name = '"+EscapeSql(AmbName)+"' AND simulation = '"+EscapeSql(Global.SimulationName)+"'";
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.GET_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnMoveAmbulanceToHos");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);
    }

    /// <summary>
    /// Unlike the other handlers this one does not check "cmd". For each returned row it moves the
    /// three patient slots to Global.Locations.HospitalPoint, deletes the asset from the database
    /// and for all users, and drops it from Global.Assets so CheckArrival no longer sees it. With
    /// no rows nothing is removed.
    /// </summary>
    public void OnMoveAmbulanceToHos(BaseEvent e)
    {
        SFSObject dataObj = (SFSObject)e.Params["params"];
        if (dataObj.GetUtfString("command").Trim() == "error")
        {
            Global.ShowError(dataObj.GetUtfString("status").Trim());
            return;
        }
        // The arrived ambulance's patients go to the hospital and the ambulance leaves, so it is
        // asked for only once.
        ISFSArray rows = dataObj.GetSFSArray("results");
        for (int i = 0; i < rows.Size(); i++)
        {
            ISFSObject row = rows.GetSFSObject(i);
            // Empty patient slots are passed on as they come; MovePatient skips them when counting
            // broadcasts.
            MovePatient(row.GetInt("p1"), row.GetInt("p2"), row.GetInt("p3"), Global.Locations.HospitalPoint);
            RemoveAsset(row.GetUtfString("name"));
            Global.Assets.Remove(row.GetUtfString("name"));
        }
    }

    /// <summary>
    /// One query moves all three slots to the position, then a "move_pat" message per nonzero ID is
    /// broadcast, each carrying the same position.
    /// </summary>
    public void MovePatient(int p1,int p2, int p3, Vector3 position)
    {

        string queString = dbQueries.SendPatientsDrop(p1, p2, p3, Global.SimulationName, position);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnMovePatient");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        //Send update location command to all simulation users.

        int mobileTotal = 1;


        // mobileTotal starts at 1 so the loop below runs once per nonzero ID; the loop sends the
        // slots in order from p1, so filled slots are expected first. Example: p1 5, p2 8, p3 0
        // gives mobileTotal 3 and messages for 5 and 8.
        if (p1 != 0)
            mobileTotal++;

        if (p2 != 0)
            mobileTotal++;

        if (p3 != 0)
            mobileTotal++;



        // A fresh object is built per patient, so each message carries exactly one "id".
        for (int i = 1; i < mobileTotal; i++)
        {
            SFSObject o = new SFSObject();

            o.PutUtfString("msg", "move_pat");
            if (i == 1)
            {
                o.PutInt("id", p1);
            }
            if (i == 2)
            {
                o.PutInt("id", p2);
            }
            if (i == 3)
            {
                o.PutInt("id", p3);
            }
            o.PutDouble("px", position.x);
            o.PutDouble("py", position.y);
            o.PutDouble("pz", position.z);
            Global.SendObjectMessageRequest_AllSimulationUsers(o);
        }
    }

    /// <summary>
    /// Reply handler for MovePatient; the confirmation text is the drop message.
    /// </summary>
    public void OnMovePatient(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Paitent Drop: Sent to DB.");
            }
        }
        else
        {
            return;
        }

    }



    /// <summary>
    /// Deletes the named asset for the current simulation and broadcasts remove_asset right away;
    /// OnRemoveAsset reports only failures.
    /// </summary>
    public void RemoveAsset(string name)
    {
        string queString = "DELETE FROM assets WHERE name = '" + EscapeSql(name) + "' AND simulation = '" + EscapeSql(Global.SimulationName) + "'";
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnRemoveAsset");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        //Send remove asset command to all simulation users.
        SFSObject o = new SFSObject();

        o.PutUtfString("msg", "remove_asset");
        o.PutUtfString("name", name);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Doubles each backslash and each single quote so the value can sit inside the single-quoted
    /// SQL literals built above; "Bob's \ unit" becomes "Bob''s \\ unit". A null input returns
    /// null, which string concatenation turns into empty text in the query.
    /// </summary>
    private static string EscapeSql(string value)
    {
        if (value == null)
        {
            return null;
        }
        return value.Replace("\\", "\\\\").Replace("'", "''");
    }

    /// <summary>
    /// Only an error reply shows anything; success is silent.
    /// </summary>
    public void OnRemoveAsset(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
        }
    }
    /// <summary>
    /// Same as VehicleRemove, except that isExitingCar is left alone and the broadcast carries no
    /// PlayerID.
    /// </summary>
    public void AdminVehicleRemove(string name)
    {
        List<RoomVariable> gameVariables = new List<RoomVariable>();
        SFSObject VehicleObj = (SFSObject)Global.SimulationRoom.GetVariable("Vehicles").GetSFSObjectValue();

        VehicleObj.RemoveElement(name);
        gameVariables.Add(new SFSRoomVariable("Vehicles", VehicleObj));
        Global.SendRoomVariableRequest(gameVariables, Global.SimulationRoom);

        SFSObject o = new SFSObject();
        o.PutUtfString("msg", "RemoveVehicle");
        o.PutUtfString("name", name);

        Global.SendObjectMessageRequest_AllSimulationUsers(o);
    }

    /// <summary>
    /// Decides whether the local player may pick up newpat. With an empty inventory the answer is
    /// true and no cap is checked. A serious patient, neither GREEN nor WHITE, is refused if any
    /// carried patient is also serious, and otherwise allowed while the inventory is below
    /// Global.maxPatientsPickup; a GREEN or WHITE patient is allowed while below that cap. Example
    /// with a cap of 3: carrying one GREEN, a RED newpat is allowed; carrying one RED, another RED
    /// is refused.
    /// </summary>
    public bool PatientAmountCheck(PatientBase newpat)
    {
        bool noimmeoryet = false;
        if (Global.MyPlayer.PlayerPatientInventory.Count > 0)
        {
            if (newpat.InstructorTriageLevel != "GREEN" && newpat.InstructorTriageLevel != "WHITE")
            {
                // The loop only sets a flag and does not stop at the first serious patient; the
                // result is the same either way.
                for (int i = 0; i < Global.MyPlayer.PlayerPatientInventory.Count; i++)
                {
                    if (Global.MyPlayer.PlayerPatientInventory[i].InstructorTriageLevel != "GREEN" && Global.MyPlayer.PlayerPatientInventory[i].InstructorTriageLevel != "WHITE")
                    {

                        noimmeoryet = true;
                    }

                }

                if (noimmeoryet)
                {
                    return false;
                }



                // Checked only after the serious-patient rule passes, so a second serious patient
                // is refused even when there is room.
                if (Global.MyPlayer.PlayerPatientInventory.Count < Global.maxPatientsPickup)
                {
                    return(true);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (newpat.InstructorTriageLevel == "GREEN" || newpat.InstructorTriageLevel == "WHITE")
                {
                    if (Global.MyPlayer.PlayerPatientInventory.Count < Global.maxPatientsPickup)
                    {
                        return(true);
                    }
                    else
                    {
                        return false;
                    }
                }
                return(true);
            }

        }
        else
        {
            return (true);
        }
    }


    /// <summary>
    /// Fetches the patient's row for the current simulation; OnCheckPatientDB hands the result to
    /// the player.
    /// </summary>
    public void CheckPatientDB(int pid)
    {
        string queString = dbQueries.CheckPatDBinfo(pid, Global.SimulationName);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.GET_DATA);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnCheckPatientDB");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

    }

    /// <summary>
    /// On a GET_DATA reply only the first row is read, and its id, player_id and InUseBy are passed
    /// to Global.MyPlayer.DBDoubleChecked.
    /// </summary>
    public void OnCheckPatientDB(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            // Obtained data back from SmartFoxServer.
            // This message will always be sent back to the client,
            // regardless of success or failure.

            // So we should check to see if the call was
            // successful.
            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.GET_DATA)
            {
                SFSArray results = (SFSArray)dataObj.GetSFSArray("results");

                Global.MyPlayer.DBDoubleChecked(results.GetSFSObject(0).GetInt("id"), results.GetSFSObject(0).GetInt("player_id"), results.GetSFSObject(0).GetInt("InUseBy"));
                

            }
        }
        else
        {
            return;
        }

    }


    /// <summary>
    /// Inserts an event row for the patient, player and med ID; the reply goes to
    /// OnAddMedEventToDB, which keeps the new ID.
    /// </summary>
    public void AddMedEventToDB(string type,int playid, int patid, int MedID)
    {
       
        string queString = dbQueries.AddEventToTable(type, playid, patid, MedID);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.INSERT_GET_ID);
        obj.PutUtfString("query", queString);
        obj.PutUtfString("response", "OnAddMedEventToDB");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);
    }

    /// <summary>
    /// Stores the inserted event's ID in TEMPPID, the same static field OnPatientInsert uses for a
    /// new patient's ID, so the two flows overwrite each other's value.
    /// </summary>
    public void OnAddMedEventToDB(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataObj = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {

            string command = dataObj.GetUtfString("command").Trim();

            if (command == "error")
            {
                Global.ShowError(dataObj.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.SEND_DATA)
            {
                
            }
            else if (command == SFSCommand.INSERT_GET_ID)
            {
                SFSArray results = (SFSArray)dataObj.GetSFSArray("results");


                TEMPPID = (int)results.GetSFSObject(0).GetInt("id");

            }
        }
        else { return; }


    }

    // ==============
    // PATIENT PANEL
    // ==============
    #region PATIENT_PANEL_EXTENSION

    public void SFSRequest_TogglePatientPanel(int _pID, int _playerID, bool _panel, PatientBase.Health _health)
    {
        // The patient-panel requests share one shape: the command under "command", patient and
        // player IDs under SFSVariable keys, and a "health" object carrying only blood_volume_loss
        // as a double, all sent to EXT_PATIENT_PANEL. This one adds the panel open flag.
        SFSObject data = new SFSObject();
        data.PutUtfString("command", SFSCommand.COMMAND_CHANGE_PANEL_STATUS);
        data.PutInt(SFSVariable.PATIENT_ID, _pID);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutBool(SFSVariable.PANEL, _panel);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
        // Logs the request after it has been handed to Global.SendExtensionRequest.
        UnityEngine.Debug.Log("SFS OpenPatientPanelRequest:  Patient:" + _pID + " Player:" + _playerID + " OpenPanel:" + _panel);
    }


    public void SFSRequest_UpdateTag(int _pID, int _playerID, string _triageLevel, PatientBase.Health _health)
    {
        SFSObject data = new SFSObject();
        // Same panel shape, carrying the triage level string as given.
        data.PutUtfString("command", SFSCommand.COMMAND_UPDATE_TAG);
        data.PutInt(SFSVariable.PATIENT_ID, _pID);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutUtfString(SFSVariable.TRIAGE_LEVEL, _triageLevel);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
        UnityEngine.Debug.Log("SFS Update Tag Request: Patient: " + _pID + " Triage: " + _triageLevel);
    }


    public void SFSRequest_AddInjuryEvent(int _pID, int _playerID, int _injID, int _bdID, PatientBase.Health _health)
    {
        SFSObject data = new SFSObject();
        // Same panel shape, adding the injury ID and body region ID.
        data.PutUtfString("command", SFSCommand.COMMAND_ADD_INJURY);
        data.PutInt(SFSVariable.PATIENT_ID, _pID);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutInt(SFSVariable.INJURY_ID, _injID);
        data.PutInt(SFSVariable.BODY_REGION_ID, _bdID);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
        UnityEngine.Debug.Log("SFS Add Injury Request: Patient: " + _pID + " InjuryID: " + _injID + " Region: " + _bdID);
    }


    public void SFSRequest_AddTreatmentEvent(int _pID, int _playerID, int _tID, PatientBase.Health _health)
    {
        SFSObject data = new SFSObject();
        // Same panel shape, adding the treatment ID; no log line is written.
        data.PutUtfString("command", SFSCommand.COMMAND_ADD_TREATMENT);
        data.PutInt(SFSVariable.PATIENT_ID, _pID);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutInt(SFSVariable.TREATMENT_ID, _tID);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
    }


    public void SFSRequest_AbortTreatmentEvent(int _pID, int _playerID, int _tID, PatientBase.Health _health)
    {
        SFSObject data = new SFSObject();
        // Same shape as the add-treatment request but with the abort command.
        data.PutUtfString("command", SFSCommand.COMMAND_ABORT_TREATMENT);
        data.PutInt(SFSVariable.PATIENT_ID, _pID);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutInt(SFSVariable.TREATMENT_ID, _tID);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
    }


    public void SFSRequest_ConvertPlayerToPatient(int _playerID, string _unitName, int _avatarID, Vector3 _pos, Vector3 _rot)
    {
        SFSObject data = new SFSObject();
        // Uses SFSCommand.COMMAND_KEY as the key rather than "command" and sends no health;
        // position and rotation go as arrays of three floats in x, y, z order.
        data.PutUtfString(SFSCommand.COMMAND_KEY, SFSCommand.COMMAND_CONVERT_PLAYER);
        data.PutUtfString(SFSVariable.UNIT_NAME, _unitName);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutInt(SFSVariable.AVATAR_ID, _avatarID);
        SFSArray pos = new SFSArray();
        pos.AddFloat(_pos.x);
        pos.AddFloat(_pos.y);
        pos.AddFloat(_pos.z);
        data.PutSFSArray(SFSVariable.POSITION, pos);
        SFSArray rot = new SFSArray();
        rot.AddFloat(_rot.x);
        rot.AddFloat(_rot.y);
        rot.AddFloat(_rot.z);
        data.PutSFSArray(SFSVariable.ROTATION, rot);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
    }


    public void SFSFRequest_RevealInjurySubpanel(int _pID, int _playerID, int _injID, int _bdID)
    {
        SFSObject data = new SFSObject();
        // Same IDs as the add-injury request but without a health object.
        data.PutUtfString("command", SFSCommand.COMMAND_REVEAL_INJURY);
        data.PutInt(SFSVariable.PATIENT_ID, _pID);
        data.PutInt(SFSVariable.PLAYER_ID, _playerID);
        data.PutInt(SFSVariable.INJURY_ID, _injID);
        data.PutInt(SFSVariable.BODY_REGION_ID, _bdID);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT_PANEL, data);
    }
    #endregion


    #region TRANSFORM_EXTENSION
    // ================================================================================
    //  MOVE AND MODIFY TRANSFORM
    // ================================================================================
    public void SFSRequest_TransformUpdate(int _objID, string _objType, Vector3 _pos, Vector3 _rot)
    {
        // The command sits at the top level, while the object ID, type, position and rotation are
        // nested in a "transform" sub-object.
        SFSObject data = new SFSObject();
        SFSObject transformObj = new SFSObject();
        data.PutUtfString("command", SFSCommand.COMMAND_MOVE);
        transformObj.PutInt(SFSVariable.OBJ_ID, _objID);
        transformObj.PutUtfString(SFSVariable.OBJ_TYPE, _objType);
        // POSITION
        SFSArray pos = new SFSArray();
        pos.AddFloat(_pos.x);
        pos.AddFloat(_pos.y);
        pos.AddFloat(_pos.z);
        transformObj.PutSFSArray(SFSVariable.POSITION, pos);
        // ROTATION
        SFSArray rot = new SFSArray();
        rot.AddFloat(_rot.x);
        rot.AddFloat(_rot.y);
        rot.AddFloat(_rot.z);
        transformObj.PutSFSArray(SFSVariable.ROTATION, rot);
        data.PutSFSObject("transform", transformObj);
        Global.SendExtensionRequest(SFSCommand.EXT_TRANSFORM, data);
    }


    // ================================================================================
    //  STOP TRANSFORM
    // ================================================================================
    public void SFSRequest_TransformStop(int _objID, string _objType, Vector3 _pos, Vector3 _rot)
    {
        // Carries the same fields as the update request but at the top level rather than inside
        // "transform", so a reader has to follow each message's own layout.
        SFSObject data = new SFSObject();
        data.PutUtfString("command", SFSCommand.COMMAND_STOP);
        data.PutInt(SFSVariable.OBJ_ID, _objID);
        data.PutUtfString(SFSVariable.OBJ_TYPE, _objType);
        // POSITION
        SFSArray pos = new SFSArray();
        pos.AddFloat(_pos.x);
        pos.AddFloat(_pos.y);
        pos.AddFloat(_pos.z);
        data.PutSFSArray(SFSVariable.POSITION, pos);
        // ROTATION
        SFSArray rot = new SFSArray();
        rot.AddFloat(_rot.x);
        rot.AddFloat(_rot.y);
        rot.AddFloat(_rot.z);
        data.PutSFSArray(SFSVariable.ROTATION, rot);
        Global.SendExtensionRequest(SFSCommand.EXT_TRANSFORM, data);
    }


    // ================================================================================
    //  GET TRANSFORMS
    // ================================================================================
    public void SFSRequest_TransformsOnLoad()
    {
        // Sends only the list command and an empty "transform" object.
        SFSObject data = new SFSObject();
        data.PutUtfString("command", SFSCommand.COMMAND_LIST);
        SFSObject transformObj = new SFSObject();
        data.PutSFSObject("transform", transformObj);
        Global.SendExtensionRequest(SFSCommand.EXT_TRANSFORM, data);
    }
    #endregion


    #region VEHICLE_EXTENSION
    public void SFSRequest_AddPatientsToVehicle(int _playerID, string _vehicleID, int[] _patientIDs)
    {
        // Uses SFSCommand.COMMNAD_KEY_VEHICLES as the command key; the vehicle ID goes under "n"
        // and the patient IDs are copied in order into "pts".
        SFSObject data = new SFSObject();
        data.PutUtfString(SFSCommand.COMMNAD_KEY_VEHICLES, SFSCommand.COMMAND_ADD_PATIENTS_TO_VEHICLE);
        data.PutInt("player_id", _playerID);
        data.PutUtfString("n", _vehicleID);
        SFSArray patientIDs = new SFSArray();
        for (int i = 0; i < _patientIDs.Length; i++)
        {
            patientIDs.AddInt(_patientIDs[i]);
        }
        data.PutSFSArray("pts", patientIDs);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, data);
    }


    public void SFSRequest_RemovePatientsFromVehicle(int _playerID, string _vehicleID, int _playerInventoryCount)
    {
        // Sends the player's inventory count under "cpts" instead of a list of patient IDs.
        SFSObject data = new SFSObject();
        data.PutUtfString(SFSCommand.COMMNAD_KEY_VEHICLES, SFSCommand.COMMAND_REMOVE_PATIENTS_FROM_VEHICLE);
        data.PutInt("player_id", _playerID);
        data.PutUtfString("n", _vehicleID);
        data.PutInt("cpts", _playerInventoryCount);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, data);
    }


    public void SFSRequest_SendPatientsToHospital(int _playerID, int _hospitalID, string _vehicleID, List<KeyValuePair<int, PatientBase.Health>> _patients)
    {
        // The hospital ID goes under "h" and the vehicle ID under "n"; each pair becomes an object
        // with "pID" and a health object, in list order.
        SFSObject data = new SFSObject();
        data.PutUtfString(SFSCommand.COMMNAD_KEY_VEHICLES, SFSCommand.COMMAND_SEND_PATIENTS_TO_HOSPTIAL);
        data.PutInt("player_id", _playerID);
        data.PutInt("h", _hospitalID);
        data.PutUtfString("n", _vehicleID);
        // HEALTH
        SFSArray pArray = new SFSArray();
        foreach (KeyValuePair<int, PatientBase.Health> kvp in _patients)
        {
            SFSObject pObj = new SFSObject();
            pObj.PutInt("pID", kvp.Key);
            SFSObject healthObj = new SFSObject();
            healthObj.PutDouble("blood_volume_loss", kvp.Value.bloosVolumeLoss);
            pObj.PutSFSObject("health", healthObj);
            pArray.AddSFSObject(pObj);
        }
        data.PutSFSArray("patientsArray", pArray);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, data);
    }
    #endregion

    public void SFSRequest_PatientPickUp(int playerId, int pid, PatientBase.Health _health)
    {
        // Called by PickupPatient; sent to EXT_PATIENT under SFSCommand.COMMAND_KEY with the
        // patient's blood_volume_loss.
        SFSObject data = new SFSObject();
        data.PutUtfString(SFSCommand.COMMAND_KEY, SFSCommand.COMMAND_PATIENT_PICKUP);
        data.PutInt("player_id", playerId);
        data.PutInt("patient_id", pid);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT, data);
    }

    public void SFSRequest_PatientDrop(int playerId, int pid, PatientBase.Health _health)
    {
        // Called by DropPatient; same layout as the pickup request but with the drop command.
        SFSObject data = new SFSObject();
        data.PutUtfString(SFSCommand.COMMAND_KEY, SFSCommand.COMMAND_PATIENT_DROP);
        data.PutInt("player_id", playerId);
        data.PutInt("patient_id", pid);
        SFSObject healthObj = new SFSObject();
        healthObj.PutDouble("blood_volume_loss", _health.bloosVolumeLoss);
        data.PutSFSObject("health", healthObj);
        Global.SendExtensionRequest(SFSCommand.EXT_PATIENT, data);
    }
}
