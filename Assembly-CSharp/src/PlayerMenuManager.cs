/*
 * Drives the player-management menu: it lists connected players as selectable rows and sends move,
 * injury and direct-message requests for the selected ones. OnEnable calls OnRefresh, which fills
 * the injury dropdown and asks SFSManager for the player-location list. The reply arrives later in
 * ReceivePlayerOptions, which rebuilds players and the rows while keeping earlier selections by
 * unit id. Static members reach the instance through main, which Awake sets, so that instance must
 * have woken before they run.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class PlayerMenuManager : MonoBehaviour
{
    /// <summary>
    /// Scratch list used only inside ReceivePlayerOptions to carry selected unit ids across a
    /// rebuild; it is emptied before and after each use.
    /// </summary>
    private static List<int> SelectedUnits = new List<int>();

    /// <summary>
    /// Last instance to run Awake; the static methods and PlayerOptionHandler.Init reach the menu
    /// through it.
    /// </summary>
    public static PlayerMenuManager main;

    [Header("Components")]
    [SerializeField] private TMP_Dropdown locationDropdown;
    [SerializeField] private TMP_Dropdown injuryDropdown;
    [SerializeField] private TMP_InputField inputField;

    [Header("Player Options")]
    public List<PlayerOptionHandler> playerOptions;
    /// <summary>
    /// Player records parsed by the latest ReceivePlayerOptions, in the order the server sent them.
    /// </summary>
    public List<PlayerInfo> players = new List<PlayerInfo>();

    [Header("Injury Dropdown Options")]
    [SerializeField] private List<string> playerInjuries;

    [Header("Hidden")]
    public List<ISFSData> locations;
    /// <summary>
    /// Index of the simulation's current location within locations; it stays at its old value,
    /// initially 0, if no id matches.
    /// </summary>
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
        CheckAvailableInjuries();
        CheckAvailablePlayers();
    }

    public void SetLocations(List<ISFSData> _locations)
    {
        // Runs only while locations is null, so the first list passed wins and later calls leave
        // the dropdown unchanged.
        if (locations == null)
        {
            locations = _locations;

            List<string> tempLocations = new List<string>();

            locationDropdown.ClearOptions();

            for (int i = 0; i < locations.Count; i++)
            {
                tempLocations.Add(locations[i].SFSLocation().shortName);

                // Example: if the current location id matches the third entry,
                // currentSelectedindex becomes 2 and the dropdown opens on that entry.
                if (locations[i].SFSLocation().id == SimulationManager.main.currentLocationId)
                {
                    currentSelectedindex = i;
                }
            }
            try
            {
                locationDropdown.AddOptions(tempLocations);
                locationDropdown.value = currentSelectedindex;
            }
            catch
            {
                Debug.Log("TO FIX: PlayerMenuManager.SetLocations() NullRefException line 82");
            }
        }
    }

    public void SelectAll()
    {
        // Works through main rather than this, so it changes the registered instance's rows.
        foreach (PlayerOptionHandler playerOption in main.playerOptions)
        {
            if (!playerOption.isSelected)
            {
                playerOption.ToggleSelected();
            }
        }
    }
    public void SelectNone()
    {
        foreach (PlayerOptionHandler playerOption in main.playerOptions)
        {
            if (playerOption.isSelected)
            {
                playerOption.ToggleSelected();
            }
        }
    }
    /// <summary>
    /// Static twin of SelectNone for callers that hold no reference to the menu.
    /// </summary>
    public static void DeselectAllPlayers()
    {
        foreach (PlayerOptionHandler playerOption in main.playerOptions)
        {
            if (playerOption.isSelected)
            {
                playerOption.ToggleSelected();
            }
        }
    }
    public static void ReceivePlayerOptions(SFSObject receivedData)
    {
        // Each entry of "results" is one player object carrying unit, user and location fields.
        ISFSArray usersArray = receivedData.GetSFSArray("results");

        // Selection is remembered by unit id because the rows are about to be destroyed and
        // rebuilt.
        SelectedUnits.Clear();

        foreach (PlayerOptionHandler playerOption in main.playerOptions)
        {
            if (playerOption.isSelected)
            {
                SelectedUnits.Add(playerOption.data.unit.id);
            }
            // Unity destroys the object at the end of the frame; the list is cleared right after
            // the loop, so stale rows are not read again.
            Destroy(playerOption.gameObject);
        }

        main.playerOptions.Clear();
        main.players.Clear();

        for (int i = 0; i < usersArray.Size(); i++)
        {
            SFSObject player = (SFSObject)usersArray.GetSFSObject(i);

            int unitID = player.GetInt("UnitID");
            string unitName = player.GetUtfString("Unit_Name");
            string unitCallsign = player.GetUtfString("Unit_Callsign");

            int sfsUserID = player.GetInt("SFSUserID");

            SFSUnit unit = new SFSUnit(unitID, unitName, unitCallsign);

            // Can be null if the client knows no user with that id; such a player still gets a row
            // but is left out by the send methods.
            User user = SFSManager.main.SFS.UserManager.GetUserById(sfsUserID);

            

            PlayerInfo.Location location = new PlayerInfo.Location(player.GetUtfString("Location_ShortName"), player.GetInt("LocationID"));

            PlayerInfo currentPlayerInfo = new PlayerInfo(user, unit, location);

            main.players.Add(currentPlayerInfo);
        }

        foreach (PlayerInfo p in main.players)
        {
            // Each created prefab is expected to run PlayerOptionHandler.Init, which appends to
            // main.playerOptions, so that list is filled before the loop below.
            GameManager.main.CreatePrefab(GameManager.PrefabBank.PLAYER_OPTION, p);
        }

        // Example: if units 4 and 9 were selected and the new list still holds unit 9, only the
        // row for unit 9 is toggled back on.
        for (int i = 0; i < main.playerOptions.Count; i++)
        {
            if (SelectedUnits.Contains(main.playerOptions[i].data.unit.id))
            {
                main.playerOptions[i].ToggleSelected();
            }
        }

        SelectedUnits.Clear();
    }
    
    public static void CheckAvailablePlayers()
    {
        // Sends a request only; the answer comes back through ReceivePlayerOptions. Nothing
        // happens when no SFSManager is set.
        SFSManager.main?.SFSRequest_PlayerLocationList();
    }

    public void CheckAvailableInjuries()
    {
        try
        {
            // Clearing first keeps repeated refreshes from stacking duplicate entries.
            injuryDropdown.ClearOptions();
            injuryDropdown.AddOptions(playerInjuries);
        }
        catch
        {
            Debug.Log("TO FIX: PlayerMenuManager.CheckAvailableInjuries() NullRefException line 138");
        }
    }

    public void OnMovePlayer()
    {
        List<int> userIDs = new List<int>();
        foreach (PlayerOptionHandler playerOption in playerOptions)
        {
            // Rows without a resolved user are left out of the id list.
            if (playerOption.isSelected && playerOption.data.user != null)
            {
                userIDs.Add(playerOption.data.user.Id);
            }
        }
        // The dropdown value indexes locations directly, which depends on both having the same
        // order.
        SFSManager.main.SFSMessage_MovePlayer(userIDs, locations[locationDropdown.value].SFSLocation().id);
    }

    public void OnAssignInjury()
    {
        UI_ButtonHelper uI_Button = FindObjectOfType<UI_ButtonHelper>();
        
        // With the confirm toggle off, nothing is sent and the helper's toggle handler runs
        // instead.
        if (uI_Button.ConfirmUnitMaydayToggle.isOn is true)
        {
            List<int> userIDs = new List<int>();
            foreach (PlayerOptionHandler playerOption in playerOptions)
            {
                if (playerOption.isSelected && playerOption.data.user != null)
                {
                    userIDs.Add(playerOption.data.user.Id);
                    // Called once for each qualifying selected player, so two selected players
                    // trigger it twice.
                    uI_Button.OnDropVictim4clicked();
                }
            }

            SFSManager.main.SFSMessage_AssignInjury(userIDs);
        }
        else
        {
            uI_Button.OnMaydayToggleChanged();
        }
    }

    public void OnSendMessage()
    {
        string message = inputField.text;

        List<int> userIDs = new List<int>();
        foreach (PlayerOptionHandler playerOption in playerOptions)
        {
            if (playerOption.isSelected && playerOption.data.user != null)
            {
                userIDs.Add(playerOption.data.user.Id);
            }
        }

        SFSManager.main.SFSMessage_SendDirectMessage(userIDs, message);
    }
}
