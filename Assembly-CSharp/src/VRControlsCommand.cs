/*
 * String identifiers for the control-layout choices; VRControlsScreen passes one of them to its
 * callback, and an empty string stands for Cancel.
 */
using UnityEngine;

public class VRControlsCommand
{
    static public string TWO_CONTROLERS = "two_Controlers";
    static public string ONE_GLOVE_ONE_CONTROLLER = "one_glove_one_controller";

    static public string FOUR_LIMB_TRACKERS_ONE_GUN = "four_limb_trackers_one_gun";
    static public string TWO_GLOVES_ONE_GUN = "two_gloves_one_gun";
    static public string ONE_GLOVE_ONE_GUN = "one_glove_one_gun";
    static public string ONE_CONTROLLER_ONE_GUN = "one_controller_one_gun";
}
