/*
 * Moves a patient's NavMeshAgent toward a followed Transform, or toward a fixed point, while
 * AIActive is false. When switched on through its two timer properties, it also broadcasts the
 * object's position and rotation to simulation users and sends its position to the server as a
 * database query. Each property starts a coroutine that loops until its flag is cleared. Both
 * messages use the ids of the SimplePatient on the same object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class FollowScript : MonoBehaviour
{
    private SimplePatient attachedPatient = null;
    private NavMeshAgent attachedAgent;
    private bool scriptRefs = false;

    public Transform target;
    public Vector3 position;
    public bool AIActive;
    public bool sendingToSFS = false;
    public bool sendingToDB = false;

    /// <summary>
    /// Seconds between position broadcasts, handed to UpdateTimer each time SendToSFSTimerRunning
    /// is set true.
    /// </summary>
    private float timer = 1f;

    private SFSDBQueries dbQueries = new SFSDBQueries();

    /// <summary>
    /// Set on the first frame spent on an off-mesh link so the agent is warped only once per link,
    /// and cleared once the agent is back on the mesh.
    /// </summary>
    private bool traversingLink = false;
    private Vector3 fixedPos = new Vector3(0, 0, 0);
    private Vector3 latePos = new Vector3(0, 0, 0);


    void Awake()
    {
        scriptRefs = getScriptRefs();
    }

    void Update()
    {
        // Retried every frame until a SimplePatient is found; the result depends only on the
        // patient, not on whether an agent was found.
        if (!scriptRefs)
        {
            scriptRefs = getScriptRefs();
        }

        if (!AIActive)
        {
            if (target != null)
            {
                if (attachedAgent.isOnOffMeshLink)
                {
                    if (traversingLink == false)
                    {
                        // Jumps straight to the link's end point instead of letting the agent
                        // cross the link.
                        attachedAgent.Warp(attachedAgent.currentOffMeshLinkData.endPos);
                        traversingLink = true;
                    }
                }
                else
                {
                    traversingLink = false;
                    // Re-read every frame, so the agent keeps chasing a target that moves.
                    attachedAgent.destination = new Vector3(target.position.x, target.position.y, target.position.z);
                }
            }
            else
            {
                // With no target, the agent heads for the point held in position.
                attachedAgent.destination = position;
            }
        }
    }

    private bool getScriptRefs()
    {
        bool _return = false;

        try
        {
            attachedPatient = GetComponent<SimplePatient>();
            attachedAgent = GetComponent<NavMeshAgent>();
        }
        catch (System.Exception e)
        {
            Debug.Log("FollowScript.getScriptRefs() error: " + e.ToString());
        }

        if (attachedPatient != null)
        {
            _return = true;
        }

        return _return;
    }

    public bool SendToSFSTimerRunning
    {
        get
        {
            return sendingToSFS;
        }

        set
        {
            sendingToSFS = value;

            // Each true assignment starts a further coroutine. Assigning false lets the running
            // loop end at its next check, after its current wait. Writing the public field
            // directly starts nothing.
            if (sendingToSFS)
            {
                StartCoroutine(UpdateTimer(timer));
            }
        }
    }

    public bool SendToDBTimerRunning
    {
        get
        {
            return sendingToDB;
        }

        set
        {
            sendingToDB = value;

            if (sendingToDB)
            {
                // The database copy is refreshed every 2 seconds, half as often as the default
                // broadcast interval.
                StartCoroutine(SendToDB(2f));
            }
        }
    }

    IEnumerator UpdateTimer(float timer1)
    {
        while (sendingToSFS)
        {
            SFSMessage_UpdatePosition();
            yield return new WaitForSeconds(timer1);
        }
    }

    public void SFSMessage_UpdatePosition()
    {
        // Checked again because this method is public and can be called outside the timer loop.
        if (sendingToSFS)
        {
            Sfs2X.Entities.Data.ISFSObject data = new Sfs2X.Entities.Data.SFSObject();
            data.PutUtfString("msg", SFSMessage.PATIENT_MOVE);
            data.PutInt("id", attachedPatient.Id);
            data.PutInt("player_id", attachedPatient.PlayerId);
            // Position and Euler angles in degrees are sent as doubles under the keys px to rz.
            data.PutDouble("px", this.transform.position.x);
            data.PutDouble("py", this.transform.position.y);
            data.PutDouble("pz", this.transform.position.z);
            data.PutDouble("rx", this.transform.eulerAngles.x);
            data.PutDouble("ry", this.transform.eulerAngles.y);
            data.PutDouble("rz", this.transform.eulerAngles.z);
            Global.SendObjectMessageRequest_AllSimulationUsers(data);
        }

    }

    //needed for server persisitence:

    IEnumerator SendToDB(float timer2)
    {
        while (sendingToDB)
        {
            SendPatientPositionToDB();
            yield return new WaitForSeconds(timer2);
        }
    }

    private void SendPatientPositionToDB()
    {
        if (sendingToDB)
        {
            //Send request to the server
            string query = dbQueries.SendPatientPosition(attachedPatient.Id, Global.SimulationName, transform.position);
            Sfs2X.Entities.Data.ISFSObject data = new Sfs2X.Entities.Data.SFSObject();
            data.PutUtfString("command", SFSCommand.SEND_DATA);
            data.PutUtfString("query", query);
            // Sent with the query as the name the server reply is tagged with.
            data.PutUtfString("response", "OnDropPatient");
            Global.SendExtensionRequest(SFSCommand.QUERY, data);
        }
    }
}
