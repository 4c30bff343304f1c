/// <summary>
/// Collects the string keys and command names used in exchanged messages: COMMAND_KEY names the
/// field that carries a command, and the remaining names request or deliver lists of simulations,
/// units, situations, locations, players and overlays, movement and SCBA data, previews and
/// queries. The OVERLAY_* group holds sub-command names for overlay messages. These are static
/// fields rather than constants, so assigning one changes it for every reader.
/// </summary>
public class SFSCommands
{
    public static string COMMAND_KEY              = "command";
    public static string SIM_LIST                 = "sims";
    public static string UNIT_LIST                = "units";
    public static string UNIT_REQUEST             = "reqUnit";
    public static string MOVE_TO_LOCATION         = "move";
    public static string SITUATION_LIST           = "situ";
    public static string LOCATION_LIST            = "loc";
    public static string SET_SITUATION            = "set_situ";
    public static string PREVIEW_FIRE_STATE       = "pre";
    public static string PLAYER_LIST              = "play";
    public static string PLAYER_LOCATIONS_LIST    = "play_loc";
    public static string MOVEMENT_NOTICE          = "mn";
    public static string SCBA                     = "scba";
    public static string OVERLAY                  = "over_com";
    public static string OVERLAY_NEW              = "new";
    public static string OVERLAY_LOC_TO_PLAY      = "loc_to_play";
    public static string OVERLAY_PLAY_TO_LOC      = "play_to_loc";
    public static string OVERLAY_UPDATE           = "upd";
    public static string OVERLAY_REMOVE           = "term";
    public static string OVERLAY_LIST             = "over";
    public static string OVERLAY_ACTIVE_LIST      = "list_active";
    public static string QUERY                    = "query";
    
}
