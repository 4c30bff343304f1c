/*
 * Shows a floating panel for Core's active patient that turns toward the player and refreshes its
 * blood-cross fill from Core.glanceableActive every frame. On Start it hides its first child and
 * fills name, description and vitals once while isFirstOpening is true, so that fill shows the
 * witness statement. It then clears the flag, so later calls to AssignLimbName or
 * AssignDescription show the body region instead.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UITreatmentPanel : MonoBehaviour
{
    public PatientBase activePatient;
    public InjuryMarker.InjuryRegion region;

    [SerializeField] bool isFirstOpening = true;
    [SerializeField] private string[] vitals;

    [Space(10)]
    [SerializeField] TextMeshProUGUI tabText;
    [SerializeField] TextMeshProUGUI panelName;
    [SerializeField] TextMeshProUGUI descriptionText;

    [Space(10)]
    [SerializeField] TextMeshProUGUI bpText;
    [SerializeField] TextMeshProUGUI pText;
    [SerializeField] TextMeshProUGUI rText;
    [SerializeField] TextMeshProUGUI crText;
    [SerializeField] TextMeshProUGUI eText;
    [SerializeField] TextMeshProUGUI vText;
    [SerializeField] TextMeshProUGUI mText;

    [Space(10)]
    public Image bloodcrossFill;

    private void Awake()
    {
        // Core.activePatient must be set before the panel is created, since Awake runs at
        // instantiation and reads it.
        OnAwake();
    }

    private void Start()
    {
        OnStart();
    }

    private void Update()
    {
        FacePlayer();
        ApplyData();
    }

    private void FacePlayer()
    {
        transform.LookAt(MyPlayer.GetFacePoint());
    }
    private void ApplyData()
    {
        // Core.glanceableActive must stay set while the panel exists, because its bloodLevel is
        // read every frame.
        bloodcrossFill.fillAmount = Core.glanceableActive.data.bloodLevel;
    }

    void OnAwake()
    {
        activePatient = Core.activePatient;
    }

    void OnStart()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        PopulatePanel();
    }

    private void PopulatePanel()
    {
        AssignLimbName();
        AssignDescription((int)region);
        AssignVitals();

        isFirstOpening = false;
    }

    /// <summary>
    /// After the first opening the region's label is shown, and a region without a case falls back
    /// to the witness title.
    /// </summary>
    public void AssignLimbName()
    {
        if (isFirstOpening)
        {
            panelName.text = "Witness Statement";
        }
        else
        {
            switch (region)
            {
                case InjuryMarker.InjuryRegion.HEAD:
                    panelName.text = "Head";
                    break;
                case InjuryMarker.InjuryRegion.BODY:
                    panelName.text = "Torso";
                    break;
                case InjuryMarker.InjuryRegion.ARM_LEFT:
                    panelName.text = "Left Arm";
                    break;
                case InjuryMarker.InjuryRegion.ARM_RIGHT:
                    panelName.text = "Right Arm";
                    break;
                case InjuryMarker.InjuryRegion.LEG_LEFT:
                    panelName.text = "Left Leg";
                    break;
                case InjuryMarker.InjuryRegion.LEG_RIGHT:
                    panelName.text = "Right Leg";
                    break;
                default:
                    panelName.text = "Witness Statement";
                    break;
            }
        }
    }

    public void AssignDescription(int bodyRegionSelected)
    {
        //if it's the first time
        if (isFirstOpening)
        {
            if (Core.glanceableActive.data.isWitness)
            {
                // Keeps the text from the last "STATEMENT:" marker on, marker included; a missing
                // marker or a non-witness gets the fallback line.
                int statementStart = activePatient.DialogPresentation.LastIndexOf("STATEMENT:");
                string statement = statementStart >= 0 ? activePatient.DialogPresentation.Substring(statementStart) : "Witness has no information.";
                descriptionText.text = statement;
            }
            else
            {
                descriptionText.text = "Witness has no information.";
            }
        }
        //assess reveal
        else
        {
            descriptionText.text = GetInjuryDescription(bodyRegionSelected);
        }
    }

    /// <summary>
    /// Fills the labels only on the first opening, from the first seven values that GetVitals
    /// returns.
    /// </summary>
    public void AssignVitals()
    {
        if(isFirstOpening)
            {
        vitals = activePatient.GetComponent<MedMath>().GetVitals(activePatient.Weight);
        bpText.text = vitals[0];
        pText.text = vitals[1];
        rText.text = vitals[2];
        crText.text = vitals[3];
        eText.text = vitals[4];
        vText.text = vitals[5];
        mText.text = vitals[6];
            }
    }

    /// <summary>
    /// Returns the injury text whose key equals the selected region, but only when some treatment
    /// has that same bdID; otherwise a single space.
    /// </summary>
    public string GetInjuryDescription(int bodyRegionSelected)
    {
        string toReturn = " ";
        foreach (KeyValuePair<int, string> data in Core.activePatient.GetInjuries())
        {
            foreach (MedicalModuleSync.Treatments treatment in MyPlayer.main.MedModule.TreatmentTable)
            {
                if (treatment.bdID == data.Key && treatment.bdID == bodyRegionSelected)
                {
                    toReturn = data.Value;
                    return toReturn;
                }
            }
        }
        return toReturn;
    }

}
