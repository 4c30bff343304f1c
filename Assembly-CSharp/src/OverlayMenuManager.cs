/*
 * Runs the overlay menu. On enable it asks SFSManager for the active overlays and fills the injury
 * dropdown for the current victim choice. OnAddVictim passes the chosen injury and victim to
 * UI_CarryingHelper and UI_ButtonHelper, and SetOverlayList rebuilds the list rows from overlay
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class OverlayMenuManager : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private TMP_Dropdown victimDropdown;
    [SerializeField] private TMP_Dropdown injuryDropdown;
    [SerializeField] private Button addButton;
    [SerializeField] private UI_ButtonHelper buttonHelper;
    [SerializeField] private UI_CarryingHelper carryingHelper;

    [Header("Injury Dropdown Options")]
    [SerializeField] private List<String> victimInjuries;
    [SerializeField] private List<String> fireFighterInjuries;

    [Header("Hidden")]
    public List<OverlayOptionHandler> overlayOptions;

    private void OnEnable() 
    {
        SFSManager.main.SFSRequest_OverlayListActive();
        CheckAvailableInjuries();
    }

    public void OnAddVictim()
    {
        // While anything is being carried, nothing is added and a direct message goes to this user
        // only.
        if(FindObjectOfType<UI_CarryingHelper>().equipment != UI_CarryingHelper.Equipment.NONE)
        {
            SFSManager.main.SFSMessage_SendDirectMessage(
                new List<int>
            {
                SFSManager.main.thisUser.Id,
            }, "Please SET DOWN the object you are carrying before adding another."
            );
        }
        else
        {
            // Missing helpers are looked up once and kept.
            if(buttonHelper == null)
            {
                buttonHelper = FindObjectOfType<UI_ButtonHelper>();
            }

            if(carryingHelper == null)
            {
                carryingHelper = FindObjectOfType<UI_CarryingHelper>();
            }

            // The injury index is stored in the y component of sliderDepthPosRot before the drop
            // call.
            carryingHelper.sliderDepthPosRot.y = injuryDropdown.value;

            // Victim indices 0 to 3 map to victims 1 to 4; any other index does nothing.
            switch (victimDropdown.value)
            {
                case 0:
                    buttonHelper.OnDropVictim1clicked();
                    break;
                case 1:
                    buttonHelper.OnDropVictim2clicked();
                    break;
                case 2:
                    buttonHelper.OnDropVictim3clicked();
                    break;
                case 3:
                    buttonHelper.OnDropVictim4clicked();
                    break;
            }
        }
    }

    public void CheckAvailableInjuries()
    {
        int dropDownIndex = victimDropdown.value;
        // Index 3 gets the firefighter injury list, every other index the victim list.
        if(dropDownIndex == 3)
        {
            injuryDropdown.ClearOptions();
            injuryDropdown.AddOptions(fireFighterInjuries);
        }
        else
        {
            injuryDropdown.ClearOptions();
            injuryDropdown.AddOptions(victimInjuries);
        }
    }

    public void SetOverlayList(List<ISFSData> _overlays)
    {

        // Old rows are destroyed and the list emptied; OverlayOptionHandler.Init adds each new row
        // back into overlayOptions.
        if(overlayOptions.Count > 0)
        {
            foreach(OverlayOptionHandler overlayOption in overlayOptions)
            {
                Destroy(overlayOption.gameObject);
            }
        }

        overlayOptions.Clear();

        foreach (ISFSData overlayData in _overlays)
        {
            GameManager.main.CreatePrefab(GameManager.PrefabBank.OVERLAY_OPTION, overlayData);
        }
    }
}
