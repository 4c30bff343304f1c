/*
 * Hides every target object once a tear-off counts as removed. This happens at play start when the
 * stored value already equals optionValue, and on click after writing optionValue for each
 * tear-off option under this object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TagTearOffOption : MonoBehaviour {
	public string field_id;
	public string optionValue = "removed";
	
	public GameObject[] targets;
	
	void Start(){
		if(Application.isPlaying){
			string selectedOption = TagDatabase.Instance.GetSelectedOption(field_id);
			if(selectedOption == optionValue){
				TearOff();
			}
		}
	}
	
	void OnClick(){
		// GetComponentsInChildren includes this component, so its own field is written too.
		foreach(TagTearOffOption cb in GetComponentsInChildren<TagTearOffOption>()){
			TagDatabase.Instance.SetSelectedOption(cb.field_id, cb.optionValue);
		}
		TearOff();
	}
	
	void TearOff(){
		foreach(GameObject target in targets){
			NGUITools.SetActive(target, false);
		}
	}
	
	void Update(){
		if(Application.isEditor && !Application.isPlaying){
			if(name != field_id){
			   field_id = name;
			}
		}
	}
	
}
