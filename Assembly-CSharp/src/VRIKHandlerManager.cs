/*
 * Holds one shared instance that exposes the IK target transforms set in the Inspector, plus a
 * writable TrackerOffset. The targets are the head, the controller and tracker arm targets, the
 * legs, separate UMA head and hand targets, and the gun targets. Other components read them
 * through Instance, so this Awake must run before they use it. The first instance to wake takes
 * the slot, and a later one destroys its own GameObject while that slot is filled.
 */
using UnityEngine;

/// <summary>
/// A singleton that stores references to the targets and offsets.
/// </summary>
public class VRIKHandlerManager : MonoBehaviour
{
    /// <summary>
    /// Public and static; it stays null until the first Awake runs.
    /// </summary>
    public static VRIKHandlerManager Instance;

    [SerializeField]
    Transform headTarget;

    [SerializeField]
    Transform leftArmControllerTarget;
    [SerializeField]
    Transform rightArmControllerTarget;

    [SerializeField]
    Transform leftArmTrackerTarget;
    [SerializeField]
    Transform rightArmTrackerTarget;

    [SerializeField]
    Transform leftLegTarget;
    [SerializeField]
    Transform rightLegTarget;

    [SerializeField]
    Transform umaHead;
    [SerializeField]
    Transform umaLeftHandTracker;
    [SerializeField]
    Transform umaRightHandTracker;
    [SerializeField]
    Transform umaLeftHandController;
    [SerializeField]
    Transform umaRightHandController;

    [SerializeField]
    Transform gunTarget;
    [SerializeField]
    Transform gunHandTarget;

    /// <summary>
    /// Written by other components at runtime, such as CalibrationCube's SendOffset.
    /// </summary>
    public float TrackerOffset { get; set; }

    public Transform HeadTarget
    {
        get { return headTarget; }
    }

    public Transform LeftArmControllerTarget
    {
        get { return leftArmControllerTarget; }
    }

    public Transform RightArmControllerTarget
    {
        get { return rightArmControllerTarget; }
    }

    public Transform LeftArmTrackerTarget
    {
        get { return leftArmTrackerTarget; }
    }

    public Transform RightArmTrackerTarget
    {
        get { return rightArmTrackerTarget; }
    }

    public Transform LeftLegTarget
    {
        get { return leftLegTarget; }
    }

    public Transform RightLegTarget
    {
        get { return rightLegTarget; }
    }

    public Transform UMA_Head
    {
        get { return umaHead; }
    }

    public Transform UMA_LeftHandTracker
    {
        get { return umaLeftHandTracker; }
    }

    public Transform UMA_RightHandTracker
    {
        get { return umaRightHandTracker; }
    }

    public Transform UMA_LeftHandController
    {
        get { return umaLeftHandController; }
    }

    public Transform UMA_RightHandController
    {
        get { return umaRightHandController; }
    }

    public Transform GunTarget
    {
        get { return gunTarget; }
    }

    public Transform GunHandTarget
    {
        get { return gunHandTarget; }
    }



    private void Awake()
    {
        // Runs before the singleton check, so a duplicate resets only its own value and never the
        // kept instance's.
        TrackerOffset = 0;

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroys the whole GameObject, so any other components on a duplicate manager's
            // object go with it.
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
