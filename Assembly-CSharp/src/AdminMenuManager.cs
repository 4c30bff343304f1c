/*
 * Runs the admin menu: main-menu buttons, submenu switching, asset placement and IED description
 * sync. Button IDs 0–3 flip an admin flag. Firearms and invulnerability are sent through
 * sfsMyPlayer, speed is stored in Global.AdminSpeed, and god view goes to MyPlayer. Each flip then
 * updates an "off" overlay. Other IDs switch to a submenu or move lost patients. When the asset
 * submenu opens it captures a screen-centre ray, and choosing an asset places it where that ray
 * hits. IED name-to-description pairs live in a static map that is merged with a simulation room
 * variable and then written back to it. Close unpauses the player and hides the menu.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.UI;

public class AdminMenuManager : MonoBehaviour
{
    #region Variables
    #region General
    /// <summary>
    /// OnManageIEDs asks this manager to build its options each time the IED management submenu
    /// opens.
    /// </summary>
    [Header("Script Refs")]
    [SerializeField] private IEDMenuManager iedMenuManager;
    
    [Space(10)]
    [Header("Sub Menus")]
    [SerializeField] private GameObject mainMenuOptions;
    [SerializeField] private GameObject assetMenuOptions;
    [SerializeField] private GameObject manageIEDsMenuOptions;
    [SerializeField] private GameObject iedDetailsMenu;

    [Space(10)]
    [Header("Toggles")]
    public bool toggleFirearms;
    public bool toggleSpeed;
    public bool toggleInvulnerability;
    public bool toggleGodView;

    [Space(10)]
    [SerializeField] private List<GameObject> offOverlays = new List<GameObject>();

    private IEDHandler activeIED;

    /// <summary>
    /// Set in OnPlaceAsset and used in OnSelectAsset, so placement aims where the screen centre
    /// pointed when the asset submenu opened, not when the asset was chosen.
    /// </summary>
    private Ray rayRef;
    private RaycastHit hitRef;

    public AssetMenuManager AssetMenuManager;
    #endregion
    #endregion


    #region Unity Defaults
    private void OnEnable()
    {
        // Flags and overlays are rebuilt first, so reopening the menu after other UI changed admin
        // state shows the current values.
        CheckCurrentAdminStates();
        
        // Reopening always lands on the main options: any submenu left open is hidden before
        // mainMenuOptions is shown.
        if (!mainMenuOptions.activeSelf)
        {
            if (assetMenuOptions.activeSelf) assetMenuOptions.SetActive(false);
            if (manageIEDsMenuOptions.activeSelf) manageIEDsMenuOptions.SetActive(false);
            if(iedDetailsMenu.activeSelf) iedDetailsMenu.SetActive(false);

            mainMenuOptions.SetActive(true);

        }
    }
    #endregion


    #region Custom Functions

    #region MainMenu Options
    /// <summary>
    /// IDs 0–3 flip a toggle and then refresh its overlay from the new value; 4–6 open a submenu or
    /// run an action; any other ID closes the menu.
    /// </summary>
    public void OnSelectButton(int _buttonID)
    {
        switch (_buttonID)
        {
            // Firearms
            case 0:
                ToggleFirearms();
                ToggleOverlay(_buttonID);
                break;

            // Speed
            case 1:
                ToggleSpeed();
                ToggleOverlay(_buttonID);
                break;

            // Invuln
            case 2:
                ToggleInvulnerability();
                ToggleOverlay(_buttonID);
                break;

            // God View
            case 3:
                ToggleGodView();
                ToggleOverlay(_buttonID);
                break;

            // Place Assets
            case 4:
                OnPlaceAsset();
                break;

            case 5:
                OnManageIEDs();
                break;
            //find lost patients and spawn them back at the start.
            case 6:
                FindLostPatientsAndPlaceAtSpawn();
                break;

            // Close Wrench Menu
            default:
                Close();
                break;
        }
    }

    /// <summary>
    /// Overlay visibility is the inverse of the toggle. E.g. once toggleSpeed becomes true,
    /// offOverlays[1] is hidden. IDs outside 0–3 close the menu instead.
    /// </summary>
    private void ToggleOverlay(int _buttonID)
    {
        switch (_buttonID)
        {
            // Firearms
            case 0:
                offOverlays[_buttonID].SetActive(!toggleFirearms);
                break;

            // Speed
            case 1:
                offOverlays[_buttonID].SetActive(!toggleSpeed);
                break;

            // Invuln
            case 2:
                offOverlays[_buttonID].SetActive(!toggleInvulnerability);
                break;

            // God View
            case 3:
                offOverlays[_buttonID].SetActive(!toggleGodView);
                break;

            default:
                Close();
                break;
        }
    }

    /// <summary>
    /// Private function for toggling firearms status.
    /// </summary>
    private void ToggleFirearms()
    {
        toggleFirearms = !toggleFirearms;
        // The server call receives the new, already flipped value.
        MyPlayer.main.sfsMyPlayer.SFSAdmin_ToggleFirearms(toggleFirearms);
    }

    /// <summary>
    /// Private function for toggling admin speed.
    /// </summary>
    private void ToggleSpeed()
    {
        toggleSpeed = !toggleSpeed;

        // Speed is kept only in Global.AdminSpeed, as 1 for on and 0 for off;
        // CheckCurrentAdminStates reads it back on the next enable.
        if (toggleSpeed)
        {
            Global.AdminSpeed = 1;
        }
        else
        {
            Global.AdminSpeed = 0;
        }
    }

    /// <summary>
    /// Private function for toggling admin invulnerability.
    /// </summary>
    private void ToggleInvulnerability()
    {
        toggleInvulnerability = !toggleInvulnerability;
        MyPlayer.main.sfsMyPlayer.SFSAdmin_Invulnerability(toggleInvulnerability);
    }

    private void ToggleGodView()
    {
        toggleGodView = !toggleGodView;

        // God view is not re-read in CheckCurrentAdminStates, so this flag keeps its value across
        // menu reopenings.
        MyPlayer.main.OnToggleGodMode(toggleGodView);
    }

    private void OnManageIEDs()
    {
        mainMenuOptions.SetActive(false);
        manageIEDsMenuOptions.SetActive(true);
        iedMenuManager.SetOptions();
    }

    #endregion

    #region PlaceAssets Menu Options
    private void OnPlaceAsset()
    {
        // Ray through the screen centre in pixels; e.g. on a 1920x1080 screen it passes through
        // (960, 540).
        rayRef = Global.cam.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
        mainMenuOptions.SetActive(false);
        assetMenuOptions.SetActive(true);
    }
    /// <summary>
    /// Merges the name-to-description pairs stored in the simulation room variable into the local
    /// map. Each "items" entry supplies "item" as the key and "name" as the value. If the room,
    /// variable or array is missing, iedArray is null, i &lt; null is false, and nothing is added.
    /// </summary>
    public static void ReceiveAllIEDDescriptions()
    {
        SFSObject iedData = (SFSObject)Global.SimulationRoom?.GetVariable(SFSMessage.IED_DESCRIPTION)?
            .GetSFSObjectValue();
        SFSArray iedArray = (SFSArray)iedData?.GetSFSArray("items");
        for (int i = 0; i < iedArray?.Size(); i++)
        {
            AssetMenuManager.Map_IEDSFSOBjectNameToDescription.AddOverride(iedArray.GetSFSObject(i).GetUtfString("item"), 
                iedArray.GetSFSObject(i).GetUtfString("name"));
        }
    }
    /// <summary>
    /// Pulls the room's current descriptions into the local map before serialising it. Entries
    /// already in the room are therefore kept in the resent variable, and the whole map goes back
    /// as one room variable.
    /// </summary>
    public static void SendAllIEDDescriptions()
    {
        ReceiveAllIEDDescriptions();
        List<RoomVariable> variables = new List<RoomVariable>();
        RoomVariable IED_Data = new SFSRoomVariable(SFSMessage.IED_DESCRIPTION, GetIEDDescriptionsMessage());
        variables.Add(IED_Data);
        Global.SendRoomVariableRequest(variables, Global.SimulationRoom);
    }
    /// <summary>
    /// Builds the "items" array that ReceiveAllIEDDescriptions reads, with one object per map entry
    /// under the same "item" and "name" keys.
    /// </summary>
    protected static SFSObject GetIEDDescriptionsMessage()
    {
        SFSObject iedData = new SFSObject();
        SFSArray iedArray = new SFSArray();
        foreach (var pair in AssetMenuManager.Map_IEDSFSOBjectNameToDescription)
        {
            SFSObject dataForSingleIED = new SFSObject();
            dataForSingleIED.PutUtfString("item", pair.Key);
            dataForSingleIED.PutUtfString("name", pair.Value);
            iedArray.AddSFSObject(dataForSingleIED);
        }
        iedData.PutSFSArray("items", iedArray);
        return iedData;
    }
    /// <summary>
    /// Places an asset only when the stored ray hits within 25 units and fewer than 5 IEDs are in
    /// the scene; the menu closes either way.
    /// </summary>
    public void OnSelectAsset(int _buttonID)
    {
        if (Physics.Raycast(rayRef, out hitRef, 25) && MyPlayer.main.iedController.IEDsInScene.Count < 5)
        {
            // The name is built from Global.AssetsPlacedIndex and is also the map key, labelled
            // with the default text of the chosen button.
            string name = "Asset_" + Global.AssetsPlacedIndex; 
            AssetMenuManager.Map_IEDSFSOBjectNameToDescription.AddOverride(name, AssetMenuManager.DefaultLabels[_buttonID].text);
            List<int> iedViewingOnlyPlayerIds = new List<int>();
            foreach (var player in Global.Players)
            { 
                iedViewingOnlyPlayerIds.Add(player.Id);
            }
            // Descriptions, including the new entry, are published before the place request is
            // sent.
            SendAllIEDDescriptions();
            MyPlayer.main.sfsMyPlayer.SFSAdmin_PlaceAsset(name, _buttonID, hitRef.point,
                MyPlayer.main.transform.rotation.eulerAngles, Global.PlayerId, false, 0, 0, 0, 0, 0, 0);
        }
        Close();
    }

    #endregion

    #region Admin Toggle Safe Checks
    /// <summary>
    /// Check's for current admin states if Wrench Menu is closed and reopened due to actions from other UI.
    /// </summary>
    private void CheckCurrentAdminStates()
    {
        // Check for Firearms
        if (Global.adminObj.GetBool("firearms"))
        {
            // Firearms and invulnerability are read from Global.adminObj, which also sets the
            // matching Global int flags to 1 or 0; speed is read from Global.AdminSpeed instead.
            Global.firearmshot = 1;
            toggleFirearms = true;
            // ToggleOverlay is called in both branches, so each overlay matches the current
            // state.
            ToggleOverlay(0);
        }
        else
        {
            Global.firearmshot = 0;
            toggleFirearms = false;
            ToggleOverlay(0);
        }

        // Check for Speed
        if (Global.AdminSpeed == 1)
        {
            toggleSpeed = true;
            ToggleOverlay(1);
        }
        else
        {
            toggleSpeed = false;
            ToggleOverlay(1);
        }

        // Check for Invulnerability
        if (Global.adminObj.GetBool("invulnerability"))
        {
            Global.invulnerability = 1;
            toggleInvulnerability = true;
            ToggleOverlay(2);
        }
        else
        {
            Global.invulnerability = 0;
            toggleInvulnerability = false;
            ToggleOverlay(2);
        }
    }
    #endregion
    
    #region Manage IED Menu Options Buttons
    /// <summary>
    /// Swaps the IED list panel for the details panel; BackOutOfDetailsMenu does the reverse.
    /// </summary>
    public void OnViewIEDDetails()
    {
        manageIEDsMenuOptions.SetActive(false);
        iedDetailsMenu.SetActive(true);
    }

    public void BackOutOfDetailsMenu()
    {
        iedDetailsMenu.SetActive(false);
        manageIEDsMenuOptions.SetActive(true);
    }

    #endregion

    public void Close()
    {
        // Closing unpauses the player, hides the admin menu object and restores the match HUD.
        MyPlayer.main.IsPaused = false;
        MyPlayer.main.adminMenu.SetActive(false);
        MyPlayer.main.MatchHudScreen();

    }
    /// <summary>
    /// A patient counts as lost when it is below y = -100 and its TriageLevel is -1. Each lost
    /// patient is moved with ForceEndMove to the scene's PatientStartPoint, which is looked up once
    /// per lost patient.
    /// </summary>
    private void FindLostPatientsAndPlaceAtSpawn()
    {
        foreach (var patient in Global.Patient.Patients)
        {
            if (patient.transform.position.y < -100 && patient.TriageLevel == -1)
            {
                Vector3 newPos = FindObjectOfType<PatientStartPoint>().gameObject.transform.position;
                patient.gameObject.GetComponent<SimplePatient>().ForceEndMove(newPos);
                Debug.Log($"AdminMenuManager//FindLostPatientsAndPlaceAtSpawn//Successfully Places Patient {patient.Id} at start point!");
            }
        }
    }
    #endregion
}
