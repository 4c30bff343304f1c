/*
 * Holds a string constant shared by name across classes.
 */
using UnityEngine;

public class qd_Constant {
	//---------------------------------------------------------
	// WORD CONSTANT
	public const string ParentToHitTransform = "qd_ParentToHitTransform";
}
