/*
 * Names the server message types as static strings so senders and handlers share one spelling of
 * each.
 */
using UnityEngine;

public class SFSMessages : MonoBehaviour
{
    public SFSMessages() { }

    public static string ASSIGN_INJURY = "assign_injury";
    public static string TOGGLE_HOSE = "toggle_hose";
    public static string MOVE_PLAYER = "move_player";
    public static string DIRECT_MESSAGE = "direct_message";
    public static string END_SIMULATION = "end_sim";
    public static string COMMAND = "command";
}
