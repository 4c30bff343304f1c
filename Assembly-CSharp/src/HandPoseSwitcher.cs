using UnityEngine;
using System.Collections.Generic;

public class HandPoseSwitcher : MonoBehaviour
{
    [SerializeField]
    private List<FingerPoser> fingerPosers;

    private HandPoseDB poses;

    // points on the controller we want to use to snap hand to object we're picking up
    [SerializeField]
    private Transform handCenter;
    [SerializeField]
    private Transform gunSnapPoint;

    [SerializeField]
    private Hand handType;

    public Transform GunSnapPoint
    {
        get { return gunSnapPoint; }
        set { gunSnapPoint = value; }
    }

    public Transform HandCenter
    {
        get { return handCenter; }
        set { handCenter = value;  }
    }

    public Hand HandType
    {
        get { return handType; }
        set { handType = value;  }
    }

    /// <summary>
    /// for disabling normal arm tracking and giving more control to finger poses
    /// does nothing atm with the asset bundle approach...
    /// </summary>
    private bool fingerTracking = true;
    /// <summary>
    /// object we're currently picking up or pointing at
    /// </summary>
    private GrabbableTrackedObject grabbedObject;
    /// <summary>
    /// tracking current hand progress for grabbing virtual objects
    /// </summary>
    private List<string> currentTargets;

    private void Start()
    {
        // HandPoseDB must be on the same GameObject, or every pose lookup fails.
        poses = GetComponent<HandPoseDB>();
        currentTargets = new List<string>();
    }

    public void ToggleFingerTracking(bool state)
    {
        this.fingerTracking = state;
    }

    public void AddPoser(FingerPoser poser)
    {
        if (fingerPosers == null)
        {
            fingerPosers = new List<FingerPoser>();
        }

        fingerPosers.Add(poser);
    }

    /// <summary>
    /// updates the entire hand based on the passed pose name *NOT FOR USE WITH THE ASSET BUNDLE STUFF*
    /// </summary>
    public void UpdateHandPose(string pose)
    {
        // Any exception, including a null poses or fingerPosers, is logged as a missing pose and
        // the remaining posers are skipped.
        try
        {
            foreach (FingerPoser p in fingerPosers)
            {
                // The target is set before the name, so a throw in SetNewTarget leaves that
                // poser's old name in place.
                p.SetNewTarget(poses.GetPose(pose));
                p.Target = pose;
            }
        }
        catch
        {
            Debug.Log("Pose not in DataBase...");
        }
    }

    /// <summary>
    /// updates a specific finger based on an index value from the fingerposer list
    /// *NOT FOR USE WITH THE ASSET BUNDLE STUFF*
    /// </summary>
    public void UpdateFingerPose(string pose, int fingerIndex)
    {
        // Only a NullReferenceException is swallowed; an out-of-range fingerIndex still throws.
        try
        {
            if (fingerTracking)
            {
                fingerPosers[fingerIndex].SetNewTarget(poses.GetPose(pose));
                fingerPosers[fingerIndex].Target = pose;
            }
        }
        catch (System.NullReferenceException)
        {

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Interactable")
        {
            grabbedObject = other.gameObject.GetComponent<GrabbableTrackedObject>();

            if (grabbedObject != null)
            {
                // Turning finger tracking off only affects UpdateFingerPose; UpdateHandPose below
                // runs either way.
                ToggleFingerTracking(false);
                UpdateHandPose(grabbedObject.DetectObjectPosition(handCenter, gunSnapPoint, handType));
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // The grabbed object is re-queried every physics step while overlapping, so the pose
        // follows the hand as it slides to another grab point.
        if (other.tag == "Interactable" && grabbedObject != null)
        {
            UpdateHandPose(grabbedObject.DetectObjectPosition(handCenter, gunSnapPoint, handType));
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving any Interactable collider clears the grab, even one that isn't the grabbed
        // object.
        if (other.tag == "Interactable" && grabbedObject != null)
        {
            ToggleFingerTracking(true);
            grabbedObject = null;
        }
    }

    /// <summary>
    /// polls the finger posers to figure out what states they're in, 
    /// mainly used to transmit that data over the network
    /// when left and right hand finger positions are altered
    /// *NOT FOR USE WITH THE ASSET BUNDLE STUFF*
    /// </summary>
    public List<string> GetFingerTargets()
    {
        // The same list is returned on every call, so the caller's copy changes on the next poll.
        currentTargets.Clear();

        foreach (FingerPoser f in fingerPosers)
        {
            currentTargets.Add(f.Target);
        }

        return currentTargets;
    }

    /// <summary>
    /// playback so we don't end up with scuffed hand poses
    /// *NOT FOR USE WITH THE ASSET BUNDLE STUFF*
    /// </summary>
    public void DisableGloveDataFilters()
    {
        foreach (FingerPoser f in fingerPosers)
        {
            // Every finger poser needs a GloveDataFilter component, or this throws partway through
            // the list.
            f.GetComponent<GloveDataFilter>().enabled = false;
        }
    }
}
