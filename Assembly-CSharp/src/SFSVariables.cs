/// <summary>
/// Holds the string keys for server request parameters and data fields as static fields, grouped by
/// the comments into message, location, unit, orientation, situation level, overlay and SCBA keys.
/// Callers name the field, so each key's spelling lives in one place.
/// </summary>
public class SFSVariables
{
    public SFSVariables() { }

    public static string PLAYER_ID = "player_id";
    public static string SFS_ID = "SFSUserID";
    public static string BROADCAST_OBJ = "broadcast_obj";
    public static string SIM_NAME = "name";
    public static string SIM_TYPE = "type";
    public static string SIM_PATH = "path";

    // MESSAGE
    public static string REQUESTED_UNIT_ID = "reqUnitId";

    // LOCATION
    public static string NEW_LOCATION_ID = "moveTo";

    // UNIT
    public static string UNIT_ID = "UnitID";
    public static string UNIT_NAME = "Unit_Name";
    public static string UNIT_CALLSIGN = "Unit_Callsign";
    public static string RESPONSE_TIME = "Response_Time";
    public static string IS_SUCCESS = "isSuccess";
    public static string FILENAME = "Visual_filename";

    // ORIENTATION
    public static string LOCATION_ID = "LocationID";
    public static string LEFT = "Left";
    public static string RIGHT = "Right";
    public static string FORWARD = "Forward";
    public static string BACKWARD = "Backward";
    public static string UP = "Up";
    public static string DOWN = "Down";
    /// <summary>
    /// Directions past the six named ones are numbered from 7 to 12.
    /// </summary>
    public static string DIR_7 = "Dir7";
    public static string DIR_8 = "Dir8";
    public static string DIR_9 = "Dir9";
    public static string DIR_10 = "Dir10";
    public static string DIR_11 = "Dir11";
    public static string DIR_12 = "Dir12";

    // SITUATION LEVEL
    public static string SITU_LEVEL_ID = "SituLevelID";
    public static string SITU_DESC_SHORT = "SituLevel_short";
    public static string SITU_DESC_LONG ="SituLevel_desc";
    public static string LOCATION = "LocationID";
    public static string LOCATION_SHORT = "Location_ShortName";
    public static string LOCATION_LONG = "Location_LongName";
    /// <summary>
    /// NEW_SITU_LEVEL is a different key from SITU_LEVEL_ID, whose value is "SituLevelID".
    /// </summary>
    public static string NEW_SITU_LEVEL = "SITU_LEVEL_ID";

    // OVERLAY
    public static string OVERLAY_SUB = "ovr_sub";
    /// <summary>
    /// Overlay payload keys are short codes, unlike the longer keys elsewhere.
    /// </summary>
    public static string OVERLAY_OBJ_ID = "oi";
    public static string OVERLAY_TYPE = "ot";
    public static string OVERLAY_VECTOR_A = "p";
    public static string OVERLAY_VECTOR_B = "o";

    public static string OVERLAY_ID = "ii";
    public static string OVERLAY_USER_ID = "ui";
    public static string OVERLAY_LOC_ID = "loci";
    public static string CEILING_FIRE_ID = "ceililng_overlay_ii";

    // SCBA COMPONENT
    public static string SCBA_TOGGLE = "scba";
    public static string OVERLAY_ACTIVE_ID = "Overlay_ii";
    public static string OVERLAY_NAME = "Overlay_name";
    public static string OVERLAY_ACTIVE_TYPE = "Overlay_type";
    public static string SCBA_TYPE = "st";
    public static string SCBA_ON = "son";
    public static string SCBA_OFF = "soff";
    public static string SCBA_REFILL = "sr";
    public static string SCBA_PERCENTAGE = "perc";
    public static string SCBA_VOLUME = "vol";
    public static string SCBA_PRESSURE = "pres";
    /// <summary>
    /// Same value as SFSMessages.TOGGLE_HOSE.
    /// </summary>
    public static string TOGGLE_HOSE = "toggle_hose";
    public static string MESSAGE = "message";
}
