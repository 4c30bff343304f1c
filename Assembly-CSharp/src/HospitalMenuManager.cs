/*
 * Runs the hospital choice menu: on enable it shows one pooled button per hospital, and after a
 * choice it switches to a confirmation view listing the hospital and the player's temporary
 * patient list. Confirm and close both hide the menu and report the outcome to MyPlayer.
 * Confirming also refreshes the HUD at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HospitalMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject hospitalButtonPrefab;
    [SerializeField]
    private List<GameObject> hospitalButtons;
    [SerializeField]
    private GameObject confirmationMenu;
    [SerializeField]
    private GameObject hospitalMenu;
    [SerializeField]
    private VerticalLayoutGroup container;

    [SerializeField]
    private Text hospitalName;

    List<string> patientNames = new List<string>();
    [SerializeField]
    private List<Text> names = new List<Text>();


    private void OnEnable()
    {
        if (!hospitalMenu.activeInHierarchy) {
            hospitalMenu.SetActive(true);
        }

        PopulateButtons();
    }

    private void PopulateButtons()
    {
        // Button i is bound to hospital i, so the pool needs at least Global.HospitalCount
        // buttons.
        for( int i = 0; i < Global.HospitalCount; i++ ) {
            GameObject b = hospitalButtons[i];
            b.transform.SetParent(container.transform);
            b.GetComponent<HospitalID>().name = Global.HospitalNames[i];
            b.GetComponent<HospitalID>().text.text = Global.HospitalNames[i];
            b.SetActive(true);
        }
    }

    private void PopulateHospitalReport()
    {
        if(patientNames.Count > 0) {
            patientNames.Clear();
        }

        foreach (Text name in names) {
            name.text = "--";
        }

        foreach(PatientBase p in MyPlayer.main.tempPatients) {
            patientNames.Add(p.DialogName);
        }

        // tempHospitalId is the index that HospitalID.OnSelectHospital stored before calling
        // OnHospitalSelect.
        hospitalName.text = Global.HospitalNames[MyPlayer.main.tempHospitalId];

        for(int i = 0; i < names.Count; i++) {
            names[i].text = "";
        }

        // Name slots without a patient stay blank, and there must be at least as many slots as
        // patients.
        for(int i = 0; i < patientNames.Count; i++) {
            names[i].text = patientNames[i];
        }
    }

    public void OnHospitalSelect()
    {
        hospitalMenu.SetActive(false);
        confirmationMenu.SetActive(true);
        PopulateHospitalReport();
    }

    public void OnConfirmation()
    {
        gameObject.SetActive(false);
        confirmationMenu.SetActive(false);
        MyPlayer.main.OnDestinationSelect("Confirmed");
        // Refreshing here shows the vehicle's new patient state on the HUD without waiting for its
        // next tick.
        MyPlayer.main.hudDisplayScript.AssignDisplayIcons();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        MyPlayer.main.OnDestinationSelect("");
    }

}
