/*
 * Holds the shared key names and treatment state codes used by networked variables and payloads
 * for patients, players, transforms and assets.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SFSVariable : MonoBehaviour
{
    // Patient variable names
    public static string ROOMVAR_ASSETS = "TestIEDs";
    /// <summary>
    /// Keys are matched as exact strings, so the code that writes a value and the code that reads
    /// it must use the same field.
    /// </summary>
    public static string PATIENT_ID = "patient_id";
    public static string PLAYER_ID = "player_id";
    public static string PANEL = "panel";
    public static string TAG = "tag";
    public static string TRIAGE_LEVEL = "triage_level";
    public static string INJURIES = "injuries";
    public static string INJURY_ID = "injury_id";
    public static string BODY_REGION_ID = "body_region_id";
    public static string TREATMENTS = "treatments";
    public static string TREATMENT_ID = "treatment_id";
    public static string TREATMENT_STARTTIME = "treat_starttime";
    public static string TREATMENT_LENGTH = "treat_length";
    public static string TREATMENT_STATE = "treatment_state";
    /// <summary>
    /// Values stored under TREATMENT_STATE: 0 means in progress, 1 completed and 2 aborted.
    /// </summary>
    public static int STATE_IN_PROGRESS = 0;
    public static int STATE_COMPLETED = 1;
    public static int STATE_ABORTED = 2;
    public static string IS_DEAD = "id_dead";
    public static string IS_ASSESSED = "is_assess";
    public static string IS_VISIBLE = "is_visible";
    public static string REVEALED_INJURIES_ID = "revealed_Injuries_Ids";
    /// <summary>
    /// Keys for object transform data. OBJ_ID and OBJ_TYPE identify the object, and POSITION and
    /// ROTATION carry its pose.
    /// </summary>
    public static string TRANSFORM = "transform";
    public static string OBJ_ID = "id";
    public static string OBJ_TYPE = "type";
    public static string POSITION = "position";
    public static string ROTATION = "rotation";
    public static string TRANSFORMATIONS = "transformations";
    public static string AVATAR_ID = "avatar_id";
    public static string UNIT_NAME = "unit_name";
    public static string SEX = "sex";
    public static string AGE = "age";
    public static string WEIGHT = "weight";
}
