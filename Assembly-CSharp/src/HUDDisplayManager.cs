/*
 * Refreshes the HUD with the player's name and the unit being followed, and, inside a vehicle, the
 * vehicle name and its patients. Start fills it once and Update repeats the fill every tickRate
 * frames; other code can also call AssignDisplayIcons directly. Up to three patients each get
 * their own slot, coloured by triage level, while more than three collapse into a single count in
 * the fourth slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HUDDisplayManager : MonoBehaviour
{
    [SerializeField]
    private GameObject unitIcon;
    [SerializeField]
    private GameObject followingIcon;
    [SerializeField]
    private GameObject vehicleIcon;
    [Space(10)]
    [SerializeField]
    private Text unitText;
    [SerializeField]
    private Text followingText;
    [SerializeField]
    private Text vehicleText;
    [Space(10)]
    [SerializeField]
    private List<GameObject> patientIcons;
    [SerializeField]
    private List<Text> patientNames;
    [SerializeField]
    private List<Image> patientColorBorder;
    [SerializeField]
    private List<Image> patientColorBG;
    [SerializeField]
    private float tickRate;
    // Start is called before the first frame update
    void Start() 
    {
        AssignDisplayIcons();
    }

    // Update is called once per frame
    void Update()
    {
        // With tickRate 30 this refreshes on frames 30, 60, 90 and so on.
        if (Time.frameCount % tickRate == 0) {
            AssignDisplayIcons();
        }
    }

    public void AssignDisplayIcons()
    {
        unitText.text = Global.PlayerName;
        if (MyPlayer.main.isJoined) {
            followingIcon.SetActive(true);
            followingText.text = Global.MyPlayer.pointman;
        }
        else {
            followingIcon.SetActive(false);
        }
        if (MyPlayer.main.isDriving || MyPlayer.main.isPassenger) {
            // All patient slots are hidden first so that slots left over from an earlier refresh
            // with more patients do not stay visible.
            foreach (GameObject g in patientIcons) {
                g.SetActive(false);
            }
            vehicleIcon.SetActive(true);
            // Underscores in the vehicle name are shown as spaces.
            vehicleText.text = Global.MyPlayer.vehicleName.Replace("_", " ");

            int[] ids = Global.vehicles.getSFSVehicle(MyPlayer.main.vehicleName).getPatientsArray();

            // One to three ids fill slots 0..2 in order, and an id with no matching patient leaves
            // its slot hidden; with no ids, all slots stay hidden.
            if (ids.Length != 0 && ids.Length <= 3) {
                for (var i = 0; i < ids.Length; i++) {
                    PatientBase p = Global.Patient.GetPatientById(ids[i]);
                    if (p != null) {
                        AssignPatientIcon(i, p);
                    }
                }
                return;
            }
            else if (ids.Length > 3) {
                // e.g. five patients show only the fourth slot, reading "x 5".
                AssignPatentNumber(ids.Length);
                return;
            }
        }
        else {
            vehicleIcon.SetActive(false);
            foreach (GameObject g in patientIcons) {
                g.SetActive(false);
            }
        }
    }

    void AssignPatientIcon(int i, PatientBase p)
    {
        patientIcons[i].SetActive(true);
        patientNames[i].text = p.DialogName;

        switch (p.TriageLevel) {
            case 0:
                patientColorBorder[i].color = Color.black;
                patientColorBG[i].color = Color.black;
                break;
            case 1:
                patientColorBorder[i].color = Color.red;
                patientColorBG[i].color = Color.red;
                break;
            case 2:
                patientColorBorder[i].color = Color.yellow;
                patientColorBG[i].color = Color.yellow;
                break;
            case 3:
                patientColorBorder[i].color = Color.green;
                patientColorBG[i].color = Color.green;
                break;
            default:
                patientColorBorder[i].color = Color.white;
                patientColorBG[i].color = Color.white;
                break;
        }
    }

    private void AssignPatentNumber(int num)
    {
        // Slot 3 is the fourth entry, so these lists need at least four slots.
        patientIcons[3].SetActive(true);
        patientNames[3].text = "x " + num;
    }
}
