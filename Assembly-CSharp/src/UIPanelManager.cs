/*
 * Drives a patient's world-space info panel in two modes: a treatment view with injury subpanels,
 * treatment buttons and several video players, and a command view that turns toward the player and
 * destroys itself once it leaves the screen or the player's range. OpenPanel picks the mode and
 * records it in panel, which ClosePanel and the per-frame DestroySelf both branch on. Injury
 * reveals go out as timed network requests from StartAssessment and come back through
 * PopulateInjuryRegion, which instantiates bank templates and moves them into the grid. Starting a
 * treatment video claims a free player and ranks it first across the video handlers, and a
 * coroutine demotes and hides it once playback stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

public class UIPanelManager : MonoBehaviour
{
    public GameObject patientPanelPrefab;

    #region INJURY
    [Space(10)]
    public List<UIPanelHandler> injSubpanels = new List<UIPanelHandler>();
    #endregion

    #region VIDEO
    /// <summary>
    /// SetVideoPlayerOrder reads indexes 0 to 2, so this needs at least three players; a player
    /// whose GameObject is inactive counts as free for the next video.
    /// </summary>
    public VideoPlayer[] videoPlayers;
    /// <summary>
    /// Display slots ordered by recency: slot 0 shows the newest video and slot 2 receives one that
    /// has just ended, so at least three entries are needed.
    /// </summary>
    public List<UIVideoHandler> videoHandlers = new List<UIVideoHandler>();
    public UISortingLayerHandler sortingLayerHandler;
    #endregion

    public enum ActivePanel
    {
        NONE,
        TREAT,
        ACTION
    }

    #region GENERAL
    [Space(10)]
    public GameObject treatmentPanel;
    public GameObject commandPanel;
    public GameObject abortPanel;

    [Space(10)]
    public ActivePanel panel;

    [Space(10)]
    [SerializeField] private GridLayoutGroup grid;
    /// <summary>
    /// Parent for freshly instantiated injury subpanels until FormatSubpanel moves them into the
    /// grid.
    /// </summary>
    private Transform bank;

    [Space(10)]
    public TextMeshProUGUI patientName;
    public TextMeshProUGUI patientAgeSex;
    public List<TextMeshProUGUI> vitalReadings;
    public TextMeshProUGUI selectedDescription;

    [Space(10)]
    public List<UIActionButtonNew> treatmentButtons;
    public List<UIActionButtonNew> tagButtons;
    public List<UIActionButtonNew> fixedTreatmentButtons;

    [Space(10)]
    public string[] vitals;
    [Space(10)]
    [SerializeField] private TextMeshProUGUI witnessText;

    [Space(10)]
    public Image bloodcrossFill;

    [Space(10)]
    public ScrollRect contentScroll;

    [Space(10)]
    public bool isMyTreatmentOngoing;
    public bool isOtherTreatmentOngoing;
    public bool isCloseReady;
    public bool isVideoRunning_0;
    public bool isVideoRunning_1;
    public bool isVideoRunning_2;

    [Space(10)]
    public bool isBlinking; //close button
    [SerializeField] bool isActive = true;
    [SerializeField] private float blinkRate;
    [SerializeField] private float timer;

    /// <summary>
    /// Set by OnAbortConfirmation and read by OnAbortConfirm to start the replacement treatment.
    /// </summary>
    private int tempTID; //ongoingTreatment's TID
    #endregion

    #region DEMO
    public float timer_0, timer_1, timer_2;
    public float timer_end_0, timer_end_1, timer_end_2;
    #endregion

    #region SCRIPT REFERENCE
    [Space(10)]
    public PatientBase activePatient;
    /// <summary>
    /// Player claimed by the latest AssignVideo call and handed out by GetAssignedVideoPlayer.
    /// </summary>
    private VideoPlayer tempVideoPlayer;
    public CloseHandler closeHandler;
    #endregion

    #region POSITION REFERENCE
    [Space(10)] [SerializeField] private BoxCollider patientCollider;
    [SerializeField] private BoxCollider cmdCollider;
    #endregion

    #region AREA MARKER
    [Space(10)]
    public GameObject areaMarker;
    RenderTextureDescriptor rt_settings;

    #endregion

    #region SCRIPT

    #region def
    private void Awake()
    {
        // Every render texture CreateRTs makes uses these settings: 256 by 256, ARGB32, no depth
        // buffer.
        rt_settings = new RenderTextureDescriptor(256, 256, RenderTextureFormat.ARGB32, 0, 4);
        // Falls back to a CloseHandler on this object or its children when none is assigned in the
        // Inspector.
        if (closeHandler == null)
        {
            closeHandler = gameObject.GetComponentInChildren<CloseHandler>();
        }
    }

    private void Start()
    {
        // GetComponentInParent also checks this object itself, so the panel must sit on or under
        // the patient.
        activePatient = gameObject.GetComponentInParent<PatientBase>();

    }

    /// <summary>
    /// Closing the panel stopped the coroutines that free finished video players; reopening it
    /// starts them again.
    /// </summary>
    private void OnEnable()
    {
        foreach (VideoPlayer videoPlayer in videoPlayers)
        {
            if (videoPlayer.gameObject.activeSelf)
            {
                StartCoroutine(IOnAssignVideo(videoPlayer));
            }
        }
    }

    /// <summary>
    /// Frees each player's render texture and detaches it; players without a texture are skipped,
    /// so a second call, as when OnDestroy follows ClosePanel, does nothing more.
    /// </summary>
    private void ReleaseRenderTextures()
    {
        for (int i = 0; i < videoPlayers.Length; i++)
        {
            var rt = videoPlayers[i]?.targetTexture;
            if (rt == null) continue;
            rt.Release();
            videoPlayers[i].targetTexture = null;
        }
    }

    /// <summary>
    /// Each player gets a new texture named after this object and its index, e.g. RT_P[1] for index
    /// 1 on an object named P. The texture is shown through the RawImage on the player's own
    /// GameObject, so every player needs one. Runs on each TREAT open and is paired with the
    /// release in ClosePanel.
    /// </summary>
    private void CreateRTs()
    {
        for (int i = 0; i < videoPlayers.Length; i++)
        {
            var rt = new RenderTexture(rt_settings);
            rt.name = string.Format("RT_{0}[{1}]", name, i);
            rt.autoGenerateMips = true;
            videoPlayers[i].targetTexture = rt;
            videoPlayers[i].GetComponent<RawImage>().texture = rt;
        }
    }
    private void OnDestroy()
    {
        ReleaseRenderTextures();
    }

    /// <summary>
    /// Runs every frame, but DestroySelf only acts in ACTION mode.
    /// </summary>
    private void Update()
    {
        DestroySelf();
    }

    #endregion

    #region panel stuff

    /// <summary>
    /// Both panels are hidden first, so any value other than TREAT or ACTION leaves both hidden and
    /// leaves panel unchanged.
    /// </summary>
    public void OpenPanel(ActivePanel active)
    {
        treatmentPanel.SetActive(false);
        commandPanel.SetActive(false);

        switch (active)
        {
            case ActivePanel.TREAT:
                CreateRTs();
                treatmentPanel.SetActive(true);
                commandPanel.SetActive(false);
                // Fixed buttons join treatmentButtons before ValidateTreatmentButtons runs, so the
                // law-enforcement check covers them too.
                GetAdditionalTreatments();
                panel = ActivePanel.TREAT;

                ValidateTreatmentButtons();

                break;
            case ActivePanel.ACTION:
                treatmentPanel.SetActive(false);
                commandPanel.SetActive(true);
                FacePlayer();
                panel = ActivePanel.ACTION;
                break;
            default:
                break;
        }
    }

    public void ClosePanel()
    {
        // Textures are released for every mode, before the mode is examined.
        ReleaseRenderTextures();
        switch (panel)
        {
            case ActivePanel.TREAT:

                // Assessment exit, abort request and indicator cleanup run only while the patient
                // still has an active panel; the Core statics below are cleared either way.
                if (activePatient != null && activePatient.activePatientPanel != null)
                {
                    if (activePatient.IsInAssessment)
                    {
                        activePatient.OnExitAssess();
                    }

                    // This player's ongoing treatment is reported as aborted, using its own
                    // ongoingTID and the patient's current health.
                    if (isMyTreatmentOngoing)
                    {
                        MyPlayer.main.EnableAbortEndedDisplay();
                        MyPlayer.main.sfsMyPlayer.SFSRequest_AbortTreatmentEvent(activePatient.Id, MyPlayer.main.Id, MyPlayer.main.ongoingTID, activePatient.CalculateHealth());
                    }

                    activePatient.DestroyTreatmentZoneIndicators();
                }

                Core.activePatient = null;
                Core.clickableHighlighted = null;
                Core.activePatientPanel = null;
                Core.glanceableActive = null;

                // The treatment panel is only deactivated so it can be reopened; OnEnable then
                // restarts the watchers for videos still active.
                gameObject.SetActive(false);
                break;

            case ActivePanel.ACTION:
                // Command panels are destroyed rather than hidden.
                Destroy(gameObject);
                break;

            default:
                break;
        }
    }

    #endregion
    /// <summary>
    /// Only for law-enforcement players: each button still in the clear state with
    /// treatmentSkillReq 0 becomes unavailable. Buttons in other states are left alone, so repeated
    /// calls change nothing further.
    /// </summary>
    public void ValidateTreatmentButtons()
    {
        if(MyPlayer.main.playerType == MyPlayer.PLAYER_TYPE.LAW_ENFORCEMENT)
        foreach(UIActionButtonNew button in treatmentButtons)
            {
                if(button.state == UIActionButtonNew.State.BUTTON_CLEAR && button.treatmentSkillReq == 0)
                {
                    button.SetButtonState(UIActionButtonNew.State.TREATMENT_UNAVAILABLE);
                }
            }
    }
    private void ApplyData()
    {

    }

    #region rotation mechanics
    private void FacePlayer()
    {
        transform.LookAt(MyPlayer.GetFacePoint());
    }
    #endregion

    #region populate info
    /// <summary>
    /// Case-sensitive replacements shorten the line: "34 y/o Male" becomes "34  M" because the
    /// space before "y/o" stays. "Female" becomes "F" because the "Male" step does not match the
    /// lowercase "male" inside it.
    /// </summary>
    public void AssignBasicInfo()
    {
        patientName.text = activePatient.data.displayName;
        string age = activePatient.data.displaySecondaryInfo;
        age = age.Replace("y/o ", " ");
        age = age.Replace("Male", "M");
        age = age.Replace("Female", "F");
        patientAgeSex.text = age;
    }

    public void AssignVitals()
    {
        // Reads the first eight entries, so GetVitals must return at least eight values and
        // vitalReadings must hold at least eight labels.
        vitals = activePatient.GetComponent<MedMath>().GetVitals(activePatient.Weight);
        vitalReadings[0].text = vitals[0];
        vitalReadings[1].text = vitals[1];
        vitalReadings[2].text = vitals[2];
        vitalReadings[3].text = vitals[3];
        vitalReadings[4].text = vitals[4];
        vitalReadings[5].text = vitals[5];
        vitalReadings[6].text = vitals[6];
        vitalReadings[7].text = vitals[7];
    }

    public void AssignWitnessStatement()
    {
        // For a non-witness, or text without the marker, the label keeps its previous text.
        if (activePatient.data.isWitness && activePatient.DialogPresentation.Contains("STATEMENT:"))
        {
            // Keeps the text from the last "STATEMENT:" marker on and swaps the marker for an
            // opening quote.
            string statement = activePatient.DialogPresentation.Substring(activePatient.DialogPresentation.LastIndexOf("STATEMENT:"));
            statement = statement.Replace("STATEMENT:", "\"");
            witnessText.text = statement + "\"";
        }
    }
    #endregion

    /// <summary>
    /// In command mode the panel is destroyed once the camera sees it above or below the screen, or
    /// once the player is at least patientInfoExitRange away. Only the vertical screen position is
    /// tested.
    /// </summary>
    private void DestroySelf()
    {
        if (panel == ActivePanel.ACTION)
        {
            Vector3 screenPos = Global.cam.WorldToScreenPoint(transform.position);
            if (screenPos.y > Screen.height || screenPos.y < 0)
            {
                Destroy(gameObject);
            }
            float dist = Vector3.Distance(transform.position, MyPlayer.main.transform.position);
            if (dist >= MyPlayer.main.patientInfoExitRange)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// The list index equals the triage level: level 2 locks the highlight on the third button and
    /// releases the rest, and a level outside the list releases them all.
    /// </summary>
    public void UpdateTagButtons(int _triageLevel)
    {
        //go through buttons in list tagButtons
        //highlight the one that is the corresponding _triage ID
        for (int i = 0; i < tagButtons.Count; i++)
        {
            //set button to held mode
            if (i == _triageLevel)
            {
                tagButtons[i].SetHighlightLock(true);
            }
            //set button back to normal
            else
            {
                tagButtons[i].SetHighlightLock(false);
            }
        }
    }
    #endregion

    #region Injury Subpanels
    public void StartAssessment()
    {
        Debug.Log("Panel for patient " + activePatient.Id + " started assessment and injury reveals");
        CheckToPopulateInjuries();
    }

    /// <summary>
    /// Looks up the treatment named "BATH" in the player's table; with several matches the last
    /// wins, and with none 0 is returned.
    /// </summary>
    public int GetAssessTID()
    {
        int tid = 0;
        foreach (MedicalModuleSync.Treatments treatment in MyPlayer.main.MedModule.TreatmentTable)
        {
            if(treatment.name == "BATH")
            {
                tid = treatment.tID;
            }
        }
        return tid;
    }

    /// <summary>
    /// Six independent timers, one for each body-region ID from 6 down to 1, fire between 5.5 and
    /// 50 seconds after the assessment starts. Deactivating the panel stops any that have not fired
    /// yet.
    /// </summary>
    private void CheckToPopulateInjuries()
    {
        StartCoroutine(ICheckToPopulateInjuryRegion(5.5f, 6));
        StartCoroutine(ICheckToPopulateInjuryRegion(10f, 5));
        StartCoroutine(ICheckToPopulateInjuryRegion(23f, 4));
        StartCoroutine(ICheckToPopulateInjuryRegion(29f, 3));
        StartCoroutine(ICheckToPopulateInjuryRegion(34f, 2));
        StartCoroutine(ICheckToPopulateInjuryRegion(50f, 1));
    }

    IEnumerator ICheckToPopulateInjuryRegion(float _timer, int _bdID)
    {
        yield return new WaitForSeconds(_timer);
        MyPlayer.main.sfsMyPlayer.SFSFRequest_RevealInjurySubpanel(activePatient.Id, Global.MyPlayer.Id, 0, _bdID); //tID is 0 because request is for assessment
        Debug.Log("Request to reveal injuries for bdID " + _bdID + " has been sent");
    }

    /// <summary>
    /// Handles the answer to a reveal. The injury IDs become subpanels, and only those not yet
    /// visible whose template bdID matches this region move into the grid. Global.sortingLayerIndex
    /// is read and then incremented, so a value of 3 passes "3" to the mask and leaves 4.
    /// </summary>
    public void PopulateInjuryRegion(int _pID, int _bdID, int[] _injIDs)
    {
        SetInjurySubpanels(_injIDs);

        foreach (UIPanelHandler injPanel in injSubpanels)
        {
            if (injPanel.template.bdID == _bdID)
            {
                if (!injPanel.isVisible)
                {
                    FormatSubpanel(injPanel);
                }
            }
        }
        activePatient.activePatientPanel.sortingLayerHandler.SetMaskProperties((Global.sortingLayerIndex++).ToString());
    }

    /// <summary>
    /// Single-injury form of the overload above; it wraps the ID in a one-element array.
    /// </summary>
    public void PopulateInjuryRegion(int _pID, int _bdID, int _injID)
    {
        int[] injArray = { _injID };

        SetInjurySubpanels(injArray);

        foreach (UIPanelHandler injPanel in injSubpanels)
        {
            if (injPanel.template.bdID == _bdID)
            {
                if (!injPanel.isVisible)
                {
                    FormatSubpanel(injPanel);
                }
            }
        }
        activePatient.activePatientPanel.sortingLayerHandler.SetMaskProperties((Global.sortingLayerIndex++).ToString());

    }

    /// <summary>
    /// Used when restoring a patient: every subpanel in injSubpanels is formatted and shown,
    /// whatever its region or visibility.
    /// </summary>
    public void PopulateInjuriesOnLoad(int[] _injIDs)
    {
        SetInjurySubpanels(_injIDs);

        foreach (UIPanelHandler injPanel in injSubpanels)
        {
            FormatSubpanel(injPanel);
        }
    }

    /// <summary>
    /// Returns the last treatment button with this tID, or null when none matches.
    /// </summary>
    public UIActionButtonNew GetTreatmentOption(int _tID)
    {
        UIActionButtonNew tempButton = null; //makes it easier for video handlers
        foreach (UIActionButtonNew uiBtn in treatmentButtons)
        {
            if (uiBtn.template.tID == _tID)
            {
                tempButton = uiBtn;
            }
        }
        return tempButton;
    }

    /// <summary>
    /// Moves a subpanel into the grid, resets its local transform and shows it. Its option buttons
    /// join treatmentButtons, and each gets an "Apply &lt;name&gt;?" description from the first
    /// treatment with the same tID. Validation runs last so the new buttons are covered.
    /// </summary>
    private void FormatSubpanel(UIPanelHandler _injSubpanel)
    {
        //assign parent
        _injSubpanel.gameObject.transform.SetParent(grid.transform);

        //reset scale, position, rotation to default
        _injSubpanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        _injSubpanel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        _injSubpanel.transform.localScale = new Vector3(1f, 1f, 1f);

        //make it visible
        _injSubpanel.gameObject.SetActive(true);
        _injSubpanel.isVisible = true;

        foreach (UIActionButtonNew button in _injSubpanel.subpanelOptionButtons)
        {
            treatmentButtons.Add(button);

            foreach (MedicalModuleSync.Treatments treatment in MyPlayer.main.MedModule.TreatmentTable)
            {
                if (button.template.tID == treatment.tID)
                {
                    button.descriptionHandler.SetDescription(this, "Apply " + treatment.name + "?");
                    break;
                }
            }
        }
        ValidateTreatmentButtons();
    }

    /// <summary>
    /// Each injury ID is instantiated at most once per panel: the Exists check covers earlier calls
    /// and repeated IDs alike, so {4, 4} yields one subpanel. IDs without a bank template are
    /// skipped, and the description comes from the first InjBank entry with that ID.
    /// </summary>
    public void SetInjurySubpanels(int[] _injIDs)
    {
        foreach (int injID in (new List<int>(_injIDs)))
        {
            foreach (UIPanelHandler bankItem in MyPlayer.main.panelLoaderScript.injuryPanelBank)
            {
                if (injID == bankItem.template.injID && !injSubpanels.Exists(p => p.template.injID == injID))
                {
                    UIPanelHandler newInjury = Instantiate(bankItem);
                    injSubpanels.Add(newInjury);
                    newInjury.transform.SetParent(bank);

                    foreach (MedicalModuleSync.InjuryBank injbank in MyPlayer.main.InjBank)
                    {
                        if (injID == injbank.injID)
                        {
                            newInjury.descriptionHandler.SetDescription(this, injbank.desc);
                            break;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Additional Treatments
    /// <summary>
    /// Appends every fixed button on each call, and it is called on each TREAT open.
    /// </summary>
    private void GetAdditionalTreatments()
    {
        foreach (UIActionButtonNew button in fixedTreatmentButtons)
        {
            treatmentButtons.Add(button);
        }
    }
    #endregion

    #region VIDEO
    /// <summary>
    /// Claims the first inactive player, sets its speed and starts it, then records it for
    /// GetAssignedVideoPlayer; the URL does not affect which player is picked.
    /// </summary>
    public void AssignVideo(int _tID)
    {
        string url = GetVideoURL(_tID);

        VideoPlayer videoPlayer = GetVideoPlayer(url);
        tempVideoPlayer = videoPlayer;
        GetPlaybackspeed(videoPlayer, _tID);
        OnAssignVideo(videoPlayer, url, _tID);
    }

    public VideoPlayer GetAssignedVideoPlayer()
    {
        return tempVideoPlayer;
    }

    /// <summary>
    /// Resumes a treatment already running: the same steps as AssignVideo, then a seek by the time
    /// elapsed since _startTime. It does not change the player that GetAssignedVideoPlayer returns.
    /// </summary>
    public void AssignVideoOnLoad(int _tID, DateTime _startTime)
    {
        string url = GetVideoURL(_tID);
        VideoPlayer videoPlayer = GetVideoPlayer(url);
        GetPlaybackspeed(videoPlayer, _tID);
        OnAssignVideo(videoPlayer, url, _tID);
        SetVideoPlayTime(videoPlayer, _startTime);
    }

    private void AssignVideoTitle(VideoPlayer _videoPlayer, int _tID)
    {
        UIVideoHandler videoHandler = _videoPlayer.GetComponentInParent<UIVideoHandler>();

        string title = GetVideoTitle(_tID);
        videoHandler.SetVideoTitle(title);
    }

    //ret as string _title
    private string GetVideoTitle(int _tID)
    {
        // The last treatment with a matching tID supplies the title; otherwise the title is empty.
        string title = "";
        foreach (MedicalModuleSync.Treatments treatment in Global.MyPlayer.MedModule.TreatmentTable)
        {
            if (treatment.tID == _tID)
            {
                title = treatment.name;
            }
        }
        return title;
    }

    /// <summary>
    /// Builds a path under StreamingAssets from the matching treatment's videoName, the last match
    /// winning. With no match the literal text "null" comes back, not a null reference.
    /// </summary>
    private string GetVideoURL(int _tID)
    {
        string videoPath = "null";
        foreach (MedicalModuleSync.Treatments treatment in MyPlayer.main.MedModule.TreatmentTable)
        {
            if (_tID == treatment.tID)
            {
                videoPath = Path.Combine(Application.streamingAssetsPath, treatment.videoName);
                Debug.Log(videoPath + ":FOUND");
            }
        }
        return videoPath;
    }

    /// <summary>
    /// Picks the first player in array order whose GameObject is inactive, or null when every
    /// player is active.
    /// </summary>
    private VideoPlayer GetVideoPlayer(string _url)
    {
        VideoPlayer tempVideoPlayer = null;
        foreach (VideoPlayer videoPlayer in videoPlayers)
        {
            if (!videoPlayer.gameObject.activeSelf)
            {
                tempVideoPlayer = videoPlayer;
                break; //dont waste time
            }
        }
        return tempVideoPlayer;
    }

    /// <summary>
    ///     If action is the assessment, then it speeds up playback and disables the other videoplayers.
    /// </summary>
    private void GetPlaybackspeed(VideoPlayer _videoPlayer, int _tID)
    {
        // At 1.6 times speed, 32 seconds of footage finish in 20 seconds; because the other
        // players are deactivated, the assessment video is the only one shown.
        int assessTID = GetAssessTID();
        if (_tID == assessTID)
        {
            _videoPlayer.playbackSpeed = 1.6f;
            foreach (VideoPlayer videoPlayer in videoPlayers)
            {
                if (videoPlayer != _videoPlayer)
                {
                    videoPlayer.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            _videoPlayer.playbackSpeed = 1.0f;
        }
    }

    /// <summary>
    /// The player is activated before the reorder, since later reorders skip inactive players; the
    /// watcher coroutine hides it again when playback stops. Both progress bars are timed from the
    /// treatment's videoLength rather than from the clip itself.
    /// </summary>
    private void OnAssignVideo(VideoPlayer _videoPlayer, string _url, int _tID)
    {
        _videoPlayer.url = _url;
        _videoPlayer.gameObject.SetActive(true);
        _videoPlayer.Play();
        SetVideoPlayerOrder(_videoPlayer, "start");
        AssignVideoTitle(_videoPlayer, _tID);
        StartCoroutine(IOnAssignVideo(_videoPlayer));

        SetTreatmentProgressMeter(_videoPlayer, _tID);
        SetVideoProgressBars(_videoPlayer, _tID);
    }

    /// <summary>
    /// Every button with this tID gets the timer.
    /// </summary>
    private void SetTreatmentProgressMeter(VideoPlayer _videoPlayer, int _tID)
    {
        foreach (UIActionButtonNew button in treatmentButtons)
        {
            if (button.template.tID == _tID)
            {
                float tempVidLen = CalculateVideoURLTime(_videoPlayer, _tID);
                button.loadBarScript.SetProgressTimer(tempVidLen);
            }
        }
    }

    /// <summary>
    /// The handler is found by searching upward from the player, so each player must sit under a
    /// UIVideoHandler.
    /// </summary>
    private void SetVideoProgressBars(VideoPlayer _videoPlayer, int _tID)
    {
        float tempLength = CalculateVideoURLTime(_videoPlayer, _tID);
        _videoPlayer.gameObject.GetComponentInParent<UIVideoHandler>().loadBarScript.SetProgressTimer(tempLength);
    }

    /// <summary>
    /// Returns the table's videoLength for the tID (the last match), or 0 when the tID is unknown.
    /// </summary>
    private float CalculateVideoURLTime(VideoPlayer _videoPlayer, int _tID)
    {
        float videoTime = 0f;

        foreach(MedicalModuleSync.Treatments treatment in MyPlayer.main.MedModule.TreatmentTable)
        {
            if(treatment.tID == _tID)
            {
                videoTime = (float)treatment.videoLength;
            }
        }

        return videoTime;
    }

    /// <summary>
    /// Polls isPlaying once per frame. When it turns false, the player is ranked last among the
    /// handlers and deactivated, which frees it for GetVideoPlayer.
    /// </summary>
    private IEnumerator IOnAssignVideo(VideoPlayer _videoPlayer)
    {
        Debug.Log("Length " + _videoPlayer.url.Length);
        while (_videoPlayer.isPlaying)
            yield return null;

        Debug.Log("VIDEO FINSIHED: Time: " + _videoPlayer.time + " Length: " + _videoPlayer.url.Length + " Frame: " + _videoPlayer.frame + " FrameCount: " + _videoPlayer.frameCount);

        SetVideoPlayerOrder(_videoPlayer, "end");        
        _videoPlayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same teardown as at the natural end of a video, for a treatment cut short.
    /// </summary>
    public void EndVideoOnAbort(VideoPlayer _videoPlayer)
    {
        SetVideoPlayerOrder(_videoPlayer, "end");
        _videoPlayer.gameObject.SetActive(false);
    }

    //re-arrange it
    private void SetVideoPlayerOrder(VideoPlayer _videoPlayer, string _start_OR_end)
    {
        VideoPlayer vp0 = videoPlayers[0];
        VideoPlayer vp1 = videoPlayers[1];
        VideoPlayer vp2 = videoPlayers[2];

        switch (_start_OR_end)
        {
            case ("start"):
                ReorderVideoPlayers(_videoPlayer, "start");
                break;

            case ("end"):
                videoHandlers[2].SetVideoPlayer(_videoPlayer);
                ReorderVideoPlayers(_videoPlayer, "end");
                break;
        }
    }

    /// <summary>
    /// Places the other players in array order after removing _videoPlayer; inactive ones are
    /// skipped but still use up a slot. With players A, B and C, A starting puts A in slot 0, B in
    /// slot 1 and C in slot 2. B ending puts A in slot 0, C in slot 1 and B in slot 2.
    /// </summary>
    private void ReorderVideoPlayers(VideoPlayer _videoPlayer, string start_OR_end)
    {
        List<VideoPlayer> tempList = new List<VideoPlayer>(videoPlayers);

        foreach (VideoPlayer video in tempList)
        {
            if (video == _videoPlayer)
            {
                tempList.Remove(video);
                break;
            }
        }
        switch (start_OR_end)
        {
            case "start":
                int b = 0;
                int c = 1;

                while (b < tempList.Count)
                {
                    if (tempList[b].gameObject.activeSelf)
                    {
                        videoHandlers[c].SetVideoPlayer(tempList[b]);
                    }
                    b++;
                    c++;
                }

                videoHandlers[0].SetVideoPlayer(_videoPlayer);
                break;

            case "end":
                int x = 0;
                int y = 0;

                while (x < tempList.Count)
                {
                    if (tempList[x].gameObject.activeSelf)
                    {
                        videoHandlers[y].SetVideoPlayer(tempList[x]);
                    }
                    x++;
                    y++;
                }

                videoHandlers[2].SetVideoPlayer(_videoPlayer);
                break;
        }
    }

    /// <summary>
    /// Seeks to the seconds between _startTime and now in UTC, so a start 45 seconds ago sets time
    /// to 45. DateTime subtraction ignores Kind, so _startTime must be in UTC.
    /// </summary>
    public void SetVideoPlayTime(VideoPlayer _videoPlayer, DateTime _startTime)
    {
        DateTime tempDT = DateTime.UtcNow;
        double difference = (tempDT - _startTime).TotalSeconds;
        _videoPlayer.time = difference;
        Debug.Log(_videoPlayer.name + " is in progress and set to second " + _videoPlayer.time);
    }
    #endregion

    #region DEBUG
    /// <summary>
    /// temp method to instanciate the injury subpanels that was determined in the injury consult list
    /// </summary>
    private void DebugSetInjurySubpanels()
    {
        // Random.Range(0, 2) on ints yields 0 or 1, so each bank template has an even chance of
        // being instantiated.
        foreach (UIPanelHandler bankItem in MyPlayer.main.panelLoaderScript.injuryPanelBank)
        {
            int randVal = UnityEngine.Random.Range(0, 2);
            Debug.Log(randVal);
            if (randVal == 1)
            {
                UIPanelHandler newInjury = Instantiate(bankItem);
                injSubpanels.Add(newInjury);
                newInjury.transform.SetParent(bank);
            }
        }
    }
    #endregion

    #region ABORT
    /// <summary>
    /// Remembers the requested treatment and shows the confirmation panel before the ongoing one is
    /// replaced.
    /// </summary>
    public void OnAbortConfirmation(int _tempTID)
    {
        tempTID = _tempTID;
        abortPanel.SetActive(true);
    }
    /// <summary>
    /// The abort targets the treatment the player runs on treatingPID, which may be another
    /// patient, and it is sent before the add request for the stored tID on this panel's patient.
    /// </summary>
    public void OnAbortConfirm()
    {
        //Send event for abort
        MyPlayer.main.sfsMyPlayer.SFSRequest_AbortTreatmentEvent(MyPlayer.main.treatingPID, MyPlayer.main.Id, MyPlayer.main.ongoingTID, Global.Patient.GetPatientById(MyPlayer.main.treatingPID).CalculateHealth());
        //Send event for new treatment
        MyPlayer.main.sfsMyPlayer.SFSRequest_AddTreatmentEvent(activePatient.Id, MyPlayer.main.Id, tempTID, activePatient.CalculateHealth());

        abortPanel.SetActive(false);
    }
    public void OnAbortCancel()
    {
        abortPanel.SetActive(false);
    }
    #endregion
}
