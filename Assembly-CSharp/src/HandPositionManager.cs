using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HandPosition
{
    [SerializeField]
    private string name;

    [SerializeField]
    private FingerPosition index;
    [SerializeField]
    private FingerPosition middle;
    [SerializeField]
    private FingerPosition ring;
    [SerializeField]
    private FingerPosition pinky;
    [SerializeField]
    private FingerPosition thumb;

    public string PositionName
    {
        get { return name;  }
    }

    public FingerPosition Index
    {
        get { return index; }
    }

    public FingerPosition Middle
    {
        get { return middle; }
    }

    public FingerPosition Ring
    {
        get { return ring; }
    }

    public FingerPosition Pinky
    {
        get { return pinky; }
    }

    public FingerPosition Thumb
    {
        get { return thumb; }
    }
}

public class HandPositionManager : MonoBehaviour
{
    [SerializeField]
    private List<HandPosition> handPositions;

    private Dictionary<string, HandPosition> handPositionLibrary;

    public Dictionary<string, HandPosition> HandPositionLibrary
    {
        get { return handPositionLibrary; }
    }

    [SerializeField]
    private bool debugOn;
    [SerializeField]
    private string positionKey;
    [SerializeField]
    private Transform handCenter;

    /// <summary>
    /// bit of an explanation for the dual-targeting system I devised
    /// The ikHandles list stores references to the FingerIKTargetselectors holdding the finger data
    /// for each hand, the finger data in the player's hand model(s) is a child of the FK target
    /// transforms (formatted fk-ik, 'fk-ik-target-pinky-02-ik-ik-handle-r', etc) 
    /// 
    /// I will note that I intend to keep the spawned fk targets only to change the model's finger
    /// positions (for consistency's sake in case some ape grabs another player's model and waves
    /// their hand around)
    /// fk ik targets will drive the ik finger ik behavior (do a search for 'two-bone-ik-constraint' in
    /// a player's hand fKFinger rig to watch it drive the ik handle and move the finger) and the ep ik target
    /// transforms data are plugged into the network player state to get sent over the UNET connection
    /// to properly format the poses.
    /// 
    /// having two sets of client-side ik targets seems redundant but it's necessary because the actual
    /// tracked object's position on network comparison has to be client side and the physical position presence
    /// for hands is also critical to their utterly complicated and broken rig usage
    /// ---
    /// The ik theory/workings are described in MyPlayer.cs where the network transmit and poser sync stuff is handled
    /// </summary>
    [SerializeField]
    private List<FingerIKTargetSelector> ikHandles;

    public List<FingerIKTargetSelector> IKHandles
    {
        get { return ikHandles; }
    }

    private void Awake()
    {
        // Awake builds the library so other components can read HandPositionLibrary in their own
        // Start.
        handPositionLibrary = new Dictionary<string, HandPosition>();
        FillDictionary();
    }

    private void FillDictionary()
    {
        foreach (HandPosition h in handPositions)
        {
            // A duplicate position name throws here and leaves the library incomplete.
            handPositionLibrary.Add(h.PositionName, h);
        }
    }

    private void Update()
    {
        // Debug capture: pressing Space writes the current IK handle poses into the position named
        // by positionKey.
        if(Input.GetKeyDown(KeyCode.Space) && debugOn)
        {
            UpdatePositions();
        }
    }

    /// <summary>
    /// ikHandles is read by fixed index as index, middle, ring, pinky, thumb, so its inspector
    /// order must match, and it needs at least five entries.
    /// </summary>
    private void UpdatePositions()
    {
        // positionKey must exist in the library, or the indexer throws KeyNotFoundException.
        handPositionLibrary[positionKey].Index.position = ikHandles[0].transform.localPosition;
        // Rotations are stored as Euler angles in degrees, taken from the local rotation.
        handPositionLibrary[positionKey].Index.rotation = ikHandles[0].transform.localRotation.eulerAngles;

        handPositionLibrary[positionKey].Middle.position = ikHandles[1].transform.localPosition;
        handPositionLibrary[positionKey].Middle.rotation = ikHandles[1].transform.localRotation.eulerAngles;

        handPositionLibrary[positionKey].Ring.position = ikHandles[2].transform.localPosition;
        handPositionLibrary[positionKey].Ring.rotation = ikHandles[2].transform.localRotation.eulerAngles;

        handPositionLibrary[positionKey].Pinky.position = ikHandles[3].transform.localPosition;
        handPositionLibrary[positionKey].Pinky.rotation = ikHandles[3].transform.localRotation.eulerAngles;

        handPositionLibrary[positionKey].Thumb.position = ikHandles[4].transform.localPosition;
        handPositionLibrary[positionKey].Thumb.rotation = ikHandles[4].transform.localRotation.eulerAngles;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Interactable")
        {
            if (other.gameObject.GetComponent<GrabbableTrackedObject>() != null)
            {
                foreach (FingerIKTargetSelector f in ikHandles)
                {
                    GrabbableTrackedObject grabbed = other.gameObject.GetComponent<GrabbableTrackedObject>();
                    f.SetNewTarget(grabbed.DetectObjectPosition(handCenter, handCenter, grabbed.CurrentHandType));
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Interactable")
        {
            if (other.gameObject.GetComponent<GrabbableTrackedObject>() != null)
            {
                foreach (FingerIKTargetSelector f in ikHandles)
                {
                    GrabbableTrackedObject grabbed = other.gameObject.GetComponent<GrabbableTrackedObject>();
                    f.SetNewTarget(grabbed.DetectObjectPosition(handCenter, handCenter, grabbed.CurrentHandType));
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Interactable")
        {
            if (other.GetComponent<GrabbableTrackedObject>() != null)
            {
                // Finger tracking is turned back on for every handle when the hand leaves a
                // grabbable object.
                foreach (FingerIKTargetSelector f in ikHandles)
                {
                    f.EnableFingerTracking();
                }
            }
        }
    }

    /// <summary>
    /// for getting data to send over the network
    /// </summary>
    public List<string> GetFingerTargets()
    {
        List<string> poses = new List<string>();

        // The order index, middle, ring, pinky, thumb is what receivers depend on; only the first
        // five handles are sent.
        poses.Add(ikHandles[0].CurrentTarget);
        poses.Add(ikHandles[1].CurrentTarget);
        poses.Add(ikHandles[2].CurrentTarget);
        poses.Add(ikHandles[3].CurrentTarget);
        poses.Add(ikHandles[4].CurrentTarget);

        return poses;
    }
}
