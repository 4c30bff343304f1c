/*
 * Drives a networked player avatar from values held on its base class. Start adds a kinematic
 * rigidbody and a trigger box, then a coroutine looks up the animator, lerp handler, paint, VRIK
 * and finger parts, retrying once after a second. Each frame, Update copies scale, gun placement
 * and finger poses onto a VRIK rig, reacts to god-mode changes, and smooths position and rotation
 * toward the synced pose. It also switches animator states for hands-up, aiming, dying and
 * reviving. UpdateErrorTracking records how far Update got, so the first exception can be logged
 * with that step before it is rethrown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;
using static DebugExtensions;
using RootMotion.FinalIK;

public class Player : PlayerBase
{
    /// <summary>
    /// This is the position smoothing rate used in Update. It is 6 within 3.1 units of the local
    /// player and 10 otherwise.
    /// </summary>
    public float temp = 10;
    private Vector3 playerDir = Vector3.zero;
    private bool created = false;
    private Gun gun = null;
    private CameraPositionSync tar;
    /// <summary>
    /// Holds the last god-mode value acted on, so GodModeToggle runs only when the value changes.
    /// </summary>
    private bool lastGM = false;
    private AimIK AimingIK = null;
    private VRIK VRcharIK = null;
    private Animator PlayerAnimator;
    private PaintComponentManager paintManager;
    private LaserPointer playerLasers;
    #region Move related private variables
    private float curSpeed;
    /// <summary>
    /// Holds the position from the previous Animate call. The difference from it gives the
    /// velocity.
    /// </summary>
    private Vector3 previousPosition;
    //2.5 is reference player speed
    private int ANIMdirection = 0;
    #endregion
    #region Gun related 
    /// <summary>
    /// aiming is recomputed every frame from GunRotation and HandsUp. aimingactive records that
    /// AimIK and GunReady were switched on, so that is done once per aiming spell.
    /// </summary>
    private bool aiming = false;
    private bool aimingactive = false;
    #endregion
    #region Hand Gloves related data
    Transform leftSnapPoint, rightSnapPoint;
    #endregion
    #region Animator Parameters
    /// <summary>
    /// Holds a copy of GunHandIndex: 0 snaps the gun to the left hand, 1 to the right, and any
    /// other value leaves the gun where it is.
    /// </summary>
    private int handIndex = -1;
    /// <summary>
    /// Holds the last HandsUp value sent to the animator, so the animator bool is written only when
    /// it changes.
    /// </summary>
    private bool	handState = false;
    /// <summary>
    /// True between KillVRCharacter and ReviveVRCharacter. It stops either from running again on
    /// every frame.
    /// </summary>
    private bool dead = false;
    #endregion

    public VRIK VRCharIK { get { return VRcharIK; } }

    private bool gunTrackerActive = false;

    #region Finger Components
    FingerComponentManager fingerComponents;
    #endregion

    private TextMeshPro nameplate = null;

    /// <summary>
    /// Once set, this stays true, since nothing in this class resets it, so the nameplate is
    /// written only the first time.
    /// </summary>
    private bool isInjured = false;

    /// <summary>
    /// These fields hold the state for Lerp and LerpAction: a time-based move from lerpStartPos to
    /// lerpTarget at lerpSpeed units per second. The move ends once the player is within lerpDist
    /// of the target.
    /// </summary>
    [SerializeField]
    private bool isLerping = false;
    [SerializeField]
    private Vector3 lerpStartPos;
    [SerializeField]
    private Vector3 lerpTarget;
    [SerializeField]
    private float journeyLength;
    [SerializeField]
    private float lerpSpeed = 0.5f;
    [SerializeField]
    private float lerpDist = 0.01f;
    [SerializeField]
    private float lerpStartTime;

    public LerpHandler lerpScript;
    public SFSObjSyncHandler syncHandler;

    /// <summary>
    /// Static, so it is shared by every Player: only the first Update exception in any instance
    /// gets logged.
    /// </summary>
    static public bool once = true;

    #region Error Tracking
    PlayerUpdateError UpdateErrorTracking;
    #endregion




    private void Awake()
    {
        // Created in Awake so the tracker exists before Start or any Update uses it.
        UpdateErrorTracking = new PlayerUpdateError(this, 0);
    }


    // Start is called before the first frame update
    void Start()
    {

        // The player starts hidden and outside the simulation. Update stops after the VRIK section
        // until InSimulation becomes true.
        InSimulation = false;
        SetVisible(false);

        transform.tag = "Player";

        // The body is made kinematic so only the transform writes in Update move it.
        if (!GetComponent<Rigidbody>())
        {
            this.gameObject.AddComponent<Rigidbody>();
        }
        GetComponent<Rigidbody>().isKinematic = true;

        var bc = this.gameObject.AddComponent<BoxCollider>();
        // The trigger box is 0.5 wide and 2 tall, centred 1 up, so it spans from y 0 at the feet
        // to y 2 without blocking anything physically.
        bc.size = new Vector3(0.5f, 2.0f, 0.5f);
        bc.center = new Vector3(0.0f, 1.0f, 0.0f);
        bc.isTrigger = true;

        // Only avatars with an index above 2 look up a gun.
        if (gun == null && AvatarIndex > 2)
            gun = transform.root.GetComponentInChildren<Gun>();

        syncHandler = GetComponent<SFSObjSyncHandler>();

        // Setup runs as a coroutine so it can wait and retry.
        StartCoroutine(InitializePlayer());

        // The TextMeshPro on the first child of the Nameplate object is the text that
        // CheckIsPlayerInjured changes.
        nameplate = transform.gameObject.transform.GetComponentInChildren<Nameplate>().gameObject.transform.GetChild(0).GetComponent<TextMeshPro>();
    }
    /// <summary>
    /// Used when the gun has its own tracker. The gun is detached each frame and placed at the
    /// synced GunPosition and GunTrackerRotation.
    /// </summary>
    private void UnChildGun()
    {
        if (gun != null)
        {
            gun.transform.parent = null;
            gun.transform.position = GunPosition;
            gun.transform.rotation = GunTrackerRotation;
        }
    }

    /// <summary>
    /// The gun takes the snap point's parent and local pose, so it lands exactly where the snap
    /// point sits. A missing snap point for that hand leaves the gun untouched.
    /// </summary>
    private void SnapGunToHand()
    {
        if (gun != null)
        {
            handIndex = GunHandIndex;
            switch (handIndex)
            {
                case 0:
                if (leftSnapPoint == null) break;
                gun.transform.parent = leftSnapPoint.parent;
                gun.transform.localPosition = leftSnapPoint.localPosition;
                gun.transform.localRotation = leftSnapPoint.localRotation;
                break;
                case 1:
                if (rightSnapPoint == null) break;
                gun.transform.parent = rightSnapPoint.parent;
                gun.transform.localPosition = rightSnapPoint.localPosition;
                gun.transform.localRotation = rightSnapPoint.localRotation;
                break;
                default:
                break;
            }
        }
    }

    /// <summary>
    /// The base-class handles are the parents of the VRIK targets, and each offset is its handle's
    /// first child. VRcharIK must already be set.
    /// </summary>
    private void SetVRIKHandles()
    {
        Head = VRcharIK.solver.spine.headTarget.parent;
        RightHand = VRcharIK.solver.rightArm.target.parent;
        LeftHand = VRcharIK.solver.leftArm.target.parent;

        RightFoot = VRcharIK.solver.rightLeg.target.parent;
        LeftFoot = VRcharIK.solver.leftLeg.target.parent;

        HeadOffset = Head.GetChild(0);
        RightHandOffset = RightHand.GetChild(0);
        LeftHandOffset = LeftHand.GetChild(0);
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is subscribed only while this
        // component is enabled.
        MyPlayer.OnGodModeToggled += ToggleLasers;
    }

    private void OnDisable()
    {
        MyPlayer.OnGodModeToggled -= ToggleLasers;
    }

    private void ToggleLasers(bool state)
    {
        // Only avatars with VRIK have their lasers looked up, so other avatars ignore the toggle.
        if (VRcharIK != null)
        {
            playerLasers.ToggleLasers(state);
        }
    }

    private void UpdateBrushColors()
    {
        // Pushes the synced GunBrush value to brush 0 on every frame.
        paintManager.UpdateBrushColor(0, GunBrush);
    }

    private void ToggleHandsUpAnimation(bool state)
    {
        PlayerAnimator.SetBool("HandsUp", state);
    }

    /// <summary>
    /// Mislabeled, Turns off VRIK and turns on the animator for the player
    /// </summary>
    private void KillVRCharacter()
    {
        // Control of the body passes from VRIK to the animator so the Dying state can play.
        Debug.Log("vr player died");
        dead = true;
        VRcharIK.enabled = false;
        PlayerAnimator.enabled = true;
        PlayerAnimator.SetBool("Dying", true);
    }

    /// <summary>
    /// Mislabeled, Turns off the animator and turns on VRIK for the player
    /// </summary>
    private void ReviveVRCharacter()
    {
        Debug.Log("vr player revived");
        dead = false;
        // Rebind resets the animator's bindings and state, so the Dying pose is not resumed if the
        // animator is enabled again.
        PlayerAnimator.Rebind();
        PlayerAnimator.enabled = false;
        VRcharIK.enabled = true;
    }


    /// <summary>
    /// Updates the fingers of the player if they are active in the sim
    /// </summary>
    private void UpdateFingerTargets()
    {
        // Target i drives finger i of the matching hand. The list lengths decide how many fingers
        // are posed.
        for (int i = 0; i < LeftFingersTarget.Count; i++)
        {
            fingerComponents.LeftHand.UpdateFingerPose(LeftFingersTarget[i], i);
        }
        for (int i = 0; i < RightFingersTarget.Count; i++)
        {
            fingerComponents.RightHand.UpdateFingerPose(RightFingersTarget[i], i);
        }

    }

    /// <summary>
    /// waits a second to encapsulate the fact that the player prefab needs to injected into the scene and
    /// initialized when the player joins readyroom
    /// </summary>
    //added 8/31/21
    private IEnumerator InitializePlayer()
    {
        // This checks right after the first lookup. If the lerp handler, the animator or a gun
        // avatar's gun is missing, it logs a warning, waits one second and repeats the lookup
        // once, with no further check.
        InitializeComponents();
        if (lerpScript == null || PlayerAnimator == null || (AvatarIndex > 2 && gun == null))
        {
            BaseError AValue = new BaseError("Player Initialization Warning 1");
            AValue.LogThisNow(LogType.Error);

            yield return new WaitForSeconds(1);
            InitializeComponents();
        }
    }

    /// <summary>
    /// Looks up the player's components and sets up VRIK, lasers and glove snap points if present
    /// </summary>
    private void InitializeComponents()
    {
        try
        {
            lerpScript = GetComponent<LerpHandler>();
            PlayerAnimator = transform.GetComponentInChildren<Animator>();
            paintManager = GetComponentInChildren<PaintComponentManager>();
            VRcharIK = GetComponentInChildren<VRIK>();

            if (gun == null && AvatarIndex > 2)
                gun = GetComponentInChildren<Gun>();

            // Throws when no LerpHandler is present. The catch then skips every step below.
            lerpScript.type = LerpHandler.ObjectType.PLAYER;

            if (PlayerAnimator != null)
            {
                PlayerAnimator.SetBool("GunReady", false);
            }

            if (VRcharIK != null)
            {
                VRcharIK.enabled = true;
                SetVRIKHandles();
                playerLasers = GetComponentInChildren<LaserPointer>();
                fingerComponents = GetComponentInChildren<FingerComponentManager>();
                fingerComponents?.LeftHand?.DisableGloveDataFilters();
                fingerComponents?.RightHand?.DisableGloveDataFilters();
                // The copy's other glove readers would read this client's own gloves.
                foreach (MonoBehaviour glovePart in GetComponentsInChildren<MonoBehaviour>())
                    if (glovePart is GloveData || glovePart is BendFingers || glovePart is FingerIKTargetSelector)
                        glovePart.enabled = false;
                // Snap points stay null when no finger manager or hand is found. In that case
                // SnapGunToHand does nothing.
                leftSnapPoint = fingerComponents?.LeftHand?.GunSnapPoint;
                rightSnapPoint = fingerComponents?.RightHand?.GunSnapPoint;
            }
        }
        catch (Exception)
        {
            new BaseError("Player Initialization Error 2");
        }
    }



    // Update is called once per frame
    void Update()
    {
        try
        {
            #region VRIK Related code

            // The index is reset at the start of each frame. Each later SetErrorTrackingIndex
            // marks the last step reached before any failure.
            UpdateErrorTracking.ResetErrorTrackingIndex();
            //updates color for the player brush if paintManager is set
            if (paintManager != null)
            {
                UpdateBrushColors();
            }
            UpdateErrorTracking.SetErrorTrackingIndex(1);

            //updates all syncable info to the player based on data packet
            if (VRcharIK != null)
            {
                #region Basic Networked Props
                // Scale and the gun-tracker flag are applied only to avatars with VRIK.
                this.transform.localScale = Scale;
                gunTrackerActive = GunTracker;
                #endregion
                #region Gun Tracker
                if (gunTrackerActive)
                    UnChildGun();
                else
                    SnapGunToHand();
                #endregion
                #region Finger Tracking
                if (fingerComponents != null)
                {
                    UpdateFingerTargets();
                }
                #endregion
            }
            UpdateErrorTracking.SetErrorTrackingIndex(2);
            #endregion

            #region godmode code
            // If not in sim dont care
            if (InSimulation == false) return;
            // Edge detection: GodModeToggle fires once when GodMode turns on and once when it
            // turns off, with lastGM holding the previous state.
            if (GodMode && !lastGM)
            {
                lastGM = true;
                GodModeToggle(true);
            }
            UpdateErrorTracking.SetErrorTrackingIndex(3);
            if (!GodMode && lastGM)
            {
                lastGM = false;
                GodModeToggle(false);
            }
            UpdateErrorTracking.SetErrorTrackingIndex(4);
            #endregion

            #region player updates
            // The first frame in the simulation snaps straight to the synced pose. Later frames
            // smooth toward it.
            if (!created)
            {
                UpdateErrorTracking.SetErrorTrackingIndex(14);
                //main player has been teleported, also set their ghostboat position
                if (transform.root.transform.name == "GhostBoat")
                    transform.localPosition = LocalPosition;
                else
                    transform.position = Position;

                transform.rotation = Rotation;
                created = true;

                //player init stuff
                UpdateErrorTracking.SetErrorTrackingIndex(24);
                if (gun != null)
                {
                    UpdateErrorTracking.SetErrorTrackingIndex(34);
                    if (AimingIK == null)
                    {
                        AimingIK = gun.transform.root.GetComponentInChildren<AimIK>();
                        tar = transform.root.GetComponentInChildren<CameraPositionSync>();
                    }

                }
            }
            else
            {
                UpdateErrorTracking.SetErrorTrackingIndex(100);
                //lerping main player position
                if (transform.root.transform.name == "GhostBoat")
                {
                    UpdateErrorTracking.SetErrorTrackingIndex(101);
                    // Under a GhostBoat root the local position is used, so movement stays
                    // relative to the boat.
                    transform.localPosition = Vector3.Lerp(transform.localPosition, LocalPosition, 10 * Time.deltaTime);
                }
                else
                {
                    UpdateErrorTracking.SetErrorTrackingIndex(102);

                    // At 60 fps (deltaTime about 0.0167), a rate of 10 covers about 17% of the
                    // remaining gap per frame. Within 3.1 units of the local player, the rate of 6
                    // covers about 10%, so nearby players move more gently.
                    if (Vector3.Distance(Global.MyPlayer.transform.position, transform.position) < 3.1f)
                    {
                        temp = 6f;
                    }
                    else
                    {
                        temp = 10f;
                    }

                    transform.position = Vector3.Lerp(transform.position, Position, temp * Time.deltaTime);
                }

                // Rotation always uses a rate of 10, whatever the distance.
                transform.rotation = Quaternion.Lerp(transform.rotation, Rotation, 10 * Time.deltaTime);
                UpdateErrorTracking.SetErrorTrackingIndex(103);


                if (gun != null)
                {
                    UpdateErrorTracking.SetErrorTrackingIndex(104);

                    if (AimingIK == null)
                    {
                        AimingIK = gun.transform.root.GetComponentInChildren<AimIK>();
                        tar = transform.root.GetComponentInChildren<CameraPositionSync>();
                    }
                }
            }
            #endregion

            #region Handstate
            // Runs only when HandsUp differs from the last value sent.
            if (handState != HandsUp)
            {
                UpdateErrorTracking.SetErrorTrackingIndex(105);
                handState = HandsUp;
                ToggleHandsUpAnimation(HandsUp);
            }
            #endregion


            #region vrik related updates
            // Health at its floor of 2 kills, above 2 revives. The dead flag stops repeat calls.
            if (VRcharIK != null && CurrentHealth <= 2 && !dead)
            {
                UpdateErrorTracking.SetErrorTrackingIndex(106);
                KillVRCharacter();
            }
            if (VRcharIK != null && CurrentHealth > 2 && dead)
            {
                UpdateErrorTracking.SetErrorTrackingIndex(107);
                ReviveVRCharacter();
            }
            // Advances the index past the VRIK step so a later failure shows it was passed.
            UpdateErrorTracking.IncrementErrorTrackingIndex();
            #endregion

            #region player animation synced data
            //uses gun rotation variable to determine if gun is actively in use 1 is in aim 0 is nothing
            if (GunRotation == 1 && !HandsUp) aiming = true;
            else aiming = false;

            //if player is aiming with the gun
            if (aiming)
            {
                UpdateErrorTracking.SetErrorTrackingIndex(107);
                // AimIK and GunReady are switched on once per aiming spell, and only after
                // AimingIK has been found.
                if (!aimingactive)
                {
                    if (AimingIK != null)
                    {
                        PlayerAnimator.SetBool("GunReady", true);
                        aimingactive = true;
                        AimingIK.enabled = true;
                    }
                }

                // Skipped if no CameraPositionSync was found; tar is set whenever AimingIK is
                // looked up.
                if (tar != null) tar.playertar = GunPosition;
            }
            else
            {
                UpdateErrorTracking.SetErrorTrackingIndex(108);
                // if the player has a gun assigned but is not aiming
                if (gun != null && VRcharIK == null && AimingIK != null)
                {
                    UpdateErrorTracking.SetErrorTrackingIndex(109);
                    if (AimingIK.enabled)
                    {
                        AimingIK.enabled = false;
                        aimingactive = false;
                        PlayerAnimator.SetBool("GunReady", false);
                    }
                }

            }
            #endregion
            UpdateErrorTracking.SetErrorTrackingIndex(10);
            #region gun related updates
            if (gun != null)
            {
                UpdateErrorTracking.SetErrorTrackingIndex(110);
                // SetActive is called only when the gun's state differs from the synced GunActive.
                if (gun.gameObject.activeSelf != GunActive)
                    gun.gameObject.SetActive(GunActive);

            }
            #endregion

            #region Player Injured Logic
            CheckIsPlayerInjured();
            #endregion

        }
        catch(Exception)
        {
            // The exception is rethrown after logging, so it still reaches Unity.
            if(once)
            {
                once = false;
                UpdateErrorTracking.LogThisNow(LogType.Error);
            }
            throw;
        }
    }

    /// <summary>
    /// Function that handles logic concerning whether player should be "Injured"
    /// </summary>
    private void CheckIsPlayerInjured()
    {
        // Health below 4 marks the player as injured and replaces the nameplate text.
        if(!isInjured && CurrentHealth < 4)
        {

            nameplate.text = "INJURED";
            isInjured = true;
        }
    }

    private void LateUpdate()
    {
    }

    /// <summary>
    /// Velocity is the move since the last call divided by deltaTime, which assumes one call per
    /// frame. Direction is 1 forward, 2 back, 3 left, 4 right, 0 still, with a 0.01 dead zone and z
    /// checked first. A local move of (0.05, 0, 0.02) gives 1.
    /// </summary>
    public void Animate(string anim)
    {
        // Velocity Info
        Vector3 velocity = transform.position - previousPosition;
        curSpeed = velocity.magnitude / Time.deltaTime;
        previousPosition = transform.position;
        playerDir = transform.InverseTransformDirection(velocity);
        //if moving forward or backwards set the animator direction var accordingly
        if (playerDir.z > 0.01)
        {
            ANIMdirection = 1;
        }
        else if (playerDir.z < -0.01)
        {
            ANIMdirection = 2;
        }
        else if (playerDir.x > 0.01)
        {
            ANIMdirection = 4;
        }
        else if (playerDir.x < -0.01)
        {
            ANIMdirection = 3;
        }
        else
        {
            ANIMdirection = 0;
        }

        if (PlayerAnimator != null)
        {
            PlayerAnimator.SetFloat("Speed", curSpeed);
            PlayerAnimator.SetInteger("Direction", ANIMdirection);
        }

        // The cross-fade to CurrentAnimation is applied to every child Animation too, except any
        // named M4.
        if (AnimationComponent != null)
        {
            AnimationComponent.CrossFade(CurrentAnimation);
            Animation[] AnimComponents = GetComponentsInChildren<Animation>();

            foreach (Animation a in AnimComponents)
            {
                if (a.name != "M4")
                    a.CrossFade(CurrentAnimation);
            }
        }
    }

    /// <summary>
    /// Only records the move; LerpAction advances it.
    /// </summary>
    public void Lerp(Vector3 startPos, Vector3 endPos, float startTime)
    {
        isLerping = true;
        lerpStartPos = startPos;
        lerpTarget = endPos;
        lerpStartTime = startTime;
        journeyLength = Vector3.Distance(startPos, endPos);
    }

    private void LerpAction()
    {
        // With lerpSpeed 0.5 on a 2-unit journey, after 1 second distCovered is 0.5 and
        // fracJourney is 0.25, a quarter of the way.
        float distCovered = (Time.time - lerpStartTime) * lerpSpeed;
        float fracJourney = distCovered / journeyLength;
        Vector3 newPos = Vector3.Lerp(lerpStartPos, lerpTarget, fracJourney);
        transform.position = newPos;
        // Once the player is within lerpDist of the target, the lerp stops and MoveUpdate receives
        // the exact target with the current rotation.
        if (Vector3.Distance(gameObject.transform.position, lerpTarget) < lerpDist)
        {
            isLerping = false;
            MoveUpdate(lerpTarget, transform.rotation);
        }
    }

}
