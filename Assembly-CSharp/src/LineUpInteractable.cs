/*
 * Interactable that, when selected, shows the missing-persons list for its line number, then
 * clears the player's screen and pauses.
 */
using UnityEngine;

public class LineUpInteractable : InteractableObject {
    [SerializeField]
    private int _lineNumber;
    [SerializeField]
    private UIMissingPeople _uIMissingPeople;

	// Use this for initialization
	public override void Start () {
        base.Start();
        // This lookup overwrites any value set in the inspector, and it throws if the player
        // object or the UI path is not found.
        _uIMissingPeople = GameObject.Find("Actor_MyPlayer").transform.Find("UI Layer/Display - Missing Persons").GetComponent<UIMissingPeople>();
	}

    public override void OnSelect()
    {
          _uIMissingPeople.ShowMissingPersonsForLine(_lineNumber);
          MyPlayer.main.ClearScreen();
          MyPlayer.main.IsPaused = true;
    }
}
