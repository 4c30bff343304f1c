/*
 * Binds an NGUI checkbox to a boolean field in TagDatabase keyed by field_id. It reads the field
 * at start and writes it on each toggle. In the editor outside play mode, the key follows the
 * object's name.
 */
using UnityEngine;

[RequireComponent(typeof(UICheckbox))]
[ExecuteInEditMode]
public class TagCheckbox : MonoBehaviour {

	public string field_id;

	void Start () 
	{
		if (Application.isPlaying) 
		{
			GetComponent<UICheckbox>().isChecked = TagDatabase.Instance.GetBoolValue (field_id);
			TagDatabase.Instance.GetTriageLvl (true);
		}
	}

	void OnActivate(bool to)
	{
		if (Application.isPlaying) 
		{
			TagDatabase.Instance.SetBoolValue (field_id, to);

			// transform.Find returns null when a child is missing, so .gameObject throws. The
			// exception is only logged, and the value already saved stays saved.
			try
			{
				// HACK for a bug in NGUI where non-toggled checkboxes do not update properly
				GameObject checkmark = transform.Find("Checkmark").gameObject;
				checkmark.SetActive(false);
				checkmark.SetActive(true);
				checkmark.transform.eulerAngles = new Vector3(0,0,1);
				checkmark.transform.eulerAngles = new Vector3(0,0,0);

				GameObject bg = transform.Find("Background").gameObject;
				bg.SetActive(false);
				bg.SetActive(true);
				bg.transform.eulerAngles = new Vector3(0,0,1);
				bg.transform.eulerAngles = new Vector3(0,0,0);
			}
			catch(System.Exception e)
			{
				Debug.Log("error in tagcheckbox @ line 38. error: " + e.ToString());
			}
		}
	}

	private void Update() {
		if (Application.isEditor && !Application.isPlaying) {
			if (name != field_id)
				field_id = name;
		}
	}
}
