/*
 * Streams this object's position and rotation to the server through the local player's sfsMyPlayer
 * requests while it moves, and reports when it comes to rest. Awake finds the scene's sync manager
 * and Start asks it to fill in objID and objName. StartUpdatingTransform then turns on the Update
 * loop. Every tickRate seconds a move request goes out and the pose is compared with the one from
 * the previous tick. A repeated pose, or 60 seconds of updating, ends the loop with a stop
 * request.
 */
using UnityEngine;

public class SFSObjSyncHandler : MonoBehaviour
{
    [Header("Obj Details")]
    public SFSObjSyncManager.ObjType objType;
    public string objName;
    public string objID; // id given from db table.
    public bool isUpdating;
    [SerializeField] float tick;
    [SerializeField] float tickRate;
    [SerializeField] float timeoutTick;
    Vector3 currPos = Vector3.zero;
    Vector3 lastPos = Vector3.zero;
    Vector3 currRot = Vector3.zero;
    Vector3 lastRot = Vector3.zero;

    [Space(10)]
    [SerializeField] SFSObjSyncManager syncManager;
    public LerpHandler lerpHandler;

    void Awake()
    {
        syncManager = FindObjectOfType<SFSObjSyncManager>();
        lerpHandler = gameObject.GetComponent<LerpHandler>();
    }

    private void Start()
    {
        syncManager.SetSFSObjID(this, objType);
    }

    private void Update()
    {
        if (isUpdating)
        {
            tick += Time.deltaTime;

            if(tick > tickRate)
            {
                tick = 0;
                TransformMoveUpdate();

                // CheckForStop runs after the move request, so the pose from this tick has already
                // been sent before updating can switch off.
                CheckForStop();
            }

            timeoutTick += Time.deltaTime;

            if(timeoutTick > 60)
            {
                timeoutTick = 0;
                isUpdating = false;
                TransformStopUpdate();
            }
        }
    }

    public void StartUpdatingTransform()
    {
        isUpdating = true;
    }

    public void TransformMoveUpdate()
    {
        // The ID is sent as an integer, so objID must parse as one; int.Parse throws a
        // FormatException otherwise.
        MyPlayer.main.sfsMyPlayer.SFSRequest_TransformUpdate(int.Parse(objID), objName, transform.position, transform.rotation.eulerAngles);
    }

    public void TransformStopUpdate()
    {
        MyPlayer.main.sfsMyPlayer.SFSRequest_TransformStop(int.Parse(objID), objName, transform.position, transform.rotation.eulerAngles);

        Debug.Log($"{objName} {objID} has STOPPED updating");
    }

    /// <summary>
    /// Checks to see if the object is actually moving. If not, then it will issue a STOP command to the database.
    /// </summary>
    void CheckForStop()
    {
        lastPos = currPos;
        currPos = transform.position;

        lastRot = currRot;
        currRot = transform.rotation.eulerAngles;

        // Example: with tickRate 0.1 and the object at rest, two ticks 0.1 s apart read the same
        // pose, so a final move request and a stop request are sent. Unity's Vector3 == compares
        // approximately, so tiny jitter also counts as resting.
        if (lastPos == currPos && lastRot == currRot)
        {
            isUpdating = false;
            TransformMoveUpdate();
            TransformStopUpdate();
        }
    }
}
