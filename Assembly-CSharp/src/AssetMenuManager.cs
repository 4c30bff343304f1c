/*
 * Builds a suffix for new assets from a text field: each default label is shown as the typed name,
 * a space, then the label's original text. Enter acts as a submit, and the field is cleared when
 * the menu is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AssetMenuManager : MonoBehaviour {
	public static Dictionary<string, string> Map_IEDSFSOBjectNameToDescription = new Dictionary<string, string>();

	public TMP_InputField inputfield;
	public string Next_IED_Suffix;
    
	public Text[] DefaultLabels;
	public string[] DefaultStrings;

	private void Awake() {
		// Copies the label texts once at wake-up, so later renames always build on the originals.
		// Typing "A" then "AB" gives "AB Label", not "AB A Label".
		DefaultStrings = new string[DefaultLabels.Length];
		for (int i = 0; i < DefaultLabels.Length; i++) {
			DefaultStrings[i] = DefaultLabels[i].text;
		}
	}

    public void OnNameChanged(string _name) {
		Next_IED_Suffix = _name;
		for (int i = 0; i < DefaultLabels.Length; i++) {
			DefaultLabels[i].text = Next_IED_Suffix+" "+DefaultStrings[i];
		}
    }

	public void CheckForSubmit() {
		// Polled every frame from Update; it fires onEndEdit with the current text, as a real
		// end-of-edit would.
		if (Global.Enter_or_ReturnedPressed) {
			inputfield.onEndEdit.Invoke(inputfield.text);
		}
	}

	private void OnDisable() {
		inputfield.text = "";
	}

	private void Update() {
		CheckForSubmit();
	}
}
