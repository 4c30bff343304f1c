/*
 * Base component for objects the player can hover and select. It takes an id from a global
 * counter, turns its assigned outline highlighters on and off on hover, and leaves the selection
 * action to subclasses overriding OnSelect.
 */
using System.Collections.Generic;
using cakeslice;
using UnityEngine;

public class InteractableObject : MonoBehaviour
{


	public enum Interactable
	{
        UNDEFINED,
		SIGN,
		CAR,
		PATIENT,
		PLAYER,
		IGNORE_DIST
	}

	public Interactable type;
	/// <summary>
	/// Must be assigned; when the list is empty, OnHover and OnUnHover log an error instead of
	/// highlighting.
	/// </summary>
	public List<Outline> _highlighers;

	public int id;
	public bool isInteractable;
	public bool show;
	
	public PatientBase p;

	// Use this for initialization
	public virtual void Start ()
	{
		// Post-increment gives the first object id 0 and advances the shared counter, which
		// ResetAllVariables sets back to 0.
		id = Global.interactableId++;
		show = false;
		isInteractable = true;
		ShowHighlight (show);

		if(type==Interactable.PATIENT)
		{
			p = GetComponent<PatientBase>();
		}
	}

	public void ShowHighlight (bool show)
	{
		if (_highlighers.Count > 0)
		{
			for (int i = 0; i < _highlighers.Count; i++)
			{
				_highlighers [i].enabled = show;	
			}
		}
	}

	public void OnHover ()
	{
		show = true;
		if (_highlighers.Count > 0)
		{
			ShowHighlight (show);
		}
		else
		{
			Debug.LogError ("Interactable missing highlighter assignment. Please add.");
		}
	}

	public void OnUnHover ()
	{
		show = false;
		if (_highlighers.Count > 0)
		{
			ShowHighlight (show);
		}
		else
		{
			Debug.LogError ("Interactable missing highlighter assignment. Please add.");
		}
	}

	public void Check ()
	{
		if (gameObject.GetComponentInParent<PatientBase> () != null)
		{
			// A patient that is currently picked up cannot be interacted with; objects without a
			// patient parent keep their current flag.
			isInteractable = !gameObject.GetComponentInParent<PatientBase> ().IsPickUp;
		}
	}

	//Virtual implementations on children
	public virtual void OnSelect(){
	}
}
