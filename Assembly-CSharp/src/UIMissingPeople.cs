/*
 * Shows a panel listing the patients of one line who are not yet lined up and marks those being
 * interviewed. ShowMissingPersonsForLine rebuilds the list from Global.Patient.Patients and
 * reveals the panel after a short delay. A left click while the panel is open calls
 * HideMissingPersons, which hides it, restores the player's HUD and unpauses. _isHiding stops a
 * new show from starting during that hide delay.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIMissingPeople : MonoBehaviour
{
    [SerializeField] private GameObject _missingPersonPanel;
    [SerializeField] private TextMeshProUGUI _missingPersonTemplateObj;
    [SerializeField] private TextMeshProUGUI _lineName;
    [SerializeField] private Transform _missingPersonAnchor;

    private const string MISSING_HEADER = "Missing From Line ";
    private const string NONE_MISSING_HEADER = "None Missing From Line ";
    
    private bool _isHiding;

    private void Start()
    {
        _missingPersonPanel.SetActive(false);
        _isHiding = false;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so old entries remain children until then.
    /// </summary>
    private void ClearMissingPersonList()
    {
        foreach (Transform child in _missingPersonAnchor)
        {
            Destroy(child.gameObject);
        }
    }

    public void ShowMissingPersonsForLine(int lineNumber)
    {
        // Exit early if you were hiding
        if (_isHiding)
        {
            return;
        }
        
        ClearMissingPersonList();

        List<PatientBase> membersOfLine = new List<PatientBase>();
        lineNumber++;

        // Find patients in line
        int numPatients = Global.Patient.Patients.Count;
        for (int patientIx = 0; patientIx < numPatients; patientIx++)
        {
            // Every entry must be a SimplePatient, or this cast throws.
            SimplePatient patient = (SimplePatient)Global.Patient.Patients[patientIx];
            if (patient.Line == lineNumber)
            {
                // Only patients who are not yet lined up count as missing.
                if (!patient.IsPatientLinedUp())
                {
                    membersOfLine.Add(patient);
                }
            }
        }

        // Instantiate UI Elements
        for (int membersOfLineIx = 0; membersOfLineIx < membersOfLine.Count; membersOfLineIx++)
        {
            TextMeshProUGUI missingPerson = Instantiate(_missingPersonTemplateObj, _missingPersonAnchor, false);
            if (membersOfLine[membersOfLineIx].GetComponent<SimplePatient>().isInterviewing)
            {
                missingPerson.text = membersOfLine[membersOfLineIx].DialogName + " (INTERVIEWING)";
            }
            else
            {
                missingPerson.text = membersOfLine[membersOfLineIx].DialogName;
            }
        }
        
        // Set triage label
        if (membersOfLine.Count > 0)
        {
            // An empty list still opens the panel, with the none-missing header instead.
            _lineName.text = MISSING_HEADER + lineNumber;
        }
        else
        {
            _lineName.text = NONE_MISSING_HEADER + lineNumber;
        }
        
        StartCoroutine(ShowMissingPersonPanel());
    }

    private IEnumerator ShowMissingPersonPanel()
    {
        // The panel appears 0.1 seconds after the list is built.
        yield return new WaitForSeconds(0.1f);
        _missingPersonPanel.SetActive(true);
    }
    
    private IEnumerator HideMissingPersonPanel()
    {
        yield return new WaitForSeconds(0.1f);
        _missingPersonPanel.SetActive(false);
        _isHiding = false;
        MyPlayer.main.MatchHudScreen();
        MyPlayer.main.IsPaused = false;
    }

    public void HideMissingPersons()
    {
        _isHiding = true;
        StartCoroutine(HideMissingPersonPanel());
    }

    private void Update()
    {
        // Runs every frame while the panel is visible, and any left click closes it.
        if (_missingPersonPanel.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HideMissingPersons();
            }
        }
    }
}
