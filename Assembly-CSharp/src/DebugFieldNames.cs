/*
 * Gathers the field ids of every tag checkbox, string option, tear-off and text input under this
 * object, including inactive ones, and logs them at start as one sorted report grouped by kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugFieldNames : MonoBehaviour {

	List<string> checkboxes = new List <string>();
	List<string> radiobuttons = new List <string>();
	List<string> tearoffs = new List <string>();
	List<string> stringfields = new List<string>();

	// Use this for initialization
	void Start () {
		// Unlike the other three groups, checkbox ids are not deduplicated, so a shared id is
		// listed once per component.
		foreach (TagCheckbox t in GetComponentsInChildren<TagCheckbox>(true))
		{
			checkboxes.Add(t.field_id);
		}
		checkboxes.Sort();
		foreach (TagStringOption t in GetComponentsInChildren<TagStringOption>(true))
		{
			if (!radiobuttons.Contains(t.field_id))
				radiobuttons.Add(t.field_id);
		}
		radiobuttons.Sort();
		foreach (TagTearOffOption t in GetComponentsInChildren<TagTearOffOption>(true))
		{
			if (!tearoffs.Contains(t.field_id))
				tearoffs.Add(t.field_id);
		}
		tearoffs.Sort();
		foreach (TagTextInput t in GetComponentsInChildren<TagTextInput>(true))
		{
			if (!stringfields.Contains(t.field_id))
				stringfields.Add(t.field_id);
		}
		stringfields.Sort();
		// Logged as an error with this object as context, so selecting the entry highlights it.
		Debug.LogError("TagDatabase Field Names:\n"
			+ "Checkboxes:\n------------\n" + string.Join("\n", checkboxes.ToArray())
			+ "\n\n\nRadio Buttons:\n------------\n" + string.Join("\n", radiobuttons.ToArray())
			+ "\n\n\nTear Offs:\n------------\n" + string.Join("\n", tearoffs.ToArray())
			+ "\n\n\nString Fields:\n------------\n" + string.Join("\n", stringfields.ToArray())
			, this);
	}
}
