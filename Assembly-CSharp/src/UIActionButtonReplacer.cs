/*
 * A UIActionButtonNew variant that turns itself off in Update, plus a check that gives the same
 * condition used to lock pickup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIActionButtonReplacer : UIActionButtonNew {

    public UIActionButtonReplacee Replacee;
    public TextMeshProUGUI DestinationText;
    public string OriginalText;

    public override void Update() {
        // Turns off its own GameObject at its first Update, so the base per-tick checks never run
        // for it.
        this.gameObject.SetActive(false);
    }

    public bool Conditions() {
        // Without a panel, the result depends on the patient's PlayerId and the local player's
        // treating flag, as in the pickup lock.
        if (activePatientPanel == null && activePatient != null) {
            if (activePatient.PlayerId != 0 || Global.MyPlayer.isTreating) {
                return true;
            } else {
                return false;
            }
        }

        // With no patient and no panel, only the player's treating flag counts.
        if (Global.MyPlayer.isTreating || (activePatientPanel != null && (activePatientPanel.isMyTreatmentOngoing || activePatientPanel.isOtherTreatmentOngoing))) {
            return true;
        } else {
            return false;
        }
    }
}
