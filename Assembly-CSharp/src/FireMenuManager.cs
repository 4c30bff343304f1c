/*
 * Drives the fire preview menu. Each time it is enabled it requests situation levels, locations
 * and preview states, and starts a coroutine that polls every 3 seconds until the three Set
 * methods have filled all three lists. OnPreviewFireStatement then picks the preview matching both
 * dropdowns and plays its video, either downloaded or streamed, according to GameManager's player
 * type. OnSetButton sends the ceiling fire toggle and chosen level, then asks for the preview list
 * again.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using RenderHeads.Media.AVProVideo;
using UnityEngine.UI;
using UnityEngine.Networking;

public class FireMenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake is the one reached.
    /// </summary>
    public static FireMenuManager main;

    [Header("Components")]
    [SerializeField] private TMP_Dropdown previewLocationDropdown;
    [SerializeField] private TMP_Dropdown situLevelDropdown;
    [SerializeField] private MediaPlayer mediaPlayer;
    [SerializeField] private DisplayUGUI displayUGUI;
    [SerializeField] private Toggle ceilingFireToggle;
    [SerializeField] private GameObject loadingIcon;

    [Header("Hidden")]
    public List<ISFSData> situationLevels;
    public List<ISFSData> locations;
    public List<ISFSData> previewStates;
    private ISFSData currentPreviewState;
    private int currentFireStateId;
    private int currentSelectedindex;

    public void Awake()
    {
        main = this;
    }


    private void OnEnable()
    {
        OnRefresh();
    }

    public void OnRefresh()
    {
        SFSManager.main.SFSRequest_SituationList();
        SFSManager.main.SFSRequest_LocationList();
        SFSManager.main.SFSRequest_PreviewList();

        StartCoroutine(ILoadFirstPreview());
    }

    public void SetSituationLevels(ISFSData _currentSituationLevel, List<ISFSData> _situationLevels)
    {
        // Dropdown options are built only from the first list received; later calls keep that list
        // and only move the selection.
        if(situationLevels == null)
        {
            situationLevels = _situationLevels;
            List<string> dropDownNames = new List<string>();
            for (int i = 0; i < situationLevels.Count; i++)
            {
                dropDownNames.Add(situationLevels[i].SFSSituation().desc_short);
            }
            situLevelDropdown.AddOptions(dropDownNames);
        }
        if(situationLevels != null)
        {
            // Selects the entry whose id equals the current level, e.g. ids 4, 7, 9 with current 7
            // gives index 1; with no match the stored index is kept.
            for (int i = 0; i < situationLevels.Count; i++)
            {
                if(situationLevels[i].SFSSituation().id == _currentSituationLevel.SFSSituation().id)
                {
                    currentFireStateId = _currentSituationLevel.SFSSituation().id;
                    currentSelectedindex = i;
                }
            }
            situLevelDropdown.value = currentSelectedindex;
        }
    }

    public void SetLocations(List<ISFSData> _locations)
    {
        if(locations == null)
        {
            locations = _locations;
            List<string> dropDownNames = new List<string>();
            for (int i = 0; i < locations.Count; i++)
            {
                dropDownNames.Add(locations[i].SFSLocation().shortName);
            }
            previewLocationDropdown.AddOptions(dropDownNames);
        }
        if(locations != null)
        {
            // This local hides the field and starts at the current selection, so a location id not
            // in the list leaves the dropdown where it was.
            int currentSelectedindex = previewLocationDropdown.value;
            for (int i = 0; i < locations.Count; i++)
            {
                if(locations[i].SFSLocation().id == SimulationManager.main.currentLocationId)
                {
                    currentSelectedindex = i;
                }
            }
            previewLocationDropdown.value = currentSelectedindex;
        }
    }

    public void SetPreviewStates(List<ISFSData> _previewStates)
    {
        if(previewStates != null) previewStates.Clear();
        previewStates = _previewStates;
    }

    public void OnSetButton()
    {
        // The ceiling step reads currentPreviewState chosen from the old preview list, so the
        // preview list is requested only after both changes are sent.
        SetFireCeilingState();
        SetSituationLevel();
        SFSManager.main.SFSRequest_PreviewList();
    }

    public void SetSituationLevel()
    {
        if(situationLevels[situLevelDropdown.value].SFSSituation().id != currentFireStateId)
        {
            currentFireStateId = situationLevels[situLevelDropdown.value].SFSSituation().id;
            SFSManager.main.SFSRequest_SetSituationLevel(situationLevels[situLevelDropdown.value].SFSSituation().id);

        }
    }

    public void SetFireCeilingState()
    {
        if(currentPreviewState == null) return;
        if(ceilingFireToggle.isOn)
        {
            // A ceilingFireId of 0 means the preview has no ceiling overlay, so one is created at
            // the screen centre, e.g. (960, 540, 1) on 1920x1080, with this user's id in the
            // second vector and the selected location.
            if(currentPreviewState.SFSPreview().ceilingFireId == 0)
            {
                SFSManager.main.SFSRequest_OverlayNew(
                    1,
                    "loc",
                    new SFSVector3(Screen.width / 2, Screen.height / 2, 1),
                    new SFSVector3(SFSManager.main.thisUser.Id, 0, 0),
                    locations[previewLocationDropdown.value].SFSLocation().id
                );
            }
        }
        else
        {
            if(currentPreviewState.SFSPreview().ceilingFireId != 0)
            {
                SFSManager.main.SFSRequest_OverlayRemove(currentPreviewState.SFSPreview().ceilingFireId);
            }
        }
    }

    public void OnPreviewFireStatement()
    {
        if(situationLevels != null && locations != null && previewStates != null)
        {
            int fireStateId = situationLevels[situLevelDropdown.value].SFSSituation().id;
            int locationId = locations[previewLocationDropdown.value].SFSLocation().id;
            string filename = "";

            foreach (ISFSData preview in previewStates)
            {
                // The first preview matching both ids wins, and the toggle is set to show whether
                // it has a ceiling overlay.
                if(preview.SFSPreview().situId == fireStateId && preview.SFSPreview().locId == locationId)
                {
                    currentPreviewState = preview;
                    filename = preview.SFSPreview().filename;
                    ceilingFireToggle.isOn = (currentPreviewState.SFSPreview().ceilingFireId == 0) ? false : true;
                    break;
                }
            }

            // Without a match no video is loaded and currentPreviewState keeps its earlier value.
            if(filename != "")
            {
                InitVideo(GameManager.main.serverConfig.videoServerUrl + GameManager.main.serverConfig.videoBucketPath + filename);
            }
        }
    }

    public void InitVideo(string _url)
    {
        // The display stays hidden and the loading icon shows until the first frame is ready; a
        // player type other than the two cases leaves it so.
        displayUGUI.enabled = false;
        loadingIcon.SetActive(true);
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
        // The local handler removes itself on the first FirstFrameReady event, so it reacts to one
        // start only.
        mediaPlayer.Events.AddListener(OnMediaStarted);

        void OnMediaStarted(MediaPlayer _player, MediaPlayerEvent.EventType _event, ErrorCode _code)
        {
            if(_event == MediaPlayerEvent.EventType.FirstFrameReady)
            {
                displayUGUI.enabled = true;
                loadingIcon.SetActive(false);
                mediaPlayer.Events.RemoveListener(OnMediaStarted);
            }
        }
    }

    public IEnumerator ILoadFirstPreview()
    {
        // Each retry starts a new coroutine rather than looping, and retries continue for as long
        // as any list is still null.
        yield return new WaitForSeconds(3f);

        if(situationLevels != null && locations != null && previewStates != null)
        {
            OnPreviewFireStatement();
        }
        else
        {
            StartCoroutine(ILoadFirstPreview());
        }
    }

    public IEnumerator ILoadVideo(string _url)
    {
        // hardcoded transition fire asset
        mediaPlayer.OpenMedia(new MediaPath("transition.mp4", MediaPathType.RelativeToStreamingAssetsFolder), true);

        UnityWebRequest uwr = UnityWebRequest.Get(_url);
        uwr.SetRequestHeader("Authorization", GameManager.main.serverConfig.videoAuthorizationToken);
        yield return uwr.SendWebRequest();

        while (!uwr.isDone) yield return null;

        // On failure only the error is logged; the code below still opens _preview.mp4, so
        // whatever file is there from an earlier download plays.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            // The old preview file is deleted before the new bytes are written under the same name
            // in the streaming assets folder.
            File.Delete(Application.streamingAssetsPath + "/_preview.mp4");
            File.WriteAllBytes(Application.streamingAssetsPath + "/_preview.mp4", uwr.downloadHandler.data);

        }
            mediaPlayer.OpenMedia(new MediaPath("_preview.mp4", MediaPathType.RelativeToStreamingAssetsFolder), true);
            mediaPlayer.Events.AddListener(OnPreviewMediaStarted);
    }

    /// <summary>
    /// Same role as the streaming handler: on the first frame it shows the video, hides the icon
    /// and unregisters itself.
    /// </summary>
    private void OnPreviewMediaStarted(MediaPlayer _player, MediaPlayerEvent.EventType _event, ErrorCode _code)
    {
        if(_event == MediaPlayerEvent.EventType.FirstFrameReady)
        {
            displayUGUI.enabled = true;
            loadingIcon.SetActive(false);
            mediaPlayer.Events.RemoveListener(OnPreviewMediaStarted);
        }
    }
}
