/*
 * Links an NGUI UICheckbox to one option of a tag field. At play start the box is checked when the
 * stored value equals optionValue, and activating it writes optionValue through TagDatabase. In
 * the editor, Update takes field_id and optionValue from the object name, written as field-value.
 */
using UnityEngine;

[RequireComponent(typeof(UICheckbox))]
[ExecuteInEditMode]
public class TagStringOption : MonoBehaviour {

	// The uniqiue ID for this option
	public string field_id;
	public string optionValue;

	void Start(){
		if(Application.isPlaying){
			string selectedOption = TagDatabase.Instance.GetSelectedOption(field_id);
			GetComponent<UICheckbox>().isChecked = (selectedOption == optionValue);
		}
	}

    // Called when the widget is activated
    private void OnActivate (bool to)
    {
        if (to)
        {
            TagDatabase.Instance.SetSelectedOption(field_id, optionValue);
            try
            {
                // Toggling active and setting the rotation to 1 and then 0 leaves both children
                // active and unrotated. If either child is missing, Find returns null and the
                // empty catch swallows the exception.
                GameObject cmark = transform.Find("Checkmark").gameObject;
                cmark.SetActive(false);
                cmark.SetActive(true);
                cmark.transform.eulerAngles = new Vector3(0f, 0f, 1f);
                cmark.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                GameObject bkgrnd = transform.Find("Background").gameObject;

                bkgrnd.SetActive(false);
                bkgrnd.SetActive(true);
                bkgrnd.transform.eulerAngles = new Vector3(0f, 0f, 1f);
                bkgrnd.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            }
            catch
            {

            }
        }
    }

	void Update(){
		if(Application.isEditor && !Application.isPlaying){	   
			// Example: the name "fold-MINOR" gives field_id "fold" and optionValue "MINOR". A name
			// with no hyphen, or more than one, becomes field_id as a whole, and optionValue is
			// left unchanged.
			if(name != (field_id + "-" + optionValue)){
			   string[] parts = name.Split(new char[] { '-' });
			   if (parts.Length == 2){
					field_id = parts[0];
					optionValue = parts[1];
			   }else{
				  field_id = name;
			   }
			}
		}
	}
}
