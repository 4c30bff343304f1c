/*
 * Static string names for server user variables, held as named fields.
 */
using UnityEngine;

public class SFSUserVariables : MonoBehaviour
{
    public SFSUserVariables() { }


    public static string UNIT_ID = "firesim_unit_id";
    public static string UNIT_NAME = "firesim_unit_name";
    public static string CALLSIGN = "firesim_unit_callsign";
    public static string IS_ADMIN = "admin";
}
