/*
 * String constants that name server requests, extensions and the command values carried inside
 * extension messages, grouped by the kind of message they belong to. Each value is the literal
 * text that is matched or sent, so changing a value changes behaviour while renaming a field does
 * not.
 */
using UnityEngine;

public class SFSCommand {

	// command types
	public static string QUERY = "query";
	/// <summary>
	/// All fields are static but not readonly or const, so an assignment anywhere changes the value
	/// for every reader.
	/// </summary>
	public static string GET_DATA = "get";
	public static string SEND_DATA = "send";
	public static string INSERT_GET_ID = "insert_id";
	public static string PICKUP_WALKING = "pickup_walking";
	public static string RIBBON_WALKING = "ribbon_walking";
	public static string DOOR = "doors";
	public static string SLOT = "slots";
	public static string NEW_SIM = "new";
	public static string CREATE_SIM = "create_sim";
	public static string END_EXERCISE = "exercise.end";
	public static string ZONE_USERS = "zone_users";

	// command key
	public static string COMMAND_KEY = "command";

	// sent from server to handle patient panel operations
	public static string EXT_PATIENT_PANEL = "action_patient_panel";

	// actions expected from server
	public static string COMMAND_REVEAL_INJURY = "reveal_injury";
	/// <summary>
	/// These action values go with the patient panel extension above; each string is distinct, so a
	/// handler can tell them apart by plain comparison.
	/// </summary>
	public static string COMMAND_CHANGE_PANEL_STATUS = "change_panel_status";
	public static string COMMAND_ADD_TAG = "add_tag";
	public static string COMMAND_UPDATE_TAG = "update_tag";
	public static string COMMAND_ADD_INJURY = "add_injury";
	public static string COMMAND_ADD_TREATMENT = "add_treatment";
	public static string COMMAND_ABORT_TREATMENT = "abort_treatment";
	public static string COMMAND_UPDATE_TREATMENT = "update_treatment";

	// transform
	public static string EXT_TRANSFORM = "transform";
	/// <summary>
	/// Movement, stop, listing and player conversion are the commands grouped under the transform
	/// extension.
	/// </summary>
	public static string COMMAND_MOVE = "move";
	public static string COMMAND_STOP = "stop";
	public static string COMMAND_LIST = "list";
	public static string COMMAND_CONVERT_PLAYER = "convert_player";

	// signals changes to vehicle from another client
	public static string EXT_VEHICLE = "vehicle";
	/// <summary>
	/// Vehicle command values are short codes rather than words, and the key field is used under
	/// its spelling as it stands.
	/// </summary>
	public static string COMMNAD_KEY_VEHICLES = "c";
	public static string COMMAND_ADD_PATIENTS_TO_VEHICLE = "apts";
	public static string COMMAND_REMOVE_PATIENTS_FROM_VEHICLE = "rpts";
	public static string COMMAND_SEND_PATIENTS_TO_HOSPTIAL = "th";

	// signal changes to a patient sprite
	public static string EXT_PATIENT = "patient";
	/// <summary>
	/// Pickup and drop are the two actions grouped under the patient extension.
	/// </summary>
	public static string COMMAND_PATIENT_PICKUP = "pickup";
	public static string COMMAND_PATIENT_DROP = "drop";
}
