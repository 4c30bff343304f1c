/*
 * Keeps a gun parented under its original transform, or, while usingGunTracker is set, copies the
 * manager's GunTarget pose onto it every frame. When the gun is dropped from a hand it is
 * unparented and tracking turns on; when it snaps to a hand, tracking turns off. ReChildGun
 * restores the parent and the local pose saved when the gun was assigned.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

/// <summary>
/// The gun tracker is attached to the virtual players palm
/// when the player grabs the gun it is detached from the hand
/// </summary>
public class GunTrackerBehavior : MonoBehaviour
{
    [SerializeField]
    GrabbableTrackedObject gun;

    public bool GunTracker
    {
        get { return usingGunTracker; }
        set { usingGunTracker = value; }
    }

    public GrabbableTrackedObject Gun
    {
        get { return gun; }
    }

    bool usingGunTracker;
    Vector3 originalPosition;
    Quaternion originalRotation;
    /// <summary>
    /// The saved position and rotation are local to originalParent, so they only mean anything once
    /// the gun is parented back under it.
    /// </summary>
    Transform originalParent;

    // Start is called before the first frame update
    void Start()
    {
        if(gun != null)
            SaveOriginalInfo();

    }

    // Update is called once per frame
    void Update()
    {
        if(usingGunTracker)
        {
            // Runs every frame while tracking and overrides any other movement of the gun;
            // VRIKHandlerManager.Instance must exist by then.
            gun.transform.position = VRIKHandlerManager.Instance.GunTarget.position;
            gun.transform.rotation = VRIKHandlerManager.Instance.GunTarget.rotation;
        }
        
    }

    public void SetGun(GameObject gunObj)
    {
        gun = gunObj.GetComponent<GrabbableTrackedObject>();
        // Subscribes here as well as in OnEnable, so a gun assigned at runtime gets its handlers;
        // OnDisable removes them from the current gun.
        gun.OnSnappedToHand += DetectSnap;
        gun.OnDroppedFromHand += DetectDrop;
        SaveOriginalInfo();
    }

    void SaveOriginalInfo()
    {
        originalPosition = gun.transform.localPosition;
        originalRotation = gun.transform.localRotation;
        originalParent = gun.transform.parent;
    }
    
    public void UnChildGun()
    {
        gun.transform.parent = null;
        usingGunTracker = true;
    }

    public void ReChildGun()
    {
        usingGunTracker = false;
        // The parent is restored before the local pose, because those saved values are relative to
        // that parent.
        gun.transform.parent = originalParent;
        gun.transform.localPosition = originalPosition;
        gun.transform.localRotation = originalRotation;
    }

    void DetectDrop(GrabbableTrackedObject obj)
    {
        // Events from other grabbable objects are ignored by comparing against the current gun.
        if (obj == gun)
        {
            UnChildGun();
        }
    }

    void DetectSnap(GrabbableTrackedObject obj)
    {
        if (obj == gun)
        {
            usingGunTracker = false;
        }
    }

    void OnEnable()
    {
        if(gun != null)
        {
            gun.OnSnappedToHand += DetectSnap;
            gun.OnDroppedFromHand += DetectDrop;
        }
    }

    void OnDisable()
    {
        if(gun != null)
        {
            gun.OnSnappedToHand -= DetectSnap;
            gun.OnDroppedFromHand -= DetectDrop;
        }
    }
}
