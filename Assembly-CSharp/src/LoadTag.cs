/*
 * Spawns a tag interface prefab from Resources, chosen by Global.tagtype, and later destroys it
 * after clearing the UI camera's selection.
 */
using UnityEngine;


public class LoadTag : MonoBehaviour {
	
	GameObject UI;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void loadthetag()
	{
		// Any tagtype other than 0 or 1 spawns nothing.
		if(Global.tagtype == 0)
		{
			UI = (GameObject)Instantiate(Resources.Load("FloridaTag"), Vector3.zero, Quaternion.identity);
		}
		else if (Global.tagtype == 1)
		{
			UI = (GameObject)Instantiate(Resources.Load("SmartTag"), Vector3.zero, Quaternion.identity);
		}	
	}
	
	public void destroythetag()
	{
		if(UI != null)
		{
			UICamera .selectedObject= null;
			Destroy(UI);
		}
	}
}
