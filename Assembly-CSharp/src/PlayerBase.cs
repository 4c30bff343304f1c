/*
 * Holds one player's state as a Unity component and publishes the local player's copy to a
 * SmartFoxServer room as user variables. The update methods and property setters only store values
 * in private fields, and nothing goes over the network until SendData runs. SendData clears the
 * shared userVariables list, wraps the stored values in new SFSUserVariable objects and sends them
 * together in one SetUserVariablesRequest. SetAvatar spawns the visible model and its nameplate
 * under this object, using whatever names are stored at that moment. A patient inventory keeps
 * per-triage-colour counters beside a list of PatientBase objects, and PickupPatient and
 * RemovePatientFromInventory change both together.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

/// <summary>
/// This is the Player Class -- it contains all the variables and functions of a player we use across all Civil Unrest scripts.
/// </summary>
public class PlayerBase : MonoBehaviour, IPlayer
{
    /// <summary>
    /// Serialized so it shows in the Inspector; SetAvatar overwrites it with the spawned copy of
    /// the avatar prefab, the same object the private avatar field holds.
    /// </summary>
    [SerializeField] protected GameObject thisAvatar;
    // Player Base Stats
    public int GunHandIndex { get { return gunHandIndex; } set { gunHandIndex = value; } }
    public Color GunBrush { get { return gunBrush; } set { gunBrush = value; } }
    public Color HeadBrush { get { return headBrush; } set { headBrush = value; } }
    public Vector3 MainCamPos { get { return mainCamPos; } set { mainCamPos = value; } }
    public Quaternion MainCamRot { get { return mainCamRot; } set { mainCamRot = value; } }
    public Transform Head { get { return head; } set { head = value; } }
    public Transform RightHand { get { return rightHand; } set { rightHand = value; } }
    public Transform LeftHand { get { return leftHand; } set { leftHand = value; } }
    public Transform RightFoot { get { return rightFoot; } set { rightFoot = value; } }
    public Transform LeftFoot { get { return leftFoot; } set { leftFoot = value; } }
    public Transform HeadOffset { get { return headOffset; } set { headOffset = value; } }
    public Transform RightHandOffset { get { return rightHandOffset; } set { rightHandOffset = value; } }
    public Transform LeftHandOffset { get { return leftHandOffset; } set { leftHandOffset = value; } }
    public Transform RightFootOffset { get { return rightFootOffset; } set { rightFootOffset = value; } }
    public Transform LeftFootOffset { get { return leftFootOffset; } set { leftFootOffset = value; } }
    public List<string> LeftFingersTarget { get { return leftFingersTarget; } set { leftFingersTarget = value; } }
    public List<string> RightFingersTarget { get { return rightFingersTarget; } set { rightFingersTarget = value; } }
    /// <summary>
    /// Backed by avatarScale, which starts at Vector3.one and is sent as "scl" in SteamVR mode.
    /// </summary>
    public Vector3 Scale { get { return avatarScale; } set { avatarScale = value; } }
    public bool GunActive { get { return gunActive; } set { gunActive = value; } }
    public bool GunTracker { get { return gunTracker; } set { gunTracker = value; } }
    public bool HandsUp { get { return handsUp; } set { handsUp = value; } }
    /// <summary>
    /// Exposes the quaternion gunRotation, not the integer gunrotation behind GunRotation; SendData
    /// sends this one as Euler angles under "gRot" in SteamVR mode only.
    /// </summary>
    public Quaternion GunTrackerRotation { get { return gunRotation; } set { gunRotation = value; } }

    //Private Stats
    private int id = 0;
    /// <summary>
    /// Starts at the top of the 2..4 range that the CurrentHealth setter keeps; UpdatePlayerHealth
    /// writes this field directly without that limit.
    /// </summary>
    private int currenthealth = 4;
    // We need these to keep track of name incase we have overhead spawn delays - or in other situations where we query the db for some info 
    private string playerName = "";
    private string guestName = "";
    private string lastName = "";
    private int avatarIndex = 0;
    private GameObject avatar;
    private Animation anim;
    private string currentAnimation = "";
    private SFSUser user;
    private List<UserVariable> userVariables = new List<UserVariable>();
    private Vector3 position = Vector3.zero;
    private Quaternion rotation = Quaternion.identity;

    private Vector3 gunposition = Vector3.zero;
    private Quaternion gunRotation = Quaternion.identity;
    /// <summary>
    /// Integer gun rotation sent as "grx" on every SendData, separate from the quaternion
    /// gunRotation above.
    /// </summary>
    private int gunrotation = 0;
    /// <summary>
    /// Only SetVisible changes this; IsVisible has no setter.
    /// </summary>
    private bool isVisible = true;
    private bool inSimulation = false;
    private Vector3 Localposition = Vector3.zero;
    private Vector3 LocalGunposition = Vector3.zero;
    private bool godMode = false;
    private int patientsWhite = 0;
    private int patientsBlack = 0;
    private int patientsRed = 0;
    private int patientsYellow = 0;
    private int patientsGreen = 0;
    /// <summary>
    /// Holds the patient objects themselves; the five counters above are kept in step with this
    /// list by PickupPatient and RemovePatientFromInventory.
    /// </summary>
    private List<PatientBase> patients = new List<PatientBase>();

    private Vector3 mainCamPos;
    private Quaternion mainCamRot;

    private Transform head;
    private Transform rightHand;
    private Transform leftHand;
    private Transform rightFoot;
    private Transform leftFoot;

    private Transform headOffset;
    private Transform rightHandOffset;
    private Transform leftHandOffset;
    private Transform rightFootOffset;
    private Transform leftFootOffset;

    private Vector3 avatarScale = Vector3.one;

    private Color gunBrush = Color.white;
    private Color headBrush = Color.black;

    /// <summary>
    /// Five entries per hand, each sent as a UTF string in an SFSArray under "lft" or "rft" when
    /// Global.SteamVR is set.
    /// </summary>
    private List<string> leftFingersTarget = new List<string> { "", "", "", "", "" };
    private List<string> rightFingersTarget = new List<string> { "", "", "", "", "" };

    private bool gunActive = true;
    private bool gunTracker = false;
    private bool handsUp = false;

    /// <summary>
    /// -1 is the starting value; nothing in this class changes it except the GunHandIndex setter.
    /// </summary>
    private int gunHandIndex = -1;

    //MMO SFS Variable References
    private SFSUserVariable simVar;
    /// <summary>
    /// SendData replaces each of these variables with a new instance on every call; they are kept
    /// as fields between calls but are not read anywhere else in this class.
    /// </summary>
    private SFSUserVariable idVar;
    private SFSUserVariable healthVar;
    private SFSUserVariable nameVar;
    private SFSUserVariable lastNameVar;
    private SFSUserVariable avatarVar;
    private SFSUserVariable playerTypeVar;
    private SFSUserVariable animVar;

    private SFSUserVariable posx;
    private SFSUserVariable posy;
    private SFSUserVariable posz;

    private SFSUserVariable rotx;
    private SFSUserVariable roty;
    private SFSUserVariable rotz;

    private SFSUserVariable gposx;
    private SFSUserVariable gposy;
    private SFSUserVariable gposz;

    private SFSUserVariable grotx;

    private SFSUserVariable visibleVar;

    private SFSUserVariable white;
    private SFSUserVariable black;
    private SFSUserVariable red;
    private SFSUserVariable yellow;
    private SFSUserVariable green;

    private SFSUserVariable lposx;
    private SFSUserVariable lposy;
    private SFSUserVariable lposz;

    private SFSUserVariable lgposx;
    private SFSUserVariable lgposy;
    private SFSUserVariable lgposz;

    private SFSUserVariable gmVar;

    /// <summary>
    /// VRIKTargetSFSArray packs the head and hand transforms into an array for the "vr" variable;
    /// the offsets go into the same kind of array as "vro".
    /// </summary>
    private VRIKTargetSFSArray vrArray;
    private SFSUserVariable vr;

    private VRIKTargetSFSArray vrOffsetArray;
    private SFSUserVariable vrOffset;

    private SFSUserVariable scl;

    private SFSVector3 gunPos;
    private SFSVector3 gunRot;
    private SFSUserVariable gPos;
    private SFSUserVariable gRot;
    private SFSUserVariable gTra;

    private SFSUserVariable ght;

    private SFSUserVariable lft;
    private SFSUserVariable rft;

    private SFSVector3 camPos;
    private SFSVector3 camRot;
    private SFSUserVariable cmp;
    private SFSUserVariable cmr;

    private SFSVector3 gunColor;
    private SFSVector3 headColor;

    private SFSUserVariable gclr;
    private SFSUserVariable hclr;

    private SFSUserVariable gv;
    private SFSUserVariable hu;

    /// <summary>
    /// The index is stored even when avatar is null, in which case nothing is spawned and the
    /// avatar, anim and thisAvatar fields keep their old values.
    /// </summary>
    public void SetAvatar(int index, GameObject avatar, GameObject nameplate)
    {
        avatarIndex = index;
        if (avatar != null)
        {
            GameObject av = Instantiate(avatar);
            // Assigning parent keeps the world pose, so the next two lines snap the copy onto this
            // object's position and rotation.
            av.transform.parent = this.transform;
            av.transform.position = this.transform.position;
            av.transform.rotation = this.transform.rotation;

            // Spawn Overhead and update name.
            GameObject nm = Instantiate(nameplate);
            // Passing false keeps the nameplate prefab's local offset, so it sits relative to the
            // avatar instead of staying at its own world position.
            nm.transform.SetParent(av.transform, false);
            // The text is written once at spawn, so PlayerName and LastName must be set before
            // this call. With "Ana" and an empty last name the plate reads "Ana " with a trailing
            // space.
            nm.GetComponent<TextMeshPro>().text = playerName + " " + lastName;

            this.avatar = av;
            // Searches the spawned avatar and its children for the legacy Animation component; it
            // is null if the model has none.
            anim = av.GetComponentInChildren<Animation>();
            thisAvatar = av;
        }
    }

    /// <summary>
    /// Leaves rightFoot and leftFoot unchanged. SendData packs only the head and hands into "vr",
    /// so foot targets are stored but never sent.
    /// </summary>
    public void VRTargetUpdate(Transform headTrans, Transform rightHandTrans, Transform leftHandTrans)
    {
        head = headTrans;
        rightHand = rightHandTrans;
        leftHand = leftHandTrans;
    }

    public void VRTargetUpdate(Transform headTrans, Transform rightHandTrans, Transform leftHandTrans, Transform rightFootTrans, Transform leftFootTrans)
    {
        head = headTrans;
        rightHand = rightHandTrans;
        leftHand = leftHandTrans;

        rightFoot = rightFootTrans;
        leftFoot = leftFootTrans;
    }

    public void VROffsetUpdate(Transform headTrans, Transform rightHandTrans, Transform leftHandTrans)
    {
        headOffset = headTrans;
        rightHandOffset = rightHandTrans;
        leftHandOffset = leftHandTrans;
    }

    public void AvatarScaleUpdate(Vector3 scale)
    {
        avatarScale = scale;
    }

    public void MoveUpdate(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    public void RotationUpdate(Quaternion rotation)
    {
        this.rotation = rotation;
    }

    /// <summary>
    /// Sets the same rotation field as MoveUpdate, so the local and world move calls overwrite each
    /// other's rotation.
    /// </summary>
    public void LocalMoveUpdate(Vector3 Localposition, Quaternion rotation)
    {
        this.Localposition = Localposition;
        this.rotation = rotation;
    }

    public void GunMoveUpdate(Vector3 gunposition, int gunrotation)
    {
        this.gunposition = gunposition;
        this.gunrotation = gunrotation;
    }

    /// <summary>
    /// Sets the quaternion gunRotation and leaves the integer gunrotation alone; the (Vector3, int)
    /// overload does the reverse.
    /// </summary>
    public void GunMoveUpdate(Transform gunTransform)
    {
        gunposition = gunTransform.position;
        gunRotation = gunTransform.rotation;
    }

    public void LocalGunMoveUpdate(Vector3 LocalGunposition, int gunrotation)
    {
        // Assigns through the LocalGunPosition property, which writes the LocalGunposition field;
        // the parameter has the same name as that field but different casing from the property.
        this.LocalGunPosition = LocalGunposition;
        this.gunrotation = gunrotation;
    }

    public void UpdateGunVisibility(bool state)
    {
        gunActive = state;
    }

    public void UpdateHandsUpAnimation(bool state)
    {
        handsUp = state;
    }

    /// <summary>
    /// Unlike the CurrentHealth setter this keeps any value, so 7 stays 7 here but becomes 4
    /// through the property.
    /// </summary>
    public void UpdatePlayerHealth(int num)
    {
        currenthealth = num;
    }

    public void GodModeUpdate(bool gm)
    {
        godMode = gm;
    }

    public int CurrentHealth
    {
        get
        {
            return currenthealth;
        }
        // The value is first stored, then clamped into 2..4: setting 9 leaves 4, setting 0 or a
        // negative number leaves 2, and 3 is kept as is.
        set
        {
            currenthealth = value;
            if (value > 4)
            {
                currenthealth = 4;
            }
            if (value < 2)
            {
                currenthealth = 2;
            }
        }
    }

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public string PlayerName
    {
        get
        {
            return playerName;
        }
        set
        {
            playerName = value;
        }
    }
    public string GuestName
    {
        get
        {
            return guestName;
        }
        set
        {
            guestName = value;
        }
    }

    public string LastName
    {
        get
        {
            return lastName;
        }
        set
        {
            lastName = value;
        }
    }

    public int AvatarIndex
    {
        get
        {
            return avatarIndex;
        }
    }

    public GameObject Avatar
    {
        get
        {
            return avatar;
        }
        set
        {
            avatar = value;
        }
    }
    public Animation AnimationComponent
    {
        get
        {
            return anim;
        }
        set
        {
            anim = value;
        }
    }
    public string CurrentAnimation
    {
        get
        {
            return currentAnimation;
        }
        set
        {
            currentAnimation = value;
        }
    }

    public SFSUser User
    {
        get
        {
            return user;
        }
        set
        {
            user = value;
        }
    }
    public List<UserVariable> UserVariables
    {
        get
        {
            return userVariables;
        }
        set
        {
            userVariables = value;
        }
    }
    public Vector3 Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }
    public Quaternion Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            rotation = value;
        }
    }

    public Vector3 GunPosition
    {
        get
        {
            return gunposition;
        }
        set
        {
            gunposition = value;
        }
    }

    public int GunRotation
    {
        get
        {
            return gunrotation;
        }
        set
        {
            gunrotation = value;
        }
    }
    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
    }

    public bool InSimulation
    {
        get
        {
            return inSimulation;
        }
        set
        {
            inSimulation = value;
        }
    }

    public int PatientsWhite
    {
        get
        {
            return patientsWhite;
        }
        set
        {
            patientsWhite = value;
        }
    }

    public int PatientsBlack
    {
        get
        {
            return patientsBlack;
        }
        set
        {
            patientsBlack = value;
        }
    }

    public int PatientsRed
    {
        get
        {
            return patientsRed;
        }
        set
        {
            patientsRed = value;
        }
    }

    public int PatientsYellow
    {
        get
        {
            return patientsYellow;
        }
        set
        {
            patientsYellow = value;
        }
    }

    public int PatientsGreen
    {
        get
        {
            return patientsGreen;
        }
        set
        {
            patientsGreen = value;
        }
    }

    public List<PatientBase> PlayerPatientInventory
    {
        get
        {
            return patients;
        }
        set
        {
            patients = value;
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            return Localposition;
        }
        set
        {
            Localposition = value;
        }
    }

    public Vector3 LocalGunPosition
    {
        get
        {
            return LocalGunposition;
        }
        set
        {
            LocalGunposition = value;
        }
    }

    public bool GodMode
    {
        get
        {
            return godMode;
        }
        set
        {
            godMode = value;
        }
    }

    /// <summary>
    ///  Update - stores the head color of the player that is sent over the network.
    /// </summary>
    /// <param name="color"></param>
    public void UpdateHeadColor(UnityEngine.Color color)
    {
        headBrush = color;
    }

    /// <summary>
    /// Update - stores the gunBrush color of the player that is sent over the network.
    /// </summary>
    /// <param name="color"></param>
    public void UpdateGunColor(UnityEngine.Color color)
    {
        gunBrush = color;
    }

    // SEND LOCAL DATA - SFS
    public void SendData()
    {
        // With no SmartFox connection in Global.SFS, nothing is built or sent and the list keeps
        // its previous contents.
        if (Global.SFS != null)
        {
            // The list is reused and is also exposed through UserVariables, so anything added from
            // outside is dropped here before each send.
            userVariables.Clear();
            simVar = new SFSUserVariable("in_sim", inSimulation);
            idVar = new SFSUserVariable("id", id);
            // The health value sent comes from Global.CurHealth, not from this instance's
            // currenthealth field.
            healthVar = new SFSUserVariable("currenthealth", Global.CurHealth);
            nameVar = new SFSUserVariable("name", playerName);
            lastNameVar = new SFSUserVariable("last", lastName);
            avatarVar = new SFSUserVariable("avatar", avatarIndex);
            playerTypeVar = new SFSUserVariable("player_Type", Global.PlayerType);
            animVar = new SFSUserVariable("anim", currentAnimation);

            // SmartFox user variables store doubles, not floats, so each component is cast before
            // wrapping.
            posx = new SFSUserVariable("px", (double)position.x);
            posy = new SFSUserVariable("py", (double)position.y);
            posz = new SFSUserVariable("pz", (double)position.z);

            // Rotation goes out as Euler angles in degrees, which Unity reports in the 0 to 360
            // range, for example a yaw of -90 is sent as 270.
            rotx = new SFSUserVariable("rx", (double)rotation.eulerAngles.x);
            roty = new SFSUserVariable("ry", (double)rotation.eulerAngles.y);
            rotz = new SFSUserVariable("rz", (double)rotation.eulerAngles.z);

            gposx = new SFSUserVariable("gpx", (double)gunposition.x);
            gposy = new SFSUserVariable("gpy", (double)gunposition.y);
            gposz = new SFSUserVariable("gpz", (double)gunposition.z);

            grotx = new SFSUserVariable("grx", gunrotation);

            visibleVar = new SFSUserVariable("visible", isVisible);

            white = new SFSUserVariable("pt_w", patientsWhite);
            black = new SFSUserVariable("pt_b", patientsBlack);
            red = new SFSUserVariable("pt_r", patientsRed);
            yellow = new SFSUserVariable("pt_y", patientsYellow);
            green = new SFSUserVariable("pt_g", patientsGreen);

            lposx = new SFSUserVariable("lpx", (double)Localposition.x);
            lposy = new SFSUserVariable("lpy", (double)Localposition.y);
            lposz = new SFSUserVariable("lpz", (double)Localposition.z);

            lgposx = new SFSUserVariable("lgpx", (double)LocalGunposition.x);
            lgposy = new SFSUserVariable("lgpy", (double)LocalGunposition.y);
            lgposz = new SFSUserVariable("lgpz", (double)LocalGunposition.z);

            gmVar = new SFSUserVariable("godmode", godMode);

            // VR-only data: the IK targets, their offsets, the avatar scale, the gun transform,
            // the tracker flag, the gun hand and the finger targets are sent only when
            // Global.SteamVR is set.
            if (Global.SteamVR)
            {
                vrArray = new VRIKTargetSFSArray(head, rightHand, leftHand);
                vr = new SFSUserVariable("vr", vrArray.GetArray());
                userVariables.Add(vr);

                vrOffsetArray = new VRIKTargetSFSArray(headOffset, rightHandOffset, leftHandOffset);
                vrOffset = new SFSUserVariable("vro", vrOffsetArray.GetArray());
                userVariables.Add(vrOffset);

                scl = new SFSUserVariable("scl", new SFSVector3(avatarScale).GetArray());
                userVariables.Add(scl);

                gunPos = new SFSVector3(gunposition);
                gunRot = new SFSVector3(gunRotation.eulerAngles);

                gPos = new SFSUserVariable("gPos", gunPos.GetArray());
                gRot = new SFSUserVariable("gRot", gunRot.GetArray());
                gTra = new SFSUserVariable("gTra", gunTracker);

                ght = new SFSUserVariable("ght", gunHandIndex);

                userVariables.Add(gPos);
                userVariables.Add(gRot);
                userVariables.Add(gTra);
                userVariables.Add(ght);

                // Strings are added in list order, so a receiver reads finger targets by position
                // from index 0 to 4.
                ISFSArray leftFingers = new SFSArray();
                foreach (string finger in leftFingersTarget)
                {
                    leftFingers.AddUtfString(finger);
                }

                ISFSArray rightFingers = new SFSArray();
                foreach (string finger in rightFingersTarget)
                {
                    rightFingers.AddUtfString(finger);
                }

                lft = new SFSUserVariable("lft", (object)leftFingers);
                rft = new SFSUserVariable("rft", (object)rightFingers);

                userVariables.Add(lft);
                userVariables.Add(rft);
            }

            // Camera pose, gun and head colours, gun visibility and the hands-up flag are sent on
            // every call, in VR mode or not.
            camPos = new SFSVector3(mainCamPos);
            camRot = new SFSVector3(mainCamRot.eulerAngles);

            cmp = new SFSUserVariable("cmp", camPos.GetArray());
            cmr = new SFSUserVariable("cmr", camRot.GetArray());

            gunColor = new SFSVector3(gunBrush);
            headColor = new SFSVector3(headBrush);

            gclr = new SFSUserVariable("gclr", gunColor.GetArray());
            hclr = new SFSUserVariable("hclr", headColor.GetArray());

            gv = new SFSUserVariable("gv", gunActive);
            hu = new SFSUserVariable("hu", handsUp);

            userVariables.Add(cmp);
            userVariables.Add(cmr);
            userVariables.Add(gclr);
            userVariables.Add(hclr);
            userVariables.Add(gv);
            userVariables.Add(hu);

            userVariables.Add(simVar);
            userVariables.Add(idVar);
            userVariables.Add(healthVar);
            userVariables.Add(nameVar);
            userVariables.Add(lastNameVar);
            userVariables.Add(avatarVar);
            userVariables.Add(animVar);

            userVariables.Add(posx);
            userVariables.Add(posy);
            userVariables.Add(posz);

            userVariables.Add(rotx);
            userVariables.Add(roty);
            userVariables.Add(rotz);

            userVariables.Add(gposx);
            userVariables.Add(gposy);
            userVariables.Add(gposz);

            userVariables.Add(grotx);

            userVariables.Add(visibleVar);

            userVariables.Add(white);
            userVariables.Add(black);
            userVariables.Add(red);
            userVariables.Add(yellow);
            userVariables.Add(green);

            userVariables.Add(lposx);
            userVariables.Add(lposy);
            userVariables.Add(lposz);

            userVariables.Add(lgposx);
            userVariables.Add(lgposy);
            userVariables.Add(lgposz);

            userVariables.Add(gmVar);

            // All variables go in a single request, so other clients get them together in one
            // update.
            Global.SFS.Send(new SetUserVariablesRequest(userVariables));
        }
    }

    // Online Functionality

    /// <summary>
    /// Set the visibility of the player - enables or disables all renderers and colliders of the player unless god mode is on.
    /// </summary>
    /// <param name="visible"></param>
    public void SetVisible(bool visible)
    {
        // The flag is stored even in god mode, but renderers and colliders are only changed when
        // godMode is false.
        isVisible = visible;
        if (godMode == false)
        {
            // GetComponentsInChildren also returns components on this object itself but skips
            // inactive children, so objects that are disabled now keep their current enabled
            // state.
            Renderer[] children = GetComponentsInChildren<Renderer>();
            Collider[] childCols = GetComponentsInChildren<Collider>();
            for (int i = 0; i < children.Length; i++)
            {
                children[i].enabled = visible;
            }
            for (int i = 0; i < childCols.Length; i++)
            {
                childCols[i].enabled = visible;
            }
        }
    }

    public void GodModeToggle(bool gm)
    {
        // Hides every renderer while gm is true and shows them again when it is false; colliders
        // and the godMode field are left unchanged, so GodModeUpdate must be called separately.
        Component[] children = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in children)
        {
            rend.enabled = !gm;
        }

        Debug.Log(gm.ToString() + " playerbase");
    }

    // Patients related Player Class Functionality
    public void PickupPatient(PatientBase p)
    {
        // The renderer is looked up once and cached on the patient; updateWhenOffscreen makes
        // Unity keep updating the skinned mesh bounds while it is out of view.
        if (p.SKMeshRenderer == null)
        {
            p.SKMeshRenderer = p.GetComponentInChildren<SkinnedMeshRenderer>();
            p.SKMeshRenderer.updateWhenOffscreen = true;
        }

        // Triage levels map to counters as -1 white, 0 black, 1 red, 2 yellow and 3 green; any
        // other level is added to the list without changing a counter.
        if (p.TriageLevel == -1)
        {
            patientsWhite++;
        }

        if (p.TriageLevel == 0)
        {
            patientsBlack++;
        }

        if (p.TriageLevel == 1)
        {
            patientsRed++;
        }

        if (p.TriageLevel == 2)
        {
            patientsYellow++;
        }

        if (p.TriageLevel == 3)
        {
            patientsGreen++;
        }

        // No PatientExists check is made here, so picking up the same patient twice adds it twice
        // and raises its counter twice.
        patients.Add(p);
    }
    public void RemovePatientFromInventory(PatientBase p)
    {
        // The counter drops even when the patient is not in the list, and DBCheckDropInt stops it
        // below zero, for example 0 becomes -1 and then 0.
        if (p.TriageLevel == -1)
        {
            patientsWhite--;
            patientsWhite = DBCheckDropInt(patientsWhite);
        }

        if (p.TriageLevel == 0)
        {
            patientsBlack--;
            patientsBlack = DBCheckDropInt(patientsBlack);
        }

        if (p.TriageLevel == 1)
        {
            patientsRed--;
            patientsRed = DBCheckDropInt(patientsRed);
        }

        if (p.TriageLevel == 2)
        {
            patientsYellow--;
            patientsYellow = DBCheckDropInt(patientsYellow);
        }

        if (p.TriageLevel == 3)
        {
            patientsGreen--;
            patientsGreen = DBCheckDropInt(patientsGreen);
        }

        // Looks the patient up by Id, so the entry removed is the first stored object with that
        // Id, even if it is a different instance from p.
        if (PatientExists(p.Id))
        {
            PatientBase pat = GetPatientById(p.Id);
            patients.Remove(pat);
        }
    }

    /// <summary>
    /// Clamps negative counts to zero and returns other values unchanged, for example -1 gives 0
    /// and 3 gives 3.
    /// </summary>
    private int DBCheckDropInt(int num)
    {
        if (num < 0)
        {
            num = 0;
        }
        return num;
    }
    /// <summary>
    /// Check if a patient exists in a players inventory - gets called by patients on click - if not in inventory then it is a valid touch to pickup the patient!
    /// </summary>
    public bool PatientExists(int id)
    {
        // Compares Ids only, so a different PatientBase object with the same Id counts as present.
        return patients.Exists(x => x.Id == id);
    }

    private PatientBase GetPatientById(int id)
    {
        return patients.Find(x => x.Id == id);
    }

    /// <summary>
    /// DEBUG FUNCTION - for debug menu - allow you to set the inventory to valid drop off locations, and check if things are working
    /// </summary>
    public void DEBUG_SetPatientInventoryIsPickUp(bool condition)
    {
        // Each patient's IsPickUp flag is set and then passed to PickupStatusMonitor.MonitorPickup
        // one by one, in list order.
        foreach (PatientBase p in patients)
        {
            p.IsPickUp = condition;
            PickupStatusMonitor.MonitorPickup(p);
        }
        Debug.Log("Patients in inventory IsPickUp set to " + condition.ToString());
    }
}
