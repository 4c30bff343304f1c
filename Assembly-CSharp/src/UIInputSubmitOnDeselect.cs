/*
 * When the input is deselected, sends its current text to every OnSubmit handler on the object.
 */
using UnityEngine;

public class UIInputSubmitOnDeselect : MonoBehaviour {
	void OnSelect (bool to)
    {
		if (!to)
		{
            gameObject.SendMessage("OnSubmit", GetComponent<UIInput>().text);
		}
	}
}
