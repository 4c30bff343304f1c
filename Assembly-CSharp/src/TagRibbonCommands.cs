/*
 * Holds the string keys that screens pass to their callbacks and that listeners compare against.
 * The fields are public static and not readonly, so any code can reassign them, and every later
 * comparison then sees the new value.
 */
using UnityEngine;

public class TagRibbonCommands : MonoBehaviour
{
	public static string CLOSE          = "close_screen";
	public static string RIBBON_RED     = "ribbon_red";
	public static string RIBBON_YELLOW  = "ribbon_yellow";
	public static string RIBBON_GREEN   = "ribbon_green";
	public static string RIBBON_BLACK   = "ribbon_black";
	
	public static string PICKUP = "pickup_patient";
	
	public static string ADD_TAG     = "add_tag";
	public static string REMOVE_TAG  = "remove_tag";
	public static string REMOVE_TAG_CONFIRM     = "remove_tag_confirm";
	public static string REMOVE_TAG_CANCEL      = "remove_tag_cancel";
	
	public static string TO_AVATAR = "to_avatar";
	public static string TO_TAG    = "to_tag";
	
	public TagRibbonCommands()
	{
		
	}
}
