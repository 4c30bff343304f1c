/*
 * Each time the menu is enabled, it requests the location list and refills the injury dropdown.
 * The victim dropdown index chooses which of four drop actions the button helper runs, and index 3
 * swaps the injury choices to the firefighter list.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class VictimMenuManager : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private TMP_Dropdown victimDropdown;
    [SerializeField] private TMP_Dropdown injuryDropdown;
    [SerializeField] private Button addButton;

    [SerializeField] private UI_ButtonHelper buttonHelper;

    [Header("Injury Dropdown Options")]
    [SerializeField] private List<string> victimInjuries;
    [SerializeField] private List<string> fireFighterInjuries;

    private void OnEnable()
    {
        SFSManager.main.SFSRequest_LocationList();
        CheckAvailableInjuries();
    }

    public void OnAddVictim()
    {
        // The helper is looked up in the scene only if the inspector left it empty.
        if (buttonHelper == null)
            buttonHelper = FindObjectOfType<UI_ButtonHelper>();

        // Indices 0 to 3 map to victims 1 to 4; any other value does nothing.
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

    public void CheckAvailableInjuries()
    {
        switch (victimDropdown.value)
        {
            case 3:
                // Options are cleared first, so repeated calls replace the list rather than append
                // to it.
                injuryDropdown.ClearOptions();
                injuryDropdown.AddOptions(fireFighterInjuries);
                break;
            default:
                injuryDropdown.ClearOptions();
                injuryDropdown.AddOptions(victimInjuries);
                break;
        }
    }
}
