/*
 * Holds the string names of patient, tarp, tag, patient update, log-off, movement and IED
 * description messages as public static fields, so senders and receivers share one spelling; being
 * static but not const or readonly, they can be reassigned at run time.
 */
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class SFSMessage : MonoBehaviour
{
    public static string PATIENT_PICKUP = "patient_pickup";
    public static string PATIENT_SHOUT = "patient_shout";
    public static string PATIENT_LINEUP = "patient_line_up";
    public static string PATIENT_DROPPED = "patient_drop";

    /// <summary>
    /// The value "patient_dropped" here differs from PATIENT_DROPPED's "patient_drop", so the two
    /// fields name different messages.
    /// </summary>
    public static string PATIENT_FINAL_SYNC = "patient_dropped";

    public static string THROW_TARP = "throw_tarp";
    public static string REMOVE_TARP = "remove_tarp";
    public static string RIBBON_COLOR = "ribbon_color";
    public static string NEW_TAG = "new_tag";
    public static string TAG_COLOR = "tag_color";

    public static string PatientInUse = "patientinse";

    public static string NEW_PATIENT = "new_patient";
    public static string UPDATE_PATIENT = "update_patient";

    public static string LOG_OFF = "log_off";

    public static string PATIENT_MOVE = "patient_move";

    public static string IED_DESCRIPTION = "ied_desc";
}
