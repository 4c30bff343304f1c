/*
 * Shows a scrollable list of patients the local player can drop, reusing a fixed pool of buttons.
 * SetPatients stores the list. Enabling the menu binds one pooled button per patient, moves it
 * under the layout and scrolls to the top. Disabling it hides every button and returns each one to
 * the bank object. Close and Drop All hand off to MyPlayer and hide the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DropMenuManager : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private VerticalLayoutGroup container;
    [SerializeField]
    private List<GameObject> buttons = new List<GameObject>();
    [SerializeField]
    private List<PatientBase> patients = new List<PatientBase>();
    [SerializeField]
    private GameObject bank;

    private void OnEnable()
    {
        SetPatientButtons();
        ResetScrollRect();
    }

    private void OnDisable()
    {
        DisableButtons();
    }

    public void SetPatients(List<PatientBase> patients)
    {
        // Stores the caller's list itself, so the binding at the next OnEnable uses whatever the
        // list holds at that time.
        this.patients = patients;
    }

    private void SetPatientButtons()
    {
        // Button i shows patient i, so the pool must hold at least as many buttons as there are
        // patients.
        for (int i = 0; i < patients.Count; i++) {
            DropID p = buttons[i].GetComponent<DropID>();
            buttons[i].transform.SetParent(container.transform);
            buttons[i].SetActive(true);
            p.p = patients[i];
            p.text.text = patients[i].DialogName;
            p.triageMarker.color = SetTagColor(p.p);
        }
    }

    private void ResetScrollRect()
    {
        // A value of 1 is the top of a vertical scroll view.
        scrollRect.verticalNormalizedPosition = 1.0f;
    }

    private Color SetTagColor(PatientBase p)
    {
        Color c;

        switch (p.TriageLevel) {
            case 0: c = Color.black; break;
            case 1: c = Color.red; break;
            case 2: c = Color.yellow; break;
            case 3: c = Color.green; break;
            default: c = Color.white; break;
        }

        return c;
    }

    private void DisableButtons()
    {
        for (int i = 0; i < buttons.Count; i++) {
            buttons[i].SetActive(false);
            buttons[i].transform.SetParent(bank.transform);
        }
    }

    public void OnClose()
    {
        MyPlayer.main.OnDropPatientClose();
        gameObject.SetActive(false);
    }
    public void OnDropAll()
    {  
        MyPlayer.main.ActionDropAll();
        MyPlayer.main.OnDropAll();
        gameObject.SetActive(false);
    }
}
