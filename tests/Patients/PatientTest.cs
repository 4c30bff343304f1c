using System;
using UnityEngine;
using UnityEngine.StandIn;

// A user at the patients: turns the view and walks (the example's aim and walk), clicks with the
// left mouse button (on what the crosshair is on) and presses the HUD's buttons.
public abstract class PatientTest : LevelTest
{
    // Beside the patient, where its panel faces the player.
    protected static void StandBy(PatientBase p) => WalkTo(p.transform.TransformPoint(new Vector3(1.2f, 0, 0)));

    protected static void Aim(Vector3 point) => Scenes.Aim(point);

    protected static void WalkTo(Vector3 point) => Scenes.WalkTo(point);

    protected static void ClickOn(Vector3 point)
    {
        Aim(point);
        Host.ClickMouse(0);
        Frames(2);
    }

    protected static void ClickPatient(PatientBase p) => ClickOn(p.transform.position + new Vector3(0, 0.3f, 0));

    // A panel button: the crosshair on it highlights it, the click selects it.
    protected static void Press(UIActionButtonNew button)
    {
        Aim(button.transform.position);
        Until(() => ReferenceEquals(Core.clickableHighlighted, button), "crosshair on " + button.name);
        Host.ClickMouse(0);
        Frames(2);
    }

    protected static void OpenPanel(PatientBase p)
    {
        StandBy(p);
        ClickPatient(p);
        Until(() => p.activePatientPanel != null && p.activePatientPanel.gameObject.activeSelf, p.DialogName + "'s panel open");
    }

    // The assessment (BATH) until the injuries of the region show.
    protected static UIPanelHandler Assess(PatientBase p, int region)
    {
        Press(Button(p, "Treatment/BATH"));
        UIPanelHandler shown = null;
        Until(() => (shown = p.activePatientPanel.injSubpanels.Find(i => i.isVisible && i.template.bdID == region)) != null, "region " + region + " assessed", 20);
        return shown;
    }

    protected static UIActionButtonNew Button(PatientBase p, string name) => p.activePatientPanel.transform.Find(name).GetComponent<UIActionButtonNew>();

    // An injury (from the bank) the patient has had for the given minutes, as an instructor sets it.
    protected void Injure(string patient, int injury, int minutes) =>
        Sql("INSERT INTO med_injuries (simulation, patient_id, inj_id, `timestamp`) SELECT simulation, id, @p1, NOW() - INTERVAL @p2 MINUTE FROM patient WHERE simulation = @p0 AND name = @p3",
            Sim, injury, minutes, patient);
}
