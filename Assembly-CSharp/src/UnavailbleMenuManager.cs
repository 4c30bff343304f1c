/*
 * Shows a panel explaining why a vehicle or patient action is refused, using messages set in the
 * inspector. OpenErrorPanel pauses the local player and picks the message by case. OnOpen fills in
 * text only when a patient is already following someone. OnClose hides the panel, unpauses the
 * player, restores the HUD and clears the driving, following and vehicle-full flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnavailbleMenuManager : MonoBehaviour
{
    [SerializeField] string vehicleIsFull;
    [SerializeField] string vehicleInUse;
    [SerializeField] string vehicleEnteringWithPatients;
    [SerializeField] string vehicleNoUse;
    [SerializeField] string vehicleNotQualified;
    [SerializeField] string patientPickupAlreadyFollowing;
    [SerializeField] string patientPickupDuringTreatment;

    [SerializeField] Text displayText;

    public enum UseCase
    {
        PATIENT_FOLLOWING, VEHICLE_FULL, VEHICLE_IN_USE, VEHICLE_NO_USE,
        VEHICLE_UNQUALIFIED, VEHICLE_PATIENTS, PATIENT_PICKUP_TREATING
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Only PATIENT_FOLLOWING writes text; any other reason shows whatever displayText last held.
    /// The medic is looked up by tempPlayerId twice, so that ID must name a known player.
    /// </summary>
    public void OnOpen(UseCase reason)
    {
        // special use case where you need the name of the medic who is following
        if (reason == UseCase.PATIENT_FOLLOWING)
        {
            string text = patientPickupAlreadyFollowing + " "
                + MyPlayer.main.GetPlayerById(MyPlayer.main.tempPlayerId).PlayerName
                + " " + MyPlayer.main.GetPlayerById(MyPlayer.main.tempPlayerId).LastName;
            displayText.text = text;
        }

        // open UI element
        gameObject.SetActive(true);
    }

    public void OpenErrorPanel(UseCase _error)
    {
        // The player stays paused until OnClose clears IsPaused.
        Global.MyPlayer.IsPaused = true;
        string textToDisplay = "";

        switch (_error)
        {
            case UseCase.VEHICLE_IN_USE:
                textToDisplay = vehicleInUse;
                break;
            case UseCase.VEHICLE_PATIENTS:
                textToDisplay = vehicleEnteringWithPatients;
                break;

            case UseCase.VEHICLE_FULL:
                textToDisplay = vehicleIsFull;
                // Showing the full-vehicle message also clears vehicleFullPlayers, which OnClose
                // would otherwise reset.
                Global.vehicleFullPlayers = false;
                break;
            case UseCase.VEHICLE_UNQUALIFIED:
                textToDisplay = vehicleNotQualified;
                break;
            case UseCase.VEHICLE_NO_USE:
                textToDisplay = vehicleNoUse;
                break;
            case UseCase.PATIENT_PICKUP_TREATING:
                textToDisplay = patientPickupDuringTreatment;
                break;
            // PATIENT_FOLLOWING has no case here, so it shows the uncategorized message.
            default:
                textToDisplay = "Uncategorized User Error";
                break;
        }

        displayText.text = textToDisplay;

        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        MyPlayer.main.MatchHudScreen();
        MyPlayer.main.IsPaused = false;

        // Each flag is cleared only if it is set, so closing with none raised changes only the HUD
        // and the pause state.
        if (Global.MyPlayer.isSomeoneDrivingMES)
        {
            Global.MyPlayer.isSomeoneDrivingMES = false;
        }

        if (Global.MyPlayer.arePatientsFollowing)
        {
            MyPlayer.main.arePatientsFollowing = false;
        }

        if (Global.vehicleFullPlayers)
        {
            Global.vehicleFullPlayers = false;
        }
    }

}
