/*
 * Tracks players around a patient through collider events and, for the local player, drives the
 * treatment-abort warning and the closing of the patient panel. OnTriggerEvent receives enter and
 * exit events for an inner and an outer zone. It updates a count of players inside the outer zone
 * and a flag for standing between the zones, then calls CheckClose and CheckWarning. Leaving the
 * inner zone shows the warning and a red ring around the patient, and re-entering it or leaving
 * the outer zone hides them. Leaving the outer zone also aborts any ongoing treatment and, once no
 * players remain, sends a request to close the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseHandler : MonoBehaviour
{
    [SerializeField]
    private UIPanelManager activePatientPanel;

    /// <summary>
    /// Players currently inside the outer zone: raised on each outer enter, lowered on each outer
    /// exit, and reset to zero when the component is disabled.
    /// </summary>
    [SerializeField]
    private int curPlayerCount;

    /// <summary>
    /// True while the local player stands between the inner and outer zones; CheckWarning only
    /// shows the warning when it is set.
    /// </summary>
    private bool isInWarningArea;

    private void OnDisable()
    {
        curPlayerCount = 0;
    }


    public void OnTriggerEvent(ColliderHandler.Event _event, ColliderHandler.ColliderType _colliderType, PlayerBase _player)
    {
        if (_colliderType == ColliderHandler.ColliderType.EXTERIOR && _event == ColliderHandler.Event.ENTER) {
            curPlayerCount++;
        }

        if (_colliderType == ColliderHandler.ColliderType.EXTERIOR && _event == ColliderHandler.Event.EXIT) {
            // The count is lowered before CheckClose so its zero test already excludes the player
            // who just left; e.g. with one player inside the count goes from 1 to 0 and the panel
            // closes.
            curPlayerCount--;
            isInWarningArea = false;
            CheckClose(_player);
            CheckWarning(_player, "disable");
        }

        if (_colliderType == ColliderHandler.ColliderType.INTERIOR && _event == ColliderHandler.Event.ENTER) {
            isInWarningArea = false;
            CheckWarning(_player, "disable");
        }

        if (_colliderType == ColliderHandler.ColliderType.INTERIOR && _event == ColliderHandler.Event.EXIT) {
            // The flag must be set before CheckWarning because the enable branch requires it.
            isInWarningArea = true;
            CheckWarning(_player, "enable");
        }
    }

    public void CheckClose(PlayerBase _player)
    {
        try {
            // Only the local player's own exit aborts or closes anything; exits by other players
            // just change the count.
            if( _player.Id == Global.MyPlayer.Id) {
                // The abort request carries the patient id, this player's id, the ongoing
                // treatment id and the patient's current health.
                if (MyPlayer.main.isTreating && activePatientPanel.isMyTreatmentOngoing) {
                    MyPlayer.main.DisableAbortWarningDisplay();
                    MyPlayer.main.EnableAbortEndedDisplay();
                    MyPlayer.main.sfsMyPlayer.SFSRequest_AbortTreatmentEvent(
                        activePatientPanel.activePatient.Id,
                        MyPlayer.main.Id,
                        MyPlayer.main.ongoingTID,
                        activePatientPanel.activePatient.CalculateHealth()
                        );
                    Debug.Log("Close Display");
                }


                // Zero or below means nobody is left in the outer zone, so a close request is sent
                // with the patient's current health.
                if (curPlayerCount <= 0) {
                    MyPlayer.main.EnablePanelClosedDisplay();
                    MyPlayer.main.sfsMyPlayer.SFSRequest_TogglePatientPanel(
                        activePatientPanel.activePatient.id,
                        Global.MyPlayer.Id,
                        false,
                        activePatientPanel.activePatient.CalculateHealth()
                        );
                }
            }
        }
        catch (System.Exception) {
            // Any exception in the closing steps is logged with the player and panel and is not
            // rethrown.
            new DebugExtensions.CheckCloseError(
                _player, 
                activePatientPanel
                ).LogThisNow();
        }
    }


    /// <summary>
    /// _enable_disable selects the branch: "enable", "disable", or anything else (including null),
    /// which does nothing; isOverride lets "disable" run even when no treatment by the local player
    /// is ongoing.
    /// </summary>
    public void CheckWarning(PlayerBase _player, string _enable_disable = null, bool isOverride = false)
    {
        if( _player.Id == Global.MyPlayer.Id ) {
            if (_enable_disable == "enable" && MyPlayer.main.isTreating && activePatientPanel.isMyTreatmentOngoing && isInWarningArea) {
                MyPlayer.main.EnableAbortWarningDisplay();
                Debug.Log("Enable Display");
                // The ring is built once per patient and then reused; its horizontal size uses the
                // same exteriorColliderScale that ColliderHandler applies to the outer collider,
                // so the ring traces the outer zone.
                if (activePatientPanel.activePatient.outerZoneIndicatorHandler == null) {
                    activePatientPanel.activePatient.outerZoneIndicatorHandler = Instantiate(
                        NIMSPro3.simulation.zoneIndicatorPrefab, 
                        activePatientPanel.activePatient.gameObject.transform
                        ).GetComponent<ZoneIndicatorHandler>();
                    activePatientPanel.activePatient.outerZoneIndicatorHandler.Init(
                        Color.red, 
                        new Vector3(0f, -0.25f, 0f), 
                        new Vector3(Global.exteriorColliderScale, 0.5f, Global.exteriorColliderScale), 
                        true, 
                        0.2f, 
                        0.5f
                        );
                }
            }

            if (_enable_disable == "disable") {
                if (activePatientPanel.isMyTreatmentOngoing || isOverride) {
                    MyPlayer.main.DisableAbortWarningDisplay();
                    Debug.Log("Disable Display");
                    // Destroy takes effect at the end of the frame, after which Unity's null check
                    // reports the field as null and the next enable builds a new ring.
                    if( activePatientPanel.activePatient.outerZoneIndicatorHandler != null) {
                        Destroy(activePatientPanel.activePatient.outerZoneIndicatorHandler.gameObject);
                    }
                }
            }
        }
    }
}
