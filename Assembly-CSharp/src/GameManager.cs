using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using TMPro;

/// <summary>
/// Global hub for scene loading, prefab creation for menu options and shared server and login
/// settings, reached through the static main field.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Singleton")]
    public static GameManager main;


    [Header("Core")]
    public SFSUnit playerUnit;

    
    [Tooltip("Url for the folder containing the videos and other Server-side resources")]
    public ServerConfigData serverConfig;

    [System.Serializable]
    public class ServerConfigData
    {
        [Tooltip("Hardcoded Legacy value: http://videos.example/")]
        public string videoServerUrl;
        [Tooltip("Hardcoded Legacy value: sims/faust3/")]
        public string videoBucketPath;
        public string videoAuthorizationToken;
    }



    [Tooltip("Data container for subscription url and login token")]
    public LoginConfigData loginConfig;

    [System.Serializable]
    public class LoginConfigData
    {
        [Tooltip("Hardcoded Value: subscriptions.example/api/firesim/check-susbcription")]
        public string subscriptionUrl;
        [Tooltip("Hardcoded Value: <LOGIN_AUTHORIZATION_TOKEN>")]
        public string loginAuthorizationToken;
    }



    public enum PlayType
    {
        LOAD, //-Video loads then plays
        STREAM //-Video streams directly
    }
    [Tooltip("Enum for video player type. Only LOAD currently works properly")]
    public PlayType videoPlayerType;

    [Tooltip("Bool that determines whether we use cached legacy serverConfig settings or use data from login response")]
    public bool useLegacyConfig;

    [Header("Banks")]
    public List<GameObject> prefabBank = new List<GameObject>();
    public enum PrefabBank
    {
        SIMULATION_OPTION,
        UNIT_OPTION,
        OVERLAY_OPTION,
        PLAYER_OPTION
    }

    [Header("Loading Tasks")]
    public AsyncOperation loadingOperation;
    public bool isLoading = false;
    public bool isLoadingFinished = false;
    public enum Scene
    {
        MainMenu,
        Faust,
        NIMSFire
    }
    public bool isLoaded_Scene = false;

    [Header("Gameplay")]
    public bool isSimInProgress = false;

    [Space(5)]
    [SerializeField] GridLayoutGroup gridLayoutGroup;
    [SerializeField] VerticalLayoutGroup verticalLayoutGroup;

    private void Awake()
    {
        InitSingleton();
    }

    private void InitSingleton()
    {
        // A second copy destroys its whole GameObject and is not made persistent.
        if (main != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            main = this;
        }
        DontDestroyOnLoad(this);
    }

    #region UI ASSEIGNMENT METHODS
    /// <summary>
    /// !!!This method should be called at the end of the SFSGetLocationList() method!!!
    /// This method loads every simulation location available. If we do not get a name from the backend the location can be 
    /// hidden from player interaction. Once this is done we can then load the videos for the simulation.
    /// </summary>
    public void PopulateSimulationOptions(List<ISFSData> _dataToProcess)
    {
        //-This method populates each option into its prefab for user interaction
        foreach (ISFSData _sfsData in _dataToProcess)
        {
            CreatePrefab(PrefabBank.SIMULATION_OPTION, _sfsData);
        }
    }



    /// <summary>
    /// 
    /// - Populate UI with data from list -> Converted in SFSManager//SFSUnitList();
    /// 
    /// !!!This method should be called at the end of the SFSGetUnitList() method!!!
    /// This method loads every player unit available. Crew Commanders are the only ones loaded. Once this is done we wait 
    /// for user input to assign either a specific position to a player unit or if there are no player units we join the 
    /// observer position.
    /// <para>
    /// Throughout the application we show every option to the player. As the user makes different choices we update the UI 
    /// to show new options and hide branching options until decisions are made. This approach gives a guiding user experience.
    /// </para> 
    /// </summary>
    public void PopulateUnitOptions(List<ISFSData> _dataToProcess)
    {
        // Units are ordered by name before instantiation so the grid fills in a stable order.
        main.SortSFSData(_dataToProcess); //-Sorting for ordered instantiation by position //Grid layout prefers this

        foreach (ISFSData _unit in _dataToProcess)
        {
            CreatePrefab(PrefabBank.UNIT_OPTION, _unit);
        }
    }

    #endregion



    #region SCENE MANAGEMENT METHODS
    public void LoadScene(Scene _sceneToLoad, Scene _sceneToUnload, bool _isUnloading = false)
    {
        StartCoroutine(ILoadScene(_sceneToLoad, _sceneToUnload, _isUnloading));
    }

    private void OnLoadScene(Scene _sceneToLoad)
    {
        switch (_sceneToLoad)
        {
            case Scene.Faust:
                SFSManager.main.SFSRequest_UnitList();
                break;
        }
    }
    #endregion
    #region FIRESIM METHODS

    public void StartSimulation() //-Loads first simulation scene
    {
        SimulationManager.main.Init();
        isSimInProgress = true;
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    #endregion



    #region PREFAB CREATION METHODS
    public void CreatePrefab(PrefabBank _prefab, ISFSData _data)
    {
        switch (_prefab)
        {
            case PrefabBank.SIMULATION_OPTION:
                if (verticalLayoutGroup == null)
                {
                    verticalLayoutGroup = GameObject.FindObjectOfType<VerticalLayoutGroup>();
                }
                // The prefab bank list must be ordered to match the PrefabBank enum values, since
                // the enum is cast to an index.
                GameObject _simOption = Instantiate(prefabBank[(int)PrefabBank.SIMULATION_OPTION], verticalLayoutGroup.transform);
                _simOption.GetComponent<SimulationRoomOptionHandler>().Init(_data);               
                break;
            case PrefabBank.UNIT_OPTION:
                if (gridLayoutGroup == null)
                {
                    gridLayoutGroup = GameObject.FindObjectOfType<GridLayoutGroup>();
                }
                GameObject _unitOption = Instantiate(prefabBank[(int)PrefabBank.UNIT_OPTION], gridLayoutGroup.transform);
                _unitOption.GetComponent<UnitOptionHandler>().Init(_data);
                break;
            case PrefabBank.OVERLAY_OPTION:
                // Overlay and player options re-fetch their parent from MenuOrganizer on every
                // call into a local, leaving the cached vertical group for simulation options.
                VerticalLayoutGroup _overlayList = GameObject.FindObjectOfType<MenuOrganizer>().OverlayOptionsList;
                GameObject _overlayOption = Instantiate(prefabBank[(int)PrefabBank.OVERLAY_OPTION], _overlayList.transform);
                _overlayOption.GetComponent<OverlayOptionHandler>().Init(_data);
                break;
            case PrefabBank.PLAYER_OPTION:
                VerticalLayoutGroup _playerList = GameObject.FindObjectOfType<MenuOrganizer>().PlayerList;
                // The player list may be absent in the current scene; in that case no player
                // option is created.
                if (_playerList != null)
                {
                    GameObject _playerOption = Instantiate(prefabBank[(int)PrefabBank.PLAYER_OPTION], _playerList.transform);
                    _playerOption.GetComponent<PlayerOptionHandler>().Init(_data);
                }
                break;
        }
    }
    #endregion



    #region LIST METHODS
    /// <summary>
    /// Sorts in place, choosing the key by the first element: units by name, simulations by
    /// ascending id. An empty list is left untouched and a list of neither kind is not reordered.
    /// </summary>
    public void SortSFSData(List<ISFSData> _dataToProcess)
    {
        if (_dataToProcess.Count == 0)
            return;

        if (_dataToProcess[0] is SFSUnit)
        {
            _dataToProcess.Sort((x, y) =>
            {
                // Ordinal-culture string compare, so "Engine 10" sorts before "Engine 2".
                return x.SFSUnit().name.CompareTo(y.SFSUnit().name);
            });
        }
        else if (_dataToProcess[0] is SFSSimulation)
        {
            ISFSData _tempSim = new SFSSimulation();
            // Bubble sort over Count - 1 passes; with ids 3,1,2 the first pass gives 1,2,3 and the
            // later passes make no swaps.
            for (int i = 0; i < _dataToProcess.Count - 1; i++)
            {
                for (int j = 0; j < _dataToProcess.Count - 1; j++)
                {
                    if (_dataToProcess[j].SFSSimulation().id > _dataToProcess[j + 1].SFSSimulation().id)
                    {
                        _tempSim = _dataToProcess[j];
                        _dataToProcess[j] = _dataToProcess[j + 1];
                        _dataToProcess[j + 1] = _tempSim;
                    }
                }
            }
        }
    }
    #endregion

    IEnumerator ILoadScene(Scene _sceneToLoad, Scene _sceneToUnload, bool _isUnloading = false)
    {
        isLoading = true;
        // Loads by enum name in single mode, so the scene names in build settings must match the
        // Scene enum spelling exactly.
        loadingOperation = SceneManager.LoadSceneAsync(_sceneToLoad.ToString());

        // Scene-specific requests in OnLoadScene need the new scene's objects, so they wait until
        // loading is done.
        yield return new WaitUntil(() => loadingOperation.isDone);

        OnLoadScene(_sceneToLoad);

        if (_isUnloading)
            SceneManager.UnloadSceneAsync((int)_sceneToUnload);
        
        isLoading = false;
        isLoaded_Scene = true;

        yield break;
    }
}
