using UnityEngine;


/// <summary>
/// Colours a tarp by triage category and keeps its tarp ID.
/// </summary>
public class HelixColor : MonoBehaviour {
	
	Renderer rend;																//the renderer of the object used for this script
	string triageColor; 													//the color of the tarp. use vars below
	int tarpID;
	
	

	void Start() 															//This starts the class and doesnt do anything. It just needed to be here for unity
	{
		
	}
	
	public string TriageColor()												//This is a getter function. Call it to return the (string) triageColor variable.
	{
		return(triageColor);
	}
	
	public void SetTarpID(int ID)											//This allows you to set the tarpID variable
	{
		tarpID = ID;	
	}
	
	public int GetTarpID()													//This returns the tarpID to you.
	{
		return(tarpID);
	}
	
	public void SetColor(string flagcolor)									// This function sets the color of the tarp. It takes the string and checks it against tested results.
	{																		// The string should always be black, red, yellow, or green. capitalization isnt important.
		// GetComponentInChildren checks this object before its children.
		rend = GetComponentInChildren<Renderer>();															//if anything else is sent to this script, it will default to white.
		
		triageColor = "white";													//defaults the triage color
		// Using rend.material gives this renderer its own material copy, so other tarps keep their
		// colour.
		rend.material.shader = Shader.Find("Bumped Specular");									//Shaders shape the surface as well as color it. This allows you to change the material type if you want to.
		// A null flagcolor throws here.
		string tempstring = flagcolor.Trim().ToUpper(); //normalize the flag color
		// Stored trimmed and uppercased, so " red " becomes "RED"; unknown input is stored as
		// given, not as "white".
		triageColor = tempstring;
		
		// White stays for any text other than the four categories.
		rend.material.SetColor("_Color", Color.white);							//sets the color of the material
		if(tempstring == "BLACK")
		{
			rend.material.SetColor("_Color", Color.black);
		}
		if(tempstring == "RED")
		{
			rend.material.SetColor("_Color", Color.red);
		}
		if(tempstring == "YELLOW")
		{
			rend.material.SetColor("_Color", Color.yellow);
		}
		if(tempstring == "GREEN")
		{
			rend.material.SetColor("_Color", Color.green);
		}
		
		
	
	
		
		}
}
