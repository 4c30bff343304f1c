using UnityEngine;

[RequireComponent(typeof(UIInput))]
[ExecuteInEditMode]
[RequireComponent(typeof(UIInputSubmitOnDeselect))]
public class TagTextInput : MonoBehaviour {

	// The uniqiue ID for this field

	public string field_id;
	public int maxlen;

	void Start(){
		if(Application.isPlaying){
			// Get the value from the database
			GetComponent<UIInput>().text = TagDatabase.Instance.GetStringValue(field_id, maxlen);
		}
	}
	

	
	/// <summary>
	/// Also reached when focus is lost, through UIInputSubmitOnDeselect.
	/// </summary>
	void OnSubmit(string textValue){
		if(Application.isPlaying){
			// Update the value in the DB
			TagDatabase.Instance.SetStringValue(field_id, textValue, maxlen);
		}
	}

	void Update(){

		if(Application.isEditor && !Application.isPlaying){

			// In the editor, keeps the input's limit equal to maxlen and field_id equal to the
			// object name.
			if(GetComponent<UIInput>().maxChars != maxlen){ 


				GetComponent<UIInput>().maxChars = maxlen;
			}

			if(name != field_id){ 

				field_id = name;
			}
		}
	}
	
}
