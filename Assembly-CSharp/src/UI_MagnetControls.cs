/*
 * Drives one placeable overlay object in the shared scene, such as a victim, firefighter, hose,
 * ladder, directed stream or other typed marker, from networked overlay records and from the
 * user's sliders and buttons. Init(ISFSData) reads the record's typeId and its two vectors. It
 * converts stored screen fractions into a pixel position, sets sliders, scale, audio and the info
 * title, and registers the object in SimulationManager.main.locOverlaysInScene. Slider callbacks
 * rotate, scale or move magnetTool, or, for victims, choose which child image is shown. Confirm,
 * pick-up and remove send requests through SFSManager and turn positions back into screen
 * fractions with ConvertPos; a record whose instanceId is 0 is handled locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_MagnetControls : MonoBehaviour
{
    /// <summary>
    /// Overlay record this object mirrors. Init(ISFSData) replaces it, and the confirm, pick-up,
    /// remove and info-title code read its typeId, instanceId and vectors.
    /// </summary>
    [Header("SFS Data")]
    public SFSOverlay data;

    /// <summary>
    /// Object that receives rotation and scale. ConvertPos reports its parent's position, and for
    /// victims its direct children are the pose groups collected by SetVictimParentsArray.
    /// </summary>
    [Header("Magnet to Control")]
    public GameObject magnetTool;

    /// <summary>
    /// For victims, sliderRotator picks the image index inside the chosen group and sliderPos picks
    /// the group. For other types they set magnetTool's Z angle and posObject's local height, and
    /// sliderScaler always drives scale.
    /// </summary>
    [Header("Control Options")]
    public Slider sliderRotator;
    public Slider sliderScaler;
    public Slider sliderPos;
    /// <summary>
    /// Piece moved vertically by MoveObject. For ladders, OnConfirmObject sends its height as a
    /// screen fraction in vectorB.x, and Init restores it from there.
    /// </summary>
    public GameObject posObject;

    [Header("Info Title")]
    [SerializeField] private TextMeshProUGUI infoTitle;

    [Header("Crew Components")]
    [SerializeField] private TextMeshProUGUI callsignText;
    /// <summary>
    /// Crew slot used by SetIconImage to attach hoses; -1 skips that assignment.
    /// </summary>
    public int crewIndex;

    [Header("Components")]
    [SerializeField] private UI_CarryingHelper carryHelper;
    [SerializeField] private UI_Magnet magnet;
    [SerializeField] private GameObject controlsPanel;
    [SerializeField] private GameObject infoPanel;
    [SerializeField] private GameObject pfxsystem;
    /// <summary>
    /// SetIconImage indexes this list at 0, 3, 4, 5 and 6, so those slots must exist.
    /// </summary>
    [SerializeField] private List<GameObject> iconImages = new List<GameObject>();

    /// <summary>
    /// When set, rotate and move select victim pose images instead of transforming magnetTool.
    /// </summary>
    [Header("Victim Options")]
    [SerializeField] private bool isVictim;
    /// <summary>
    /// victimParents are the pose groups, and victimImages are the images of the group currently
    /// chosen by sliderPos. Both can be set in the inspector or built from the hierarchy.
    /// </summary>
    [SerializeField] private GameObject[] victimParents;
    [SerializeField] private GameObject[] victimImages;

    /// <summary>
    /// Holds the last result of ConvertPos, so it can be reused by the send calls that follow.
    /// </summary>
    [Header("Hidden")]
    [SerializeField] private Vector2 convertedPos;

    /// <summary>
    /// Init(ISFSData) calls this same setup again, so its steps must be repeatable: references are
    /// reassigned, and the parent groups are rebuilt only when empty.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Prepares the system to function
    /// </summary>
    public void Init()
    {
        // Takes the first UI_CarryingHelper found in the scene; the pick-up methods read its
        // equipment state.
        carryHelper = FindObjectOfType<UI_CarryingHelper>();
        // This is the UI_Magnet on this same GameObject. OnConfirmObject destroys its GameObject,
        // which is this object.
        magnet = GetComponent<UI_Magnet>();

        if (isVictim)
        {
            // Parent groups are collected from magnetTool's children only if the inspector left
            // them empty. The image list is then taken from the group at sliderPos.
            if (victimParents == null || victimParents.Length == 0)
            {
                SetVictimParentsArray();
                SetVictimImagesArray();
            }

            // Hides the current images, rebuilds the list from the chosen group and shows the one
            // at sliderRotator, so the pose matches the slider values at start.
            ChangeVictimArray();
        }
    }

    /// <summary>
    /// Prepares the object using sfs overlay data
    /// </summary>
    /// <param name="_data"></param>
    public void Init(ISFSData _data)
    {
        // Runs the basic setup first, so carryHelper, magnet and the victim arrays exist before
        // the type switch uses them.
        Init();
        data = _data.SFSOverlay();

        // Objects built from a record show their info panel instead of the editing controls.
        if (controlsPanel != null && infoPanel != null)
        {
            controlsPanel.SetActive(false);
            infoPanel.SetActive(true);
        }

        if (magnet != null)
            magnet.enabled = false;

        // The magnet was disabled just above and is re-enabled only for 1104 and 1105. Cases that
        // return skip the shared position, scale and registration steps at the end.
        switch (data.typeId)
        {
            //Ceiling Fire
            case 1:
                // The general position update below skips typeId 1, so this spawn position stays.
                transform.position = SimulationManager.main.ceiling_fire_spawn.position;

                break;
            //Firefigher
            case 6:
                // Casting to int truncates the stored value, so 2.7 becomes slider value 2.
                sliderScaler.value = (int)_data.SFSOverlay().vectorA.z;
                sliderPos.value = (int)_data.SFSOverlay().vectorB.x;

                // Audio plays unless vectorB.z is -1; OnPickUpVictim4 sends -1 there.
                if (_data.SFSOverlay().vectorB.z != -1f) GetComponent<AudioSource>().Play();

                // The title comes from the callsign of the user id in vectorB.y unless that id is
                // -1. OnConfirmObject sends -1 there for this type.
                SetInfoPanel(SimulationManager.Overlay.VICTIM_FIREFIGHTER);
                break;
            case 8:
            case 9:
            case 10:
                sliderScaler.value = (int)_data.SFSOverlay().vectorA.z;
                sliderPos.value = (int)_data.SFSOverlay().vectorB.x;
                // Victim records carry the group index in vectorB.x and the image index in
                // vectorB.y, matching what OnConfirmObject sends from sliderPos and sliderRotator.
                sliderRotator.value = (int)_data.SFSOverlay().vectorB.y;

                // Makes the shown image follow the restored sliders rather than the values used by
                // the earlier Init call.
                ChangeVictimArray();

                SetInfoPanel(SimulationManager.Overlay.VICTIM_MARK);
                break;
            case 134:
                // Hoses are placed at a fixed spawn and registered here, because the return below
                // skips the shared update at the end.
                transform.position = SimulationManager.main.hose_1_spawn.position;
                if (!SimulationManager.main.locOverlaysInScene.Contains(this))
                    SimulationManager.main.locOverlaysInScene.Add(this);

                SetInfoPanel(SimulationManager.Overlay.HOSE_2);
                return;
            case 212:
                transform.position = SimulationManager.main.hose_2_spawn.position;
                if (!SimulationManager.main.locOverlaysInScene.Contains(this))
                    SimulationManager.main.locOverlaysInScene.Add(this);

                SetInfoPanel(SimulationManager.Overlay.HOSE_1);
                return;
            case 300:
                // The ceiling-fire check waits 0.1 s, so overlays registered during that time are
                // also counted.
                StartCoroutine(IDelayedCheckForFire());

                if (_data.SFSOverlay().vectorB.y == 0)
                {
                    // The animation starts only while vectorB.y is 0. The completion request sets
                    // it to 1, so a later Init with that record skips this branch.
                    GetComponentInChildren<Animator>().SetBool("Play", true);

                    // Only the client whose user id is stored in vectorB.x sends the completion
                    // request, not every client that receives the record.
                    if (_data.SFSOverlay().vectorB.x == SFSManager.main.thisUser.Id)
                    {
                        StartCoroutine(ISendDelayedCompletedRequest());
                    }
                }
                break;
            //Ladder
            case 1102:
                // Screen fractions become pixels; for example, vectorA.x 0.5 on a 1920-wide screen
                // gives x 960. The shared update below repeats the same position and scale.
                transform.position = new Vector3(_data.SFSOverlay().vectorA.x * Screen.width, _data.SFSOverlay().vectorA.y * Screen.height, 0);
                magnetTool.transform.localScale = new Vector3(_data.SFSOverlay().vectorA.z, _data.SFSOverlay().vectorA.z, _data.SFSOverlay().vectorA.z);

                // The lower piece keeps the ladder's x and takes its height from vectorB.x as a
                // fraction of screen height. That is the value OnConfirmObject sends from
                // ConvertPos(posObject).
                posObject.transform.position = new Vector3(_data.SFSOverlay().vectorA.x * Screen.width, _data.SFSOverlay().vectorB.x * Screen.height, posObject.transform.position.z);
            
                SetInfoPanel(SimulationManager.Overlay.LADDER);
                break;
            // Firefighter Crew
            case 1103:
                // The crew manager takes this object. Returning skips both the shared position
                // update and the registration at the end.
                SimulationManager.main.crewManager.SetCrewMember(this);

                SetInfoPanel(SimulationManager.Overlay.FIREMAN_CREW);
                return;
            case 1104:
            case 1105:
                // vectorB.x holds the Z angle that OnConfirmObject sends from magnetTool's
                // eulerAngles.z.
                magnetTool.transform.eulerAngles = new Vector3(0, 0, data.vectorB.x);
                magnet.enabled = true;
                break;
            // Pike Pole
            case 1107:
                // Sound plays only for values strictly between 0 and 35: 20 plays, while 0 or 35
                // stops it. Both sides of & are evaluated.
                if (data.vectorB.x < 35f & data.vectorB.x > 0)
                {
                    GetComponent<AudioSource>().Play();
                }
                else
                {
                    if (GetComponent<AudioSource>().isPlaying)
                        GetComponent<AudioSource>().Stop();
                }
                break;
        }

        //General Updates
        if (data.typeId != 1) transform.position = new Vector3(_data.SFSOverlay().vectorA.x * Screen.width, _data.SFSOverlay().vectorA.y * Screen.height, 0);
        // Every type that reaches here except 1 has just been placed from its vectorA fractions;
        // for example, (0.5, 0.25) on 1920x1080 gives (960, 270). Scale is uniform from vectorA.z,
        // which OnConfirmObject fills from localScale.x.
        magnetTool.transform.localScale = new Vector3(_data.SFSOverlay().vectorA.z, _data.SFSOverlay().vectorA.z, _data.SFSOverlay().vectorA.z);


        // The Contains check keeps repeated Init calls for the same object from adding it twice.
        if (!SimulationManager.main.locOverlaysInScene.Contains(this))
            SimulationManager.main.locOverlaysInScene.Add(this);
    }

    //UI SIDE CHECKS 
    // Objects that need to be controlled
    // Victim
    // Fireman = Can rotate
    // Ladder = Can rotate

    /// <summary>
    /// Uses the manupulator type and the data to rotate in a precise fashion
    /// </summary>
    public void RotateObject()
    {
        // Victims rotate by swapping images. All current images are hidden, the arrays are filled
        // if empty, and then the image at sliderRotator is shown, so the slider value must be
        // below the image count.
        if (isVictim)
        {
            DisableVictimImage();

            if (victimParents.Length == 0)
            {
                SetVictimParentsArray();
            }

            if (victimImages.Length == 0)
            {
                SetVictimImagesArray();
            }

            victimImages[(int)sliderRotator.value].SetActive(true);

            return;
        }

        // The slider angle is negated, so 90 becomes -90 on local Z.
        magnetTool.transform.localEulerAngles = new Vector3(0, 0, sliderRotator.value) * -1f;
    }

    /// <summary>
    /// Scales the transform on the x and y axis to the desired slider value
    /// </summary>
    public void ScaleObject()
    {
        // X and Y take the slider value and Z is set to 0, unlike Init, which sets all three axes
        // from vectorA.z.
        magnetTool.transform.localScale = new Vector3(sliderScaler.value, sliderScaler.value, 0);
    }

    /// <summary>
    /// Moves the Bottom Pieve up and down to the correct value
    /// </summary>
    public void MoveObject()
    {
        if (isVictim)
        {
            // Here sliderPos picks the pose group, so ChangeVictimArray rebuilds the image list
            // from the new group and shows the image at sliderRotator.
            if (victimParents == null || victimParents.Length == 0)
            {
                SetVictimParentsArray();
                SetVictimImagesArray();
            }

            ChangeVictimArray();

            return;
        }

        // Only local Y follows the slider; X and Z are reset to 0.
        posObject.transform.localPosition = new Vector3(0, sliderPos.value, 0);
    }

    #region PreCheck
    //CARRYING SIDE CHECKS
    // Objects that need to be callable
    // Victim (Stretchy Bar)
    // Hoses 
    // Ladders

    /// <summary>
    /// Submits ladder as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpLadder()
    {
        // Only one item can be carried. If carryHelper holds anything, this user alone gets a
        // direct message and no request is sent.
        if (carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you're carrying before picking up another.");
            return;
        }

        // The server is asked to attach the overlay to this user. The record is then updated with
        // vectorA zeroed and this user's id in vectorB.x, which SetInfoPanel reads as the owner
        // for hoses.
        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0));

        // Local carry state changes only after both requests are sent.
        carryHelper.PickUpLadder();
    }

    /// <summary>
    /// Submits hose 1 as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpFireHose1()
    {
        if (carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you are carrying before picking up another.");
            return;
        }

        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0));


        // Same request pair as the ladder; the two hose pick-ups differ only in this carry helper
        // call.
        carryHelper.PickUpFireHose1();
    }

    /// <summary>
    /// Submits hose 2 as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpFireHose2()
    {
        if(carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you are carrying before picking up another.");
            return;
        }

        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0));

        carryHelper.PickUpFireHose2();
    }

    /// <summary>
    /// Submits victim 1 as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpVictim1()
    {
        if (carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you are carrying before picking up another.");
            return;
        }

        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0));

        // The victim's scale, group and image slider values are handed to the carry helper before
        // the pick-up call.
        carryHelper.sliderDepthPosRot = new Vector3(sliderScaler.value, sliderPos.value, sliderRotator.value);
        carryHelper.PickUpVictim1();
    }

    /// <summary>
    /// Submits victim 2 as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpVictim2()
    {
        if (carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you are carrying before picking up another.");
            return;
        }

        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0));

        carryHelper.sliderDepthPosRot = new Vector3(sliderScaler.value, sliderPos.value, sliderRotator.value);
        carryHelper.PickUpVictim2();
    }

    /// <summary>
    /// Submits victim 3 as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpVictim3()
    {
        if (carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you are carrying before picking up another.");
            return;
        }

        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0));

        carryHelper.sliderDepthPosRot = new Vector3(sliderScaler.value, sliderPos.value, sliderRotator.value);
        carryHelper.PickUpVictim3();
    }

    /// <summary>
    /// Submits victim 4 as being carried by this person else tells the user theyre already carrying something
    /// </summary>
    public void OnPickUpVictim4()
    {
        if (carryHelper.equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(new List<int> { SFSManager.main.thisUser.Id }, "Please SET DOWN the object you are carrying before picking up another.");
            return;
        }

        SFSManager.main.SFSRequest_OverlaySetLocationToPlayer(data.instanceId, SFSManager.main.thisUser.Id);
        // Unlike the other pick-ups, this sends -1 in vectorB.z, which Init's type-6 case treats
        // as the signal to skip its audio.
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, -1));

        carryHelper.sliderDepthPosRot = new Vector3(sliderScaler.value, sliderPos.value, sliderRotator.value);
        carryHelper.PickUpVictim4();
    }
    #endregion

    //CORE STUFF
    /// <summary>
    /// Confirms the object where ever it was placed down
    /// </summary>
    public void OnConfirmObject()
    {
        // An instanceId of 0 marks a local placement. The switch sends a create request, or an
        // update for the cached player overlay. Afterwards this object is destroyed through
        // magnet.gameObject for every type, including 7 and 1103, which send nothing.
        if (data.instanceId == 0)
        {
            switch (data.typeId)
            {
                //Fire Fighter
                case 6:
                    // With no usable cached player overlay, a new loc overlay is created.
                    // Otherwise the player's existing overlay is moved to the current location and
                    // updated with the same vectors.
                    if (UI_ButtonHelper.main.cachedPlayerOverlay == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == "")
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        // vectorA holds the screen-fraction position and scale; vectorB holds
                        // sliderPos and -1 where Init's title lookup expects a user id.
                        SFSManager.main.SFSRequest_OverlayNew(6, "loc", new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, -1f, 0), -1);
                    }
                    else
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);
                        // The cached overlay's own vectorB.z is passed back unchanged.
                        SFSManager.main.SFSRequest_OverlayUpdate(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, -1f, UI_ButtonHelper.main.cachedPlayerOverlay.vectorB.z));
                    }
                    break;
                case 8:
                    if (UI_ButtonHelper.main.cachedPlayerOverlay == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == "")
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        // Victim types store the group and image indices in vectorB, which Init
                        // reads back into sliderPos and sliderRotator.
                        SFSManager.main.SFSRequest_OverlayNew(8, "loc", new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, sliderRotator.value, 0f), -1);
                    }
                    else
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);
                        SFSManager.main.SFSRequest_OverlayUpdate(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, sliderRotator.value, 0f));
                    }
                    break;
                case 9:
                    if (UI_ButtonHelper.main.cachedPlayerOverlay == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == "")
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        SFSManager.main.SFSRequest_OverlayNew(9, "loc", new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, sliderRotator.value, 0f), -1);
                    }
                    else
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);
                        SFSManager.main.SFSRequest_OverlayUpdate(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, sliderRotator.value, 0));
                    }
                    break;
                case 10:
                    if (UI_ButtonHelper.main.cachedPlayerOverlay == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == null || UI_ButtonHelper.main.cachedPlayerOverlay.displayType == "")
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        SFSManager.main.SFSRequest_OverlayNew(10, "loc", new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, sliderRotator.value, 0), -1);
                    }
                    else
                    {
                        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                        SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);
                        SFSManager.main.SFSRequest_OverlayUpdate(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(sliderPos.value, sliderRotator.value, 0));
                    }
                    break;
                //Ladder
                case 1102:
                    // The ladder always reuses the cached player overlay, moved to the current
                    // location, instead of creating one.
                    SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);

                    convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                    // posObject's height as a screen fraction goes in vectorB.x, and this user's
                    // id goes in vectorB.y, which the ladder title reads.
                    var convertedPos2 = ConvertPos(posObject.transform).y;
                    SFSManager.main.SFSRequest_OverlayUpdate(UI_ButtonHelper.main.cachedPlayerOverlay.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(convertedPos2, (float)SFSManager.main.GetThisUserId(), 0f));
                    break;


                case 1104:
                    convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                    // The current Z angle is stored in vectorB.x for Init to restore.
                    SFSManager.main.SFSRequest_OverlayNew(1104, "loc", new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(magnetTool.transform.eulerAngles.z, 0, 0), -1);
                    break;
                case 1105:
                    convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                    SFSManager.main.SFSRequest_OverlayNew(1105, "loc", new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(magnetTool.transform.eulerAngles.z, 0, 0), -1);
                    break;

                //Fire Light
                case 7:
                    break;
                //Firefigher Crew
                case 1103:
                    break;
            }

            //POSTER
            Destroy(magnet.gameObject);
        }
        else
        {
            //UPDATE
            switch (data.typeId)
            {
                //Directed Stream
                case 1104:
                case 1105:
                    // Records already on the server are updated only for directed streams; other
                    // types with a nonzero instanceId do nothing here.
                    convertedPos = ConvertPos(magnetTool.transform.parent.transform);
                    SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, magnetTool.transform.localScale.x), new SFSVector3(magnetTool.transform.eulerAngles.z, 0, 0));
                    break;
            }
        }
    }

    /// <summary>
    /// Removes the object unless it has a instanceId greater than 0
    /// </summary>
    public void OnRemoveObject()
    {
        // A local placement is only destroyed here. Records with an id get a remove request, and
        // this object is left in place.
        if(data.instanceId == 0)
        {
            // The cached player overlay is dropped from plyOverlaysInScene and the cache is
            // cleared.
            if(UI_ButtonHelper.main.cachedPlayerOverlay != null)
            {
                //This needs to be removed for the sim to properly work with ply overlays
                foreach (var item in SimulationManager.main.plyOverlaysInScene)
                {
                    if(item.instanceId == UI_ButtonHelper.main.cachedPlayerOverlay.instanceId)
                    {
                        // The break is needed because the collection was just modified inside its
                        // own foreach.
                        SimulationManager.main.plyOverlaysInScene.Remove(item);
                        UI_ButtonHelper.main.cachedPlayerOverlay = null;
                        break;
                    }
                }
            }

            Destroy(gameObject);
            return;
        }

        SFSManager.main.SFSRequest_OverlayRemove(data.instanceId);
    }


    //VICTIM IMG HANDLING 

    /// <summary>
    /// Cauptures the victims image parents so the correct pose can be displayed
    /// </summary>
    public void SetVictimParentsArray()
    {
        // Every direct child of magnetTool becomes a pose group, in hierarchy order.
        victimParents = new GameObject[magnetTool.transform.childCount];

        for (int i = 0; i < victimParents.Length; i++)
        {
            victimParents[i] = magnetTool.transform.GetChild(i).gameObject;
        }
    }

    public void SetVictimImagesArray()
    {
        // The group index is sliderPos truncated to int and must be within victimParents; each
        // child of that group becomes one pose image.
        victimImages = new GameObject[victimParents[(int)sliderPos.value].gameObject.transform.childCount];

        for (int i = 0; i < victimImages.Length; i++)
        {
            victimImages[i] = victimParents[(int)sliderPos.value].transform.GetChild(i).gameObject;
        }
    }

    /// <summary>
    /// Has the correct sliders values displaye the controlled victims desired position
    /// </summary>
    public void ChangeVictimArray()
    {
        // Old images are hidden before the list is replaced; otherwise images of the previously
        // chosen group would stay visible. For example, sliderPos 1 and sliderRotator 2 show the
        // third child of magnetTool's second child.
        DisableVictimImage();
        SetVictimImagesArray();

        victimImages[(int)sliderRotator.value].SetActive(true);
    }

    /// <summary>
    /// Disables the active victim image
    /// </summary>
    public void DisableVictimImage()
    {
        // Only images in the current list are hidden.
        foreach (var item in victimImages)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Changes the object info panel based on overlay value
    /// </summary>
    /// <param name="_overlay"></param>
    public void SetInfoPanel(SimulationManager.Overlay _overlay)
    {
        // Each case shows the callsign of the user id held in one vector component: vectorB.y for
        // firefighters and ladders, and vectorB.x for hoses and crew. If no user has that id, the
        // title is left unchanged.
        switch (_overlay)
        {
            case SimulationManager.Overlay.VICTIM_FIREFIGHTER:
                // An id of -1 is skipped before any lookup.
                if(data.vectorB.y != -1 && SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.y) != null)
                    infoTitle.text = SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.y)?.GetVariable(SFSUserVariables.CALLSIGN)?.GetStringValue();
                
                break;
            case SimulationManager.Overlay.HOSE_1:
                if (SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.x) != null)
                    infoTitle.text = SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.x)?.GetVariable(SFSUserVariables.CALLSIGN)?.GetStringValue() + "'s Hose";
                
                break;
            case SimulationManager.Overlay.HOSE_2:
                if (SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.x) != null)
                    infoTitle.text = SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.x)?.GetVariable(SFSUserVariables.CALLSIGN)?.GetStringValue() + "'s Hose";

                break;
            case SimulationManager.Overlay.LADDER:
                if(SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.y) != null)
                    infoTitle.text = SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.y).GetVariable(SFSUserVariables.CALLSIGN).GetStringValue() + "'s Ladder";
                break;

            case SimulationManager.Overlay.FIREMAN_CREW:
                if (SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.x) != null)
                {
                    var callsign = SFSManager.main.GetUserByID((int)data.SFSOverlay().vectorB.x)?.GetVariable(SFSUserVariables.CALLSIGN)?.GetStringValue();
                    infoTitle.text = callsign;
                    // For crew, both the title and the separate callsign label are set.
                    callsignText.text = callsign;
                }
                break;
        }
    }

    /// <summary>
    /// Checks for ceiling fire flashover
    /// </summary>
    /// <returns></returns>
    public bool CheckForCeilingFire()
    {
        // Returns true as soon as any registered overlay has typeId 1.
        var check = false;

        foreach (var item in SimulationManager.main.locOverlaysInScene)
        {
            if (item.data.typeId == 1)
                return check = true;
        }

        return check;
    }

    /// <summary>
    /// Sets the custom ui icon image
    /// </summary>
    /// <param name="_iconId"></param>
    public void SetIconImage(int _iconId)
    {
        // Basically this turns off all set icon images inside the magnet tool for each UI button
        foreach (var item in iconImages)
        {
            // All icons are hidden first, so an id with no case leaves none shown.
            if (item.activeSelf == true)
                item.SetActive(false);
        }

        // Ids map to fixed slots: 1102 to 0, 8 to 3, 9 to 4, 10 to 5, and 6 to 6. Hose ids show no
        // icon but assign the hose to the crew member at crewIndex.
        switch (_iconId)
        {
            case 6:
                iconImages[6].SetActive(true);
                break;
            case 134:
                if (crewIndex != -1)
                    SimulationManager.main.crewManager.SetFireHoseByCrewIndex(SimulationManager.Overlay.HOSE_1, crewIndex);
                break;
            case 212:
                if (crewIndex != -1)
                    SimulationManager.main.crewManager.SetFireHoseByCrewIndex(SimulationManager.Overlay.HOSE_2, crewIndex);
                break;
            case 8:
                iconImages[3].SetActive(true);
                break;
            case 9:
                iconImages[4].SetActive(true);
                break;
            case 10:
                iconImages[5].SetActive(true);
                break;
            case 1102:
                iconImages[0].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Converts the parent transform to a percentage of the screen width and height
    /// </summary>
    /// <param name="_transform"></param>
    /// <returns></returns>
    public Vector2 ConvertPos(Transform _transform)
    {
        // This is the inverse of the placement in Init: pixels divided by screen size, so (960,
        // 270) on 1920x1080 gives (0.5, 0.25).
        var x = _transform.position.x / Screen.width;
        var y = _transform.position.y / Screen.height;

        return new Vector2(x, y);
    }

    IEnumerator IDelayedCheckForFire()
    {
        yield return new WaitForSeconds(0.1f);

        // The particle system is only switched on here, never off.
        if (CheckForCeilingFire())
        {
            pfxsystem.SetActive(true);
        }
    }

    IEnumerator ISendDelayedCompletedRequest()
    {
        // After 16 seconds the record is updated with scale 1 and vectorB.y set to 1, which stops
        // Init from restarting the animation; vectorB.x keeps this user's id.
        yield return new WaitForSeconds(16f);

        convertedPos = ConvertPos(magnetTool.transform.parent.transform);
        SFSManager.main.SFSRequest_OverlayUpdate(data.instanceId, new SFSVector3(convertedPos.x, convertedPos.y, 1f), new SFSVector3(SFSManager.main.GetThisUserId(), 1f, 0f));
    }
}
