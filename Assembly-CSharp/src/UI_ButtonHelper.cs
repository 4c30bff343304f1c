/*
 * Drives one player's on-screen simulation controls: it wires the menu and tool buttons, slides
 * the bottom, left and admin menus through an Animator so opening one closes the others, and turns
 * tool clicks into SFSManager requests. Start runs SetRefs, which finds scene objects by name and
 * reads delay room variables, then SetListeners, then opens the bottom menu. Hose and SCBA clicks
 * share one timed-task slot: a coroutine shows a countdown screen that Update ticks down, then
 * sends the pickup or refill request. Overlays from server data arrive through SetOverlay, which
 * instantiates the matching magnet prefab on the magnet board. The admin side drops victim and
 * hose magnets directly and can end the simulation behind a confirmation toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine.SceneManagement;

public class UI_ButtonHelper : MonoBehaviour
{
    /// <summary>
    /// Set in SetRefs to the first instance; the hose drop handlers read cachedPlayerOverlay
    /// through it.
    /// </summary>
    [Header("Singleton")]
    public static UI_ButtonHelper main;

    /// <summary>
    /// Decides in SetRefs and SetListeners whether the admin menu button is looked up and wired or
    /// its pivot is hidden, so it must be set before Start runs.
    /// </summary>
    [Header("Public Variables")]
    public bool isAdmin;

    [Header("Animators")]
    [SerializeField] private Animator anim;
    [SerializeField] private UI_AnimationController uiAnimCon;
    [SerializeField] private UI_CarryingHelper carryingHelper;
    public SCBAMask scbaMask;

    [Header("Menu Buttons")]
    [SerializeField] private Button menuBottom;
    [SerializeField] private Button menuLeft;
    [SerializeField] private Button menuAdmin;

    /// <summary>
    /// Open state of each sliding menu, mirrored into Animator bools of the same names; the toggle
    /// methods flip these and close the other two whenever one opens.
    /// </summary>
    [Header("Menu Bools")]
    [SerializeField] private bool isBottomShowing;
    [SerializeField] private bool isLeftShowing;
    [SerializeField] private bool isAdminShowing;

    /// <summary>
    /// isPikePoleEquipped is set by the pike pole button, and nothing in this class clears it;
    /// isPikePoleInHand is set by the use button and cleared after the next left press places the
    /// pole. Update places a pole only when both are true.
    /// </summary>
    [Header("Other Variables")]
    [SerializeField] private bool isPikePoleEquipped;
    [SerializeField] private bool isPikePoleInHand;

    [Header("Room Buttons")]
    [SerializeField] private Button room1;
    [SerializeField] private Button room2;
    [SerializeField] private Button room3;
    [SerializeField] private Button room4;
    [SerializeField] private Button room5;
    [SerializeField] private Button room6;

    [Header("Navigation Buttons")]
    [SerializeField] private Button north;
    [SerializeField] private Button south;
    [SerializeField] private Button east;
    [SerializeField] private Button west;
    [SerializeField] private Button up;
    [SerializeField] private Button down;

    [Header("User Buttons")]
    [SerializeField] private Button pikePole;
    [SerializeField] private Button ladder;
    [SerializeField] private Button hose1;
    [SerializeField] private Button hose2;
    [SerializeField] private Button scba;

    [Header("User UI Buttons")]
    [SerializeField] private Button pikePoleUse;
    [SerializeField] private Button scbaToggle;
    [SerializeField] private Image pikePoleUseImage;
    [SerializeField] private Image scbaToggleImage;

    [Header("Admin Buttons")]
    [SerializeField] private Button aHose1;
    [SerializeField] private Button aHose2;

    [Header("Canvases")]
    public Transform magnetBoard;
    [SerializeField] private GameObject menuVictim;
    [SerializeField] private GameObject menuFire;
    [SerializeField] private GameObject menuPlayers;
    [SerializeField] private GameObject toolSCBA;

    [Header("User Magnet/Tools Prefabs List")]
    [SerializeField] private GameObject magnetPikePole;
    [SerializeField] private GameObject magnetLadder;
    [SerializeField] private GameObject magnetFireHose1;
    [SerializeField] private GameObject magnetFireHose2;
    public GameObject toolFireHose1;
    public GameObject toolFireHose2;
    public GameObject magnetCeilingFire;
    public GameObject magnetCrewMember;

    /// <summary>
    /// Four carried-victim icons, filled in SetRefs from the first four children of
    /// Canvas_Carrying; entries 0 to 3 are hidden by OnDropVictim1clicked through
    /// OnDropVictim4clicked respectively.
    /// </summary>
    [Header("Victim Carrying Array List")]
    public GameObject[] carryVictims = new GameObject[4];

    [Header("Admin Magnet Prefabs List")]
    [SerializeField] private GameObject magnetAdminFireHose1;
    [SerializeField] private GameObject magnetAdminFireHose2;
    [SerializeField] private GameObject magnetVictim1;
    [SerializeField] private GameObject magnetVictim2;
    [SerializeField] private GameObject magnetVictim3;
    [SerializeField] private GameObject magnetVictim4;
    [SerializeField] private GameObject magnetSCBA;

    /// <summary>
    /// The two delays are durations in seconds derived from room variables. timedTaskTimer is the
    /// live countdown that Update decrements while the task screen is active, and
    /// timedTaskCoroutine holds the running task so that only one can run at a time.
    /// </summary>
    [Header("Timed Tasks")]
    [SerializeField] private GameObject timedTaskScreen;
    [SerializeField] private float scbaRefillTaskTimer;
    [SerializeField] private float hoseUnloadTaskTimer;
    [SerializeField] private float timedTaskTimer;
    [SerializeField] private TextMeshProUGUI countdownText;
    [SerializeField] private Coroutine timedTaskCoroutine;

    [Header("Direct Message Content")]
    [SerializeField] private GameObject messageScreen;
    [SerializeField] private TextMeshProUGUI messageContent;

    /// <summary>
    /// Read by the hose drop handlers for its instanceId; nothing in this class assigns it.
    /// </summary>
    [Header("SFS Data")]
    public SFSOverlay cachedPlayerOverlay;

    /// <summary>
    /// Confirmation toggles that arm the end-simulation and mayday buttons; OnEndSimToggleChanged
    /// and OnMaydayToggleChanged recolour the buttons from them.
    /// </summary>
    public Toggle EndSimulationToggle;
    public Toggle ConfirmUnitMaydayToggle;

    public Button EndSimButton;
    public Button MaydayButton;

    #region Initialization

    /// <summary>
    /// Claims the singleton, then caches components and scene objects by name. GameObject.Find
    /// returns only active objects, so these lookups must run while the named objects are active
    /// and before anything here deactivates them.
    /// </summary>
    private void SetRefs()
    {
        if (main == null)
        {
            main = this;
        }
        else
        {
            Destroy(this);
        }

        // scbaMask has to be found before toolSCBA is taken from its GameObject.
        anim = GetComponent<Animator>();
        uiAnimCon = GetComponent<UI_AnimationController>();
        carryingHelper = FindObjectOfType<UI_CarryingHelper>();
        scbaMask = FindObjectOfType<SCBAMask>();
        toolSCBA = scbaMask.gameObject;

        magnetBoard = transform.Find("_Canvas_MagnetBoard_");

        menuVictim = transform.Find("_Canvas_Menus_").transform.Find("MenuOverlays").gameObject;
        menuFire = transform.Find("_Canvas_Menus_").transform.Find("MenuFire").gameObject;
        menuPlayers = transform.Find("_Canvas_Menus_").transform.Find("MenuPlayers").gameObject;

        // Unity calls Awake only on active objects, so these menu managers are initialised
        // explicitly here before the admin toggle shows or hides their panels.
        menuPlayers.GetComponent<PlayerMenuManager>().Awake();
        menuFire.GetComponent<FireMenuManager>().Awake();

        // Non-admin players lose the whole admin pivot. For them menuAdmin stays unset, which is
        // why SetListeners checks isAdmin before wiring it.
        if (isAdmin)
        {
            menuAdmin = GameObject.Find("MenuButtonAdmin").GetComponent<Button>();
        }
        else
        {
            GameObject.Find("_MenuAdminPivot_").SetActive(false);
        }

        menuBottom = GameObject.Find("MenuButtonBottom").GetComponent<Button>();
        menuLeft = GameObject.Find("MenuButtonLeft").GetComponent<Button>();

        // Left Menu Refs

        room1 = GameObject.Find("Button_Room (1)").GetComponent<Button>();
        room2 = GameObject.Find("Button_Room (2)").GetComponent<Button>();
        room3 = GameObject.Find("Button_Room (3)").GetComponent<Button>();
        room4 = GameObject.Find("Button_Room (4)").GetComponent<Button>();
        room5 = GameObject.Find("Button_Room (5)").GetComponent<Button>();
        room6 = GameObject.Find("Button_Room (6)").GetComponent<Button>();

        north = GameObject.Find("Button_Forward").GetComponent<Button>();
        south = GameObject.Find("Button_Back").GetComponent<Button>();
        east = GameObject.Find("Button_Right").GetComponent<Button>();
        west = GameObject.Find("Button_Left").GetComponent<Button>();
        up = GameObject.Find("Button_Up").GetComponent<Button>();
        down = GameObject.Find("Button_Down").GetComponent<Button>();

        // Bottom Menu Refs

        pikePole = GameObject.Find("Button_PikePole").GetComponent<Button>();
        ladder = GameObject.Find("Button_Ladder").GetComponent<Button>();
        hose1 = GameObject.Find("Button_Hose1").GetComponent<Button>();
        hose2 = GameObject.Find("Button_Hose2").GetComponent<Button>();
        scba = GameObject.Find("Button_SCBA").GetComponent<Button>();

        // UI Button Refs

        pikePoleUse = GameObject.Find("Button_PikePoleUse").GetComponent<Button>();
        // The SCBA toggle is found while it is still active and then hidden; OnToggleSCBAClicked
        // later works from this cached reference, because a hidden object can no longer be found
        // by name.
        scbaToggle = GameObject.Find("Button_SCBAToggle").GetComponent<Button>();
        scbaToggle.gameObject.SetActive(false);

        aHose1 = GameObject.Find("Button_AdminHose1").GetComponent<Button>();
        aHose2 = GameObject.Find("Button_AdminHose2").GetComponent<Button>();

        // Magnet List Refs
        GameObject canvasCarrying = GameObject.Find("Canvas_Carrying");
        // Copies children in sibling order, so child 0 of Canvas_Carrying becomes carryVictims[0];
        // the canvas needs at least four children to fill the array.
        for (int i = 0; i < carryVictims.Length; i++)
        {
            carryVictims[i] = canvasCarrying.transform.GetChild(i).gameObject;
        }

        // Timed Task delays
        scbaRefillTaskTimer = (float)SFSManager.main.currentRoom.GetVariable("scbaDelay").GetDoubleValue() * 60;
        // Both room delays are multiplied by 60 for the seconds-based countdown: a delay value of
        // 1.5 gives 90 seconds of waiting in IBeginTimedTask.
        hoseUnloadTaskTimer = (float)SFSManager.main.currentRoom.GetVariable("hoseDelay").GetDoubleValue() * 60;
    }

    /// <summary>
    /// Wires the buttons cached by SetRefs, so it must run after SetRefs.
    /// </summary>
    private void SetListeners()
    {
        menuBottom.onClick.AddListener(OnToggleBottomClicked);
        menuLeft.onClick.AddListener(OnToggleLeftClicked);

        if (isAdmin)
        {
            menuAdmin.onClick.AddListener(OnToggleAdminClicked);
        }

        pikePole.onClick.AddListener(OnPikePoleClicked);
        ladder.onClick.AddListener(OnLadderClicked);
        hose1.onClick.AddListener(OnHose1Clicked);
        hose2.onClick.AddListener(OnHose2Clicked);
        scba.onClick.AddListener(OnSCBAClicked);

        pikePoleUse.onClick.AddListener(OnUsePikePoleClicked);

        aHose1.onClick.AddListener(OnAdminHose1Clicked);
        aHose2.onClick.AddListener(OnAdminHose2Clicked);
    }

    /// <summary>
    /// References come first, then listeners, then UI state. With isBottomShowing false, the toggle
    /// call opens the bottom menu at start, and IRequestListUpdates then waits in the background
    /// for the admin flag.
    /// </summary>
    private void Start()
    {
        SetRefs();
        SetListeners();

        toolSCBA.SetActive(false);

        OnToggleBottomClicked();

        StartCoroutine(IRequestListUpdates());
    }

    #endregion

    private void Update()
    {
        // A left press while the pole is both equipped and in hand places it at the cursor, takes
        // it out of the hand and restores the default cursor, so each use-button click allows one
        // placement.
        if (Input.GetKeyDown(KeyCode.Mouse0) && isPikePoleEquipped && isPikePoleInHand)
        {
            PlacePikePole();

            isPikePoleInHand = false;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        // Timed Tasks
        if (timedTaskScreen.gameObject.activeSelf)
        {
            // Counts down on every frame the task screen is shown and prints whole minutes and
            // rounded seconds: with 125.4 seconds left, it shows "2 : 5". This display is separate
            // from the coroutine's wait, which was fixed when the coroutine started.
            timedTaskTimer -= Time.deltaTime;
            countdownText.text = Mathf.Floor(timedTaskTimer / 60) + " : " + Mathf.RoundToInt(timedTaskTimer % 60).ToString();
        }
    }

    // Bottom Menu
    public void OnToggleBottomClicked()
    {
        // Flips the bottom menu. When opening it, the admin and left menus are closed by calling
        // their own toggles; those calls enter only their closing branch, which toggles nothing
        // else, so the recursion stops after one level.
        if (isBottomShowing)
        {
            isBottomShowing = false;
            anim.SetBool("isBottomShowing", isBottomShowing);
        }
        else
        {
            isBottomShowing = true;
            anim.SetBool("isBottomShowing", isBottomShowing);

            if (isAdminShowing)
            {
                OnToggleAdminClicked();
            }

            if (isLeftShowing)
            {
                OnToggleLeftClicked();
            }
        }
    }

    // Left Menu
    public void OnToggleLeftClicked()
    {
        // Follows the bottom menu's pattern: opening the left menu closes the admin and bottom
        // menus through their toggles.
        if (isLeftShowing)
        {
            isLeftShowing = false;
            anim.SetBool("isLeftShowing", isLeftShowing);
        }
        else
        {
            isLeftShowing = true;
            anim.SetBool("isLeftShowing", isLeftShowing);

            if (isAdminShowing)
            {
                OnToggleAdminClicked();
            }

            if (isBottomShowing)
            {
                OnToggleBottomClicked();
            }
        }
    }

    /// <summary>
    /// Closing hides the player, fire and overlay panels and disarms both confirmation toggles.
    /// Opening first deselects every player and disarms the toggles, then shows the three panels
    /// and closes the left and bottom menus. The colour refresh calls come after isOn is set, so
    /// both buttons end up grey.
    /// </summary>
    public void OnToggleAdminClicked()
    {
        if (isAdminShowing)
        {
            isAdminShowing = false;
            anim.SetBool("isAdminShowing", isAdminShowing);

            menuPlayers.gameObject.SetActive(false);
            menuFire.gameObject.SetActive(false);
            menuVictim.gameObject.SetActive(false);

            EndSimulationToggle.isOn = false;
            ConfirmUnitMaydayToggle.isOn = false;

            OnEndSimToggleChanged();
            OnMaydayToggleChanged();
        }
        else
        {
            PlayerMenuManager.DeselectAllPlayers();

            ConfirmUnitMaydayToggle.isOn = false;
            EndSimulationToggle.isOn = false;
            OnEndSimToggleChanged();
            OnMaydayToggleChanged();

            menuPlayers.gameObject.SetActive(true);
            menuFire.gameObject.SetActive(true);
            menuVictim.gameObject.SetActive(true);

            isAdminShowing = true;
            anim.SetBool("isAdminShowing", isAdminShowing);

            if (isLeftShowing)
            {
                OnToggleLeftClicked();
            }

            if (isBottomShowing)
            {
                OnToggleBottomClicked();
            }
        }
    }
    #region Left Menu Functions

    private void OnRoom1Clicked()
    {
        Debug.Log("Room 1 clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnRoom2Clicked()
    {
        Debug.Log("Room 2 clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnRoom3Clicked()
    {
        Debug.Log("Room 3 clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnRoom4Clicked()
    {
        Debug.Log("Room 4 clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnRoom5Clicked()
    {
        Debug.Log("Room 5 clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnRoom6Clicked()
    {
        Debug.Log("Room 6 clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnNorthClicked()
    {
        Debug.Log("North clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnSouthClicked()
    {
        Debug.Log("South clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnEastClicked()
    {
        Debug.Log("East clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnWestClicked()
    {
        Debug.Log("West clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnUpClicked()
    {
        Debug.Log("Up clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    private void OnDownClicked()
    {
        Debug.Log("Down clicked. Call method here");

        uiAnimCon.CheckOpenMenus();
    }

    #endregion

    #region Bottom Menu Functions
    private void OnPikePoleClicked()
    {
        // Brings the use button's icon to full opacity and marks the pole equipped; the actual
        // placement still needs the use button and then a left press.
        pikePoleUseImage = pikePoleUse.transform.GetChild(0).GetComponent<Image>();
        pikePoleUseImage.color = new Color(1f, 1f, 1f, 1f);

        isPikePoleEquipped = true;

        uiAnimCon.CheckOpenMenus();
    }

    private void OnLadderClicked()
    {
        // Sends overlay type 1102 attached to this player ("ply"), with the user id in the second
        // vector; SetOverlay maps that same type id to the ladder magnet. The ladder is then shown
        // as carried.
        SFSManager.main.SFSRequest_OverlayNew(1102, "ply", new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0), -1);
        carryingHelper.PickUpLadder();
        uiAnimCon.CheckOpenMenus();
    }

    public void OnHose1Clicked()
    {
        // Starts the hose-unload countdown only when no timed task is running. The hose is picked
        // up when IBeginTimedTask finishes, and clicks made during any running task, hose or SCBA,
        // are ignored.
        if (timedTaskCoroutine == null)
        {
            timedTaskCoroutine = StartCoroutine(IBeginTimedTask("134"));
        }
    }

    public void OnHose1Dropped()
    {
        // Moves this player's overlay to the current location first, then updates that overlay
        // with a z of 1 and this user's id.
        SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);
        SFSManager.main.SFSRequest_OverlayUpdate(main.cachedPlayerOverlay.instanceId, new SFSVector3(0, 0, 1), new SFSVector3(SFSManager.main.GetThisUserId(), 0, 0));
    }

    public void OnHose2Clicked()
    {
        if (timedTaskCoroutine == null)
        {
            timedTaskCoroutine = StartCoroutine(IBeginTimedTask("212"));
        }
    }

    public void OnHose2Dropped()
    {
        // Sends the same two requests as OnHose1Dropped.
        SFSManager.main.SFSRequest_OverlaySetPlayerToLocation(cachedPlayerOverlay.instanceId, SimulationManager.main.currentLocationId);
        SFSManager.main.SFSRequest_OverlayUpdate(main.cachedPlayerOverlay.instanceId, new SFSVector3(0, 0, 1), new SFSVector3(SFSManager.main.GetThisUserId(), 0, 0));
    }

    private void OnSCBAClicked()
    {
        // Shares the timed-task slot with the hoses, so an SCBA refill cannot start while a hose
        // unload is counting down, and the reverse also holds.
        if (timedTaskCoroutine == null)
        {
            timedTaskCoroutine = StartCoroutine(IBeginTimedTask("scba"));
        }
    }
    #endregion

    #region View Functions

    public void OnUseLadderClicked()
    {
        // Places a ladder magnet locally at the board's x and y with z 0, without any server
        // request.
        Instantiate(magnetLadder, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard);
    }

    private void OnUsePikePoleClicked()
    {
        // Only an equipped pole can be taken in hand. This swaps the cursor and arms the placement
        // that Update performs on the next left press.
        if (isPikePoleEquipped)
        {
            Cursor.SetCursor(SimulationManager.main.pikePoleCursor, Vector2.zero, CursorMode.Auto);
            isPikePoleInHand = true;
        }
    }

    private void PlacePikePole()
    {
        // Sends overlay type 300 tagged "loc" at the cursor, converted to fractions of the screen,
        // with z 1 and this user's id.
        SFSManager.main.SFSRequest_OverlayNew(300, "loc", new SFSVector3(ConvertPos(Input.mousePosition).x, ConvertPos(Input.mousePosition).y, 1), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0), -1);
    }

    private void PlaceFireCeiling()
    {
        SFSManager.main.SFSRequest_OverlayNew(1, "loc", new SFSVector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 1), new SFSVector3(0, 0, 0), -1);
    }

    public void OnToggleSCBAClicked(int _toggle)
    {
        // The toggle's icon is looked up once from the button's first child and cached. When
        // _toggle is 1, the mask object shows, the icon dims to alpha 0.23 and SCBA_ON is sent;
        // any other value turns the mask off, restores full opacity and sends SCBA_OFF.
        if(scbaToggleImage == null)
        {
            scbaToggleImage = scbaToggle.transform.GetChild(0).GetComponent<Image>();
        }

        if (scbaToggleImage != null)
        {
            if (_toggle == 1)
            {
                toolSCBA.SetActive(true);
                scbaToggleImage.color = new Color(1f, 1f, 1f, 0.23f);
                SFSManager.main.SFSRequest_SCBA(SFSVariables.SCBA_ON);
            }
            else
            {
                toolSCBA.SetActive(false);
                scbaToggleImage.color = new Color(1f, 1f, 1f, 1f);
                SFSManager.main.SFSRequest_SCBA(SFSVariables.SCBA_OFF);
            }
        }
    }

    #endregion

    #region Admin Controls

    private void OnAdminHose1Clicked()
    {
        // Admin hose magnets are created locally on the board at z 0, followed by the same
        // uiAnimCon.CheckOpenMenus call that other menu actions make.
        Instantiate(magnetAdminFireHose1, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard);
        uiAnimCon.CheckOpenMenus();
    }

    private void OnAdminHose2Clicked()
    {
        Instantiate(magnetAdminFireHose2, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard);
        uiAnimCon.CheckOpenMenus();
    }

    private void OnAdminVictimClicked()
    {
        CheckOpenAdminMenus();

        menuVictim.SetActive(true);
        uiAnimCon.CheckOpenMenus();
    }

    private void OnAdminFireClicked()
    {
        CheckOpenAdminMenus();

        menuFire.SetActive(true);
        uiAnimCon.CheckOpenMenus();
    }

    private void OnAdminPlayerClicked()
    {
        CheckOpenAdminMenus();

        menuPlayers.SetActive(true);
        uiAnimCon.CheckOpenMenus();

    }

    private void CheckOpenAdminMenus()
    {
        if (menuVictim.activeInHierarchy == true)
        {
            menuVictim.SetActive(false);
        }

        if (menuFire.activeInHierarchy == true)
        {
            menuFire.SetActive(false);
        }

        if (menuPlayers.activeInHierarchy == true)
        {
            menuPlayers.SetActive(false);
        }
    }

    public void OnDropVictim1clicked()
    {
        // Drops carried victim 1 as a magnet. The new magnet's scale, position and rotation
        // sliders take the x, y and z of the carrying helper's stored slider values, which are
        // then zeroed so the next drop does not inherit them, and carryVictims[0] is hidden. The
        // other three drop methods differ only in prefab and index.
        UI_MagnetControls newMagnet = Instantiate(magnetVictim1, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard).GetComponent<UI_MagnetControls>();
        newMagnet.sliderScaler.value = carryingHelper.sliderDepthPosRot.x;
        newMagnet.sliderPos.value = carryingHelper.sliderDepthPosRot.y;
        newMagnet.sliderRotator.value = carryingHelper.sliderDepthPosRot.z;
        carryingHelper.sliderDepthPosRot = new Vector3(0, 0, 0);
        carryVictims[0].SetActive(false);

        uiAnimCon.CheckOpenMenus();
    }

    public void OnDropVictim2clicked()
    {
        UI_MagnetControls newMagnet = Instantiate(magnetVictim2, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard).GetComponent<UI_MagnetControls>();
        newMagnet.sliderScaler.value = carryingHelper.sliderDepthPosRot.x;
        newMagnet.sliderPos.value = carryingHelper.sliderDepthPosRot.y;
        newMagnet.sliderRotator.value = carryingHelper.sliderDepthPosRot.z;
        carryingHelper.sliderDepthPosRot = new Vector3(0, 0, 0);
        carryVictims[1].SetActive(false);

        uiAnimCon.CheckOpenMenus();
    }

    public void OnDropVictim3clicked()
    {
        UI_MagnetControls newMagnet = Instantiate(magnetVictim3, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard).GetComponent<UI_MagnetControls>();
        newMagnet.sliderScaler.value = carryingHelper.sliderDepthPosRot.x;
        newMagnet.sliderPos.value = carryingHelper.sliderDepthPosRot.y;
        newMagnet.sliderRotator.value = carryingHelper.sliderDepthPosRot.z;
        carryingHelper.sliderDepthPosRot = new Vector3(0, 0, 0);
        carryVictims[2].SetActive(false);

        uiAnimCon.CheckOpenMenus();
    }

    public void OnDropVictim4clicked()
    {
        UI_MagnetControls newMagnet = Instantiate(magnetVictim4, new Vector3(magnetBoard.transform.position.x, magnetBoard.transform.position.y, 0), transform.rotation, magnetBoard).GetComponent<UI_MagnetControls>();
        newMagnet.sliderScaler.value = carryingHelper.sliderDepthPosRot.x;
        newMagnet.sliderPos.value = carryingHelper.sliderDepthPosRot.y;
        newMagnet.sliderRotator.value = carryingHelper.sliderDepthPosRot.z;
        carryingHelper.sliderDepthPosRot = new Vector3(0, 0, 0);
        carryVictims[3].SetActive(false);

        uiAnimCon.CheckOpenMenus();
    }

    #endregion
    #region Set Overlays

    public void SetOverlay(ISFSData _data)
    {
        // Builds a local magnet for an overlay from server data, with the overlay's typeId
        // choosing the prefab: 134 picks magnetFireHose1, the same id IBeginTimedTask sends for
        // hose 1. The copy is parented to the board, moved to the board's local origin at unit
        // scale and initialised from the data. If the prefab has no UI_MagnetControls, the copy is
        // left unparented and uninitialised.
        UI_MagnetControls lc = null;
        GameObject overlayInstance = null;

        switch (_data.SFSOverlay().typeId)
        {
            case 1:
                overlayInstance = magnetCeilingFire;
                break;
            case 6:
                overlayInstance = magnetVictim4;
                break;
            case 8:
                overlayInstance = magnetVictim1;
                break;
            case 9:
                overlayInstance = magnetVictim2;
                break;
            case 10:
                overlayInstance = magnetVictim3;
                break;
            case 134:
                overlayInstance = magnetFireHose1;
                break;
            case 212:
                overlayInstance = magnetFireHose2;
                break;
            case 300:
                overlayInstance = magnetPikePole;
                break;
            case 1102:
                overlayInstance = magnetLadder;
                break;
            case 1103:
                overlayInstance = magnetCrewMember;
                break;
            case 1104:
                overlayInstance = magnetAdminFireHose1;
                break;
            case 1105:
                overlayInstance = magnetAdminFireHose2;
                break;
            case 1107:
                overlayInstance = magnetSCBA;
                break;
        }

        lc = Instantiate(overlayInstance).GetComponent<UI_MagnetControls>();
        if (lc != null)
        {
            lc.transform.SetParent(magnetBoard);
            lc.transform.localPosition = Vector3.zero;
            lc.transform.localScale = Vector3.one;
            lc.Init(_data);
        }
    }

    #endregion

    #region Helper Functions

    public Vector2 ConvertPos(Vector3 _transform)
    {
        // Turns a screen pixel position into fractions of the screen size: on a 1920x1080 screen,
        // (960, 270) gives (0.5, 0.25). The local named z holds the y fraction.
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        float x = _transform.x / screenWidth;
        float z = _transform.y / screenHeight;

        return new Vector2(x, z);
    }

    public void OnEndSimToggleChanged()
    {
        // An armed toggle colours its button dark red (140, 28, 28), and a disarmed one greys it
        // out; OnMaydayToggleChanged below follows the same rule.
        if (EndSimulationToggle.isOn)
        {
            EndSimButton.targetGraphic.color = new Color32(140, 28, 28, 255);
        }
        else
        {
            EndSimButton.targetGraphic.color = Color.grey;
        }
    }

    public void OnMaydayToggleChanged()
    {
        if (ConfirmUnitMaydayToggle.isOn)
        {
            MaydayButton.targetGraphic.color = new Color32(140, 28, 28, 255);
        }
        else
        {
            MaydayButton.targetGraphic.color = Color.grey;
        }
    }

    public void OnEndSimulationClicked()
    {
        // Ending needs the confirmation toggle on; in that case the quit flag is set before the
        // coroutine starts. With the toggle off, only the button colour is refreshed.
        if(EndSimulationToggle.isOn)
        {
            SimulationManager.main.isAttemptingToQuit = true;
            StartCoroutine(IOnEndSimulationClicked());
        }
        else
        {
            OnEndSimToggleChanged();
        }
    }

    public IEnumerator IOnEndSimulationClicked()
    {
        // Removes all overlays first, then sends the end-simulation message only once the
        // simulation manager reports that it is ready, however many frames that takes.
        SimulationManager.main.RemoveAllOverlays();

        yield return new WaitUntil(() => SimulationManager.main.isSimulationEndReady);

        SFSManager.main.SFSMessage_EndSimulation();
    }

    #endregion

    #region Chat Functions
    public void SetMessagePanel(string _content)
    {
        // Shows the message screen with the given text; nothing in this class hides it again.
        messageScreen.SetActive(true);
        messageContent.text = _content;
    }

    #endregion

    public IEnumerator IRequestListUpdates()
    {
        // Polls once per frame until this user's admin variable is nonzero. While the manager or
        // the user is still missing, the chain yields 0 and the loop keeps waiting; after that the
        // available player list is checked once.
        while ((SFSManager.main?.thisUser?.GetVariable("admin").GetIntValue() ?? 0) == 0)
        {
            yield return null;
        }

        PlayerMenuManager.CheckAvailablePlayers();

        yield return new WaitForSeconds(2);
    }

    private IEnumerator ISendDelayedRemoveRequest(int _id)
    {
        yield return new WaitForSeconds(16);
        SFSManager.main.SFSRequest_OverlayRemove(_id);        
    }

    private IEnumerator IBeginTimedTask(string _taskID)
    {
        // Picks the duration by id: "scba" uses the refill delay, while "134" and "212" use the
        // hose delay. WaitForSeconds takes the value once, so the on-screen countdown that Update
        // runs from timedTaskTimer does not change the length of the wait.
        if (_taskID == "scba")
        {
            timedTaskTimer = scbaRefillTaskTimer;
        }
        else if (_taskID == "134" || _taskID == "212")
        {
            timedTaskTimer = hoseUnloadTaskTimer;
        }

            timedTaskScreen.gameObject.SetActive(true);

        yield return new WaitForSeconds(timedTaskTimer);

        // After the wait, the screen hides and the finishing action runs: either an SCBA refill
        // request, or a new hose overlay of type 134 or 212 attached to this player, followed by
        // the matching carry call.
        timedTaskScreen.gameObject.SetActive(false);

        if (_taskID == "scba")
        {
            SFSManager.main.SFSRequest_SCBA(SFSVariables.SCBA_REFILL);
        }
        else if (_taskID == "134")
        {
            SFSManager.main.SFSRequest_OverlayNew(134, "ply", new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0), -1);
            carryingHelper.PickUpFireHose1();
            uiAnimCon.CheckOpenMenus();
        }
        else if (_taskID == "212")
        {
            SFSManager.main.SFSRequest_OverlayNew(212, "ply", new SFSVector3(0, 0, 0), new SFSVector3(SFSManager.main.thisUser.Id, 0, 0), -1);
            carryingHelper.PickUpFireHose2();
            uiAnimCon.CheckOpenMenus();
        }

        // Clearing the slot last lets the next hose or SCBA click start a new task.
        timedTaskCoroutine = null;
    }
}
