/*
 * Keeps the local player tied to a patient while the patient info panel is in use. Leaving the
 * trigger starts a warning and a timer. Going back in clears the breakoff; if a treatment of this
 * player is ongoing, it also ends the warning. Each frame DistCheck sets a breakoff flag. Two
 * coroutines started on enable wait for that flag: the first ends the rubberband for the player
 * and shows the abort display, and the second closes the active panel and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RubberBand : MonoBehaviour {
    [SerializeField] GameObject rubberband ;
    public PatientBase parentPatient;

    [SerializeField] bool isWarning = false;
    [SerializeField] bool breakoff = false;

    [SerializeField] float rubberbandRange;
    [SerializeField] float rubberbandTimer;
    [SerializeField] float timer;
    [SerializeField] float dist;
    [SerializeField] MyPlayer thisPlayer;
    [SerializeField] bool isComplete;

    // Start is called before the first frame update
    void Start()
    {
        timer = 0.0f;
    }

    // Update is called once per frame
    void Update() {
        DistCheck();
    }

    /// <summary>
    /// Resets all flags so a re-enabled object starts fresh. The two coroutines are chained through
    /// breakoff and isComplete.
    /// </summary>
    private void OnEnable() {
        timer = 0.0f;
        breakoff = false;
        isWarning = false;
        isComplete = false;
        StartCoroutine( IWaitForBreakoff() );
        StartCoroutine( IWaitForComplete() );
    }

    /*
     * Start 'rubberband' as soon as player touches boundry.
     */
    void OnTriggerEnter(Collider other){
        // Only the local player's own collider counts; the Id check keeps other players from
        // starting or ending this player's warning.
        if(other.CompareTag("Player") && other.GetComponent<MyPlayer>() != null && other.GetComponent<MyPlayer>().Id == Global.PlayerId){
            thisPlayer = other.GetComponent<MyPlayer>();
            // The timer resets here, but it only stops counting once isWarning is cleared, and
            // that happens only when a treatment of this player is ongoing.
            timer = 0.0f;
            breakoff = false;

            if( parentPatient.activePatientPanel.isMyTreatmentOngoing ) {
                isWarning = false;
                MyPlayer.main.OnEndRubberband();
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if( other.CompareTag("Player") && other.GetComponent<MyPlayer>() != null && other.GetComponent<MyPlayer>().Id == Global.PlayerId ) {
            isWarning = true;
            if( thisPlayer != null ) {
                thisPlayer.OnStartRubberband();
            }
        }
    }

    /*
     * Check the distance between player and body.
     */
    void DistCheck(){
        if (isWarning)
        {
            // Counts only while warning; with rubberbandTimer at 5, about five seconds of warning
            // trigger the breakoff.
            timer += Time.deltaTime;
        }

        // Until the local player has entered the trigger, breakoff can't be set. That also keeps
        // thisPlayer non-null when IWaitForBreakoff resumes.
        if (thisPlayer == null) {
            return;
        }
        dist = Vector3.Distance(thisPlayer.transform.position, transform.position);

        // Breakoff when the player is within 0.1 of their exit range or past it, when the warning
        // time runs out, or when no patient panel is active.
        if (dist >= thisPlayer.patientInfoExitRange - 0.1f || (timer >= rubberbandTimer && MyPlayer.main.Id == Global.PlayerId) || Core.activePatientPanel == null) {
            breakoff = true;
        }
    }

    IEnumerator IWaitForBreakoff() {
        yield return new WaitUntil(() => breakoff);
        thisPlayer.OnEndRubberband();
        thisPlayer.EnableAbortEndedDisplay();

        isComplete = true;        
    }

    IEnumerator IWaitForComplete() {
        yield return new WaitUntil(() => isComplete);
        if( Core.activePatientPanel != null ) {
            Core.activePatientPanel.ClosePanel();
        }
        Destroy( this.gameObject );
    }
}
