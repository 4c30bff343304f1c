/*
 * Runs a simulation session once a unit has been chosen. For LEGACY, Init requests the location,
 * preview and overlay lists and sets up the location label and admin menu. Each LoadSimScene then
 * records the location, fetches its video and enables the direction buttons that have a target.
 * Video either downloads to StreamingAssets and plays from there or streams from the URL, and
 * OnMediaStarted reveals the display once playback starts. Quitting needs isAttemptingToQuit set
 * before the active-overlay list arrives, after which isSimulationEndReady is raised.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections.Generic;
using System.Collections;
using TMPro;
using UnityEngine.Networking;
using RenderHeads.Media.AVProVideo;
using System.IO;

public class SimulationManager : MonoBehaviour
{
    #region VARIABLES
    [Header("Singleton")]
    public static SimulationManager main;

    [Header("Core")]
    [SerializeField] Simulation simulation;
    public enum Simulation
    {
        LEGACY,
        NIMS
    }

    [Header("Screens")]
    [SerializeField] GameObject unitSelectionScreen;
    [SerializeField] GameObject victimScreen;
    [SerializeField] GameObject movingScreen;
    [SerializeField] GameObject videoErrorScreen;

    [Header("FAUST")]
    public CrewManager crewManager;
    public int previousSCBAID = -1;
    public enum Overlay
    {
        CEILING_FIRE = 1,
        VICTIM_FIREFIGHTER = 6,
        VICTIM_MARK = 8,
        VICTIM_MARIA = 9,
        VICTIM_GARY = 10,
        HOSE_1 = 134,
        HOSE_2 = 212,
        PIKE_POLE = 300,
        LADDER = 1102,
        FIREMAN_CREW = 1103,
        HOSE_LINE_1 = 1104,
        HOSE_LINE_2 = 1105,
        SCBA = 1107
    }
    public List<UI_MagnetControls> locOverlaysInScene;
    public List<SFSOverlay> plyOverlaysInScene;

    [Header("SFS Data")]
    [SerializeField] List<SFSOverlay> overlayTemplates = new List<SFSOverlay>();
    public List<ISFSData> scenesInSimulation;
    public List<int> playersAtLocation = new List<int>();

    [SerializeField] DirectionButton[] directionButtons;
    [SerializeField] GameObject adminMenu;
    [SerializeField] GameObject equipmentMenu;

    [SerializeField] VideoPlayer videoBackground;

    [SerializeField] MediaPlayer mediaPlayer;
    [SerializeField] DisplayUGUI displayUGUI;

    public Texture2D pikePoleCursor; //pole cursor sprite.


    //Faust Scene-Start
    public SFSUnit playerUnit;
    [SerializeField] TextMeshProUGUI playerUnitName;

    public Transform ceiling_fire_spawn;
    public Transform hose_1_spawn;
    public Transform hose_2_spawn;

    //Faust Scene-End

    public List<ISFSData> overlaysInSimulation;
    public bool isAttemptingToQuit = false;
    public bool isSimulationEndReady = false;

    public List<ISFSData> locations;
    [SerializeField] int arrivalLocationId;
    public int currentLocationId;
    #endregion



    #region UNITY
    private void Start()
    {
        InitSingleton();
    }
    #endregion



    #region HELPER METHODS
    /// <summary>
    /// Runs from Start, so main stays null during every Awake. Unlike the other managers, it is not
    /// kept across scene loads, and a second copy removes only this component.
    /// </summary>
    void InitSingleton()
    {
        if (main != null)
        {
            Destroy(this);
            return;
        }
        main = this;
    }

    /// <summary>
    /// The LocationManager is found by walking up from the player-name text, so that text must sit
    /// under one.
    /// </summary>
    public void SetUnitLocation(string _Location)
    {
        //-Sets our static class to this location instance
        LocationManager.main = playerUnitName.gameObject.GetComponentInParent<LocationManager>();

        //-Updates the overlay sent from server
        LocationManager.main.UpdatePlayerLocationText(_Location);
    }
    #endregion



    #region FIRESIM METHODS

    /// <summary>
    /// playerUnit must be set before this call, since its name fills the location label.
    /// GameManager.StartSimulation calls this, and the NIMS case does nothing.
    /// </summary>
    public void Init()
    {
        switch (simulation)
        {
            case Simulation.LEGACY:
                SFSManager.main.SFSRequest_LocationList();
                
                //-File will already be cached so it loads faster and all the data will already be there when we get to the sim scene
                SFSManager.main.SFSRequest_PreviewList();
                SFSManager.main.SFSRequest_OverlayList();

                //-Sets player name for their locaiton display
                playerUnitName.text = playerUnit.name;

                //-Initializes singleton to this instance
                LocationManager.main = playerUnitName.GetComponentInParent<LocationManager>();

                //-Turns off background screen so we can see the sim
                unitSelectionScreen.SetActive(false);

                //-Enables or disables the admin menu
                //-SFSUserVariables.IS_ADMIN is set to: -1 = unassigned, 0 = firefighter, 1 = admin
                if(SFSManager.main.thisUser.GetVariable(SFSUserVariables.IS_ADMIN).GetIntValue() == 1)
                {
                    // CheckForArrivalPoint uses the same test of 1 to leave an admin's equipment
                    // menu alone.
                    adminMenu.SetActive(true);
                }
                else
                {
                    adminMenu.SetActive(false);
                }
            break;

            case Simulation.NIMS:

            break;
        }
    }

    /// <summary>
    /// The URL joins the server URL, bucket path and scene path with nothing between them, so any
    /// separators must already be in those strings. sceneIDs[i] goes to the button at array
    /// position i, and sceneIDs must not be longer than directionButtons. Enabling instead matches
    /// a button whose id field equals i: sceneIDs of [5, 0, 7] enable the buttons with id 0 and 2,
    /// and a 0 entry leaves its button off.
    /// </summary>
    public void LoadSimScene(SFSScene _sfsScene)
    {
        currentLocationId = _sfsScene.id;
        InitVideo($"{GameManager.main.serverConfig.videoServerUrl}{GameManager.main.serverConfig.videoBucketPath}{_sfsScene.path}");

        for (int i = 0; i < _sfsScene.sceneIDs.Count; i++)
        {
            directionButtons[i].sceneID = _sfsScene.sceneIDs[i];
        }

        // Every button is disabled first so none stays enabled from the previous location.
        foreach (DirectionButton _dBtn in directionButtons)
        {
            _dBtn.SetEnabled(false);
        }

        for (int i = 0; i < _sfsScene.sceneIDs.Count; i++)
        {
            if (_sfsScene.sceneIDs[i] != 0)
            {
                foreach (DirectionButton _dBtn in directionButtons)
                {
                    if (_dBtn.id == i)
                    {
                        _dBtn.SetEnabled(true);
                        break;
                    }
                }
            }
        }

        //Check if we are at the arrival point
        CheckForArrivalPoint();
    }

    /// <summary>
    /// Hides the video display and error screen and shows the moving screen until OnMediaStarted
    /// reverses this. The playback path follows GameManager.main.videoPlayerType.
    /// </summary>
    public void InitVideo(string _url)
    {
        displayUGUI.enabled = false;
        videoErrorScreen.SetActive(false);
        movingScreen.SetActive(true);

        switch (GameManager.main.videoPlayerType)
        {
            case GameManager.PlayType.LOAD:
                LoadVideo(_url);
                break;
            case GameManager.PlayType.STREAM:
                StreamVideo(_url);
                break;
        }
    }

    public void LoadVideo(string _url)
    {
        StartCoroutine(ILoadVideo(_url));
    }

    public void StreamVideo(string _url)
    {
        mediaPlayer.OpenMedia(new MediaPath(_url, MediaPathType.AbsolutePathOrURL), true);
        // OpenMedia's second argument starts playback automatically. The listener removes itself
        // on the Started event, so it acts once per opened video.
        mediaPlayer.Events.AddListener(OnMediaStarted);
    }
    void OnMediaStarted(MediaPlayer _player, MediaPlayerEvent.EventType _event, ErrorCode _code)
    {
        if (_event == MediaPlayerEvent.EventType.Started)
        {
            displayUGUI.enabled = true;
            movingScreen.SetActive(false);
            mediaPlayer.Events.RemoveListener(OnMediaStarted);
        }
    }


    /// <summary>
    /// 
    /// - Send data to every player -> Converted in SFSManager//SFSWriteOverlayTemplate();
    /// 
    /// The data that is sent is a json string that is later converted back into an SFSOverlay and appended to a list
    /// <para>
    /// 
    /// </para> 
    /// </summary>
    public void SetOverlayTemplates(List<ISFSData> _dataToProcess)
    {
        // Each entry is cast to SFSData, so any other ISFSData type throws. Templates are appended
        // and not cleared here, so a second call adds a second copy.
        foreach (SFSData _sfsTemplate in _dataToProcess)
        {
            overlayTemplates.Add(_sfsTemplate.SFSOverlay());
        }
    }

    /// <summary>
    /// A linear scan by instanceId over the overlays placed at this location; the first match wins,
    /// and null means none matched.
    /// </summary>
    public UI_MagnetControls GetOverlayByID(int _id)
    {
        UI_MagnetControls _overlay = null;

        foreach (UI_MagnetControls _uiMC in locOverlaysInScene)
        {
            if (_uiMC.data.instanceId == _id)
            {
                _overlay = _uiMC;
                break;
            }
        }
        return _overlay;
    }

    /// <summary>
    /// Each GameObject is destroyed before the list is emptied, so the list holds no destroyed
    /// entries afterwards.
    /// </summary>
    public void ClearOverlays()
    {
        foreach (UI_MagnetControls _overlay in locOverlaysInScene)
        {
            Destroy(_overlay.gameObject);
        }
        locOverlaysInScene.Clear();
    }
    public void ConvertPlayerToVictim()
    {
        victimScreen.SetActive(true);
        SFSManager.main.ResetSFS();
    }

    /// <summary>
    /// The menu scene loads through a GameManager coroutine, so isSimInProgress is cleared before
    /// that load finishes. Passing false skips the explicit unload, since the single-mode load
    /// replaces the simulation scene anyway.
    /// </summary>
    public void EndSimulation()
    {
        SFSManager.main.ResetSFS();

        switch (simulation)
        {
            case Simulation.LEGACY:
                GameManager.main.LoadScene(GameManager.Scene.MainMenu, GameManager.Scene.Faust, false);
                break;

            case Simulation.NIMS:
                GameManager.main.LoadScene(GameManager.Scene.MainMenu, GameManager.Scene.NIMSFire, false);
                break;
        }
        GameManager.main.isSimInProgress = false;

        //-Testing
        Application.Quit();
    }

    public void CachePlayersAtLocation(List<int> _playersatLocation)
    {
        playersAtLocation.Clear();
        playersAtLocation = _playersatLocation;
    }

    /// <summary>
    /// Only the first non-null list is kept, and later calls are ignored. The arrival location is
    /// the first entry with shortName "A"; if none matches, arrivalLocationId keeps its serialized
    /// value.
    /// </summary>
    public void SetLocations(List<ISFSData> _locations)
    {
        if (locations == null)
        {
            locations = _locations;

            foreach (SFSLocation _location in _locations)
            {
                if (_location.shortName == "A")
                {
                    arrivalLocationId = _location.id;
                    break;
                }
            }

            CheckForArrivalPoint();
        }
    }

    /// <summary>
    /// Admins are skipped, so their equipment menu keeps whatever state it had. For everyone else
    /// the menu shows only while currentLocationId equals arrivalLocationId, and both LoadSimScene
    /// and SetLocations call this.
    /// </summary>
    public void CheckForArrivalPoint()
    {
        //These are organized so that the admin menu will always show, never hide if possible
        if(SFSManager.main.thisUser.GetVariable(SFSUserVariables.IS_ADMIN).GetIntValue() != 1)
        {
            if (currentLocationId == arrivalLocationId)
            {
                equipmentMenu.SetActive(true);
            }
            else
            {
                if (equipmentMenu.activeSelf)
                {
                    equipmentMenu.SetActive(false);
                }
            }
        }
    }

    public void RemoveAllOverlays()
    {
        // Only sends the request for active overlays; nothing is removed here.
        SFSManager.main.SFSRequest_OverlayListActive();
    }

    /// <summary>
    /// Acts only while isAttemptingToQuit is set. A remove request goes out for each instanceId,
    /// and isSimulationEndReady is raised straight after without waiting for replies. A null or
    /// empty list raises it at once.
    /// </summary>
    public void OnRemoveAllOverlaysResponse(List<ISFSData> _dataToProcess)
    {
        if (isAttemptingToQuit)
        {
            overlaysInSimulation = _dataToProcess;

            if(_dataToProcess != null && _dataToProcess.Count > 0)
            {

                foreach (SFSOverlay _overlay in overlaysInSimulation)
                {
                    SFSManager.main.SFSRequest_OverlayRemove(_overlay.instanceId);
                }
                isSimulationEndReady = true;
            }
            else
            {
                isSimulationEndReady = true;
            }
        }
    }
    #endregion



    #region COROUTINES
    public IEnumerator ILoadVideo(string _url)
    {
        //Hide nohands if there's an error, or if the video downloads successfully, show the video and hide nohands.
        videoErrorScreen.SetActive(false);
        movingScreen.SetActive(true);

        // The transition clip from StreamingAssets plays while the scene video downloads.
        mediaPlayer.OpenMedia(new MediaPath("transition.mp4", MediaPathType.RelativeToStreamingAssetsFolder), true);
        UnityWebRequest _uwr = UnityWebRequest.Get(_url);

        //This authorization token is not ideal, but using the token passed in from the login was not working. We need to be able to customize our login so that the token passes through and is stored in preferences.
        _uwr.SetRequestHeader("Authorization", GameManager.main.serverConfig.videoAuthorizationToken);

        //Send the request then wait here until it returns
        yield return _uwr.SendWebRequest();

        // Yielding on SendWebRequest already resumes once the request completes, so this loop
        // normally exits at once.
        while (!_uwr.isDone)
            yield return null;

        if (_uwr.isNetworkError || _uwr.isHttpError)
        {
            Debug.Log(_uwr.error);
            videoErrorScreen.SetActive(true);
        }
        else
        {
            //Success
            File.Delete(Application.streamingAssetsPath + "/_scene.mp4");
            // Every download overwrites the same file, so each location replaces the previous
            // location's video. File.Delete does not throw when the file is absent.
            File.WriteAllBytes(Application.streamingAssetsPath + "/_scene.mp4", _uwr.downloadHandler.data);
        }

        // Opens the saved file with autoplay, and the Started listener reveals the display as in
        // StreamVideo.
        mediaPlayer.OpenMedia(new MediaPath("_scene.mp4", MediaPathType.RelativeToStreamingAssetsFolder), true);
        mediaPlayer.Events.AddListener(OnMediaStarted);
    }
    
    #endregion
}
