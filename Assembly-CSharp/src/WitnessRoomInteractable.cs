/*
 * Shows a witness room display on selection: Start finds it under the player actor, OnSelect shows
 * it, clears the screen and pauses play, and Close undoes each step.
 */
using UnityEngine;

public class WitnessRoomInteractable : InteractableObject
{
   
    [SerializeField] WitnessRoomManager witnessRoomScript;
    [SerializeField] GameObject witnessInventoryDisplay;


    public override void Start()
    {
        base.Start();

        // This lookup replaces any display assigned in the Inspector, and it needs an object named
        // "Actor_MyPlayer" that has that child path.
        witnessInventoryDisplay = GameObject.Find("Actor_MyPlayer").transform.Find("UI Layer/Display - Witness Room").gameObject;
    }

    public override void OnSelect()
    {
        witnessInventoryDisplay.SetActive(true);

        MyPlayer.main.ClearScreen();

      

        MyPlayer.main.IsPaused = true;
    }

    void Close()
    {
        witnessInventoryDisplay.SetActive(false);

        MyPlayer.main.MatchHudScreen();


        MyPlayer.main.IsPaused = false;
    }


}
