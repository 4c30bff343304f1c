using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves this IK target toward the Open, Halfway or Closed pose of one finger. The pose is either
/// picked from the raw glove bend or set by key from outside.
/// </summary>
public class FingerIKTargetSelector : MonoBehaviour {

    [SerializeField]
    private GloveData data;
    [SerializeField]
    private HandPositionManager manager;
    [SerializeField]
    private GloveData.Fingers finger;
    [SerializeField]
    private float thresholdCeiling;
    [SerializeField]
    private float thresholdFloor;

    // Debug variables
    [SerializeField]
    private Text debugText;
    [SerializeField]
    private bool debugOn;

    // The string key for the open pose image
    private string openKey = "Open";
    // The string key for the halfway pose image
    private string halfwayKey = "Halfway";
    // The string key for the closed pose image
    private string closedKey = "Closed";

    // The target position to set to
    private Vector3 targetPosition = Vector3.zero;
    // The target rotation to set to
    private Quaternion targetRotation = Quaternion.identity;


    // The select target
    private string targetSet = "";


    // determines if the glove is controlling the fingers
    private bool useFingerTracking = true;


    // the collected data
    private List<float> collectedData;

    // the weights to mulitply with the weighted average
    private List<float> weights;

    // the total weighted number
    private float weightTotal;

    // the previous data to filter out stupid values
    private float previousData;
    // the buffer in the data stream we use to get rid of weird glitches
    private const float DATA_BUFFER = 150.00f;
    // speed the finger moves to its target
    private const float FINGER_SPEED = 12;



    /// /////////
    /// GETTERS AND SETTERS
    /// /////////

    public string CurrentTarget {
        get {
            return targetSet;
        }
    }


	// Use this for initialization
	void Start () {
        // Sets the target initially to open
        GetFingerTargetPosition(openKey);
        collectedData = new List<float>();
        weights = new List<float>();
    }


	// Update is called once per frame
	void Update () {
        LerpToTarget();
	}

    /// <summary>
    /// The weights ascend and total 1117. The twentieth weight reuses FINGER_SPEED, so changing the
    /// speed also changes the weighting.
    /// </summary>
    private void ConfigureWeights() {
        weights.Add(1);
        weights.Add(1);
        weights.Add(2);
        weights.Add(2);
        weights.Add(3);
        weights.Add(3);
        weights.Add(4);
        weights.Add(4);
        weights.Add(5);
        weights.Add(5);
        weights.Add(6);
        weights.Add(6);
        weights.Add(7);
        weights.Add(7);
        weights.Add(8);
        weights.Add(8);
        weights.Add(9);
        weights.Add(9);
        weights.Add(10);
        weights.Add(FINGER_SPEED);
        weights.Add(14);
        weights.Add(16);
        weights.Add(25);
        weights.Add(50);
        weights.Add(100);
        weights.Add(120);
        weights.Add(140);
        weights.Add(160);
        weights.Add(180);
        weights.Add(200);

        foreach (float w in weights) {
            weightTotal += w;
        }
    }

    // Selects which target to use based on the bend data
    private void SelectTarget() {
        // Get the data from the glove
        float d = GetData();

        // if the data is within the buffer and not below the floor, skip the execution
        if (d >= previousData - DATA_BUFFER && d <= previousData + DATA_BUFFER && d >= thresholdFloor && previousData != 0) {
            // The pose is held while the reading stays within 150 of the last accepted one and at
            // or above the floor. previousData 0 means nothing has been accepted yet, so the first
            // reading always passes. For example, with the last reading at 500, 620 keeps the pose
            // and 660 selects again.
            return;
        }

        // select the correct position based on it's value
        if(d >= thresholdCeiling || d == 0) {
            // A zero reading counts as open.
            GetFingerTargetPosition(openKey);
        }
        else if(d <= thresholdFloor) {
            GetFingerTargetPosition(closedKey);
        }
        else {
            // A reading strictly between floor and ceiling selects the halfway pose.
            GetFingerTargetPosition(halfwayKey);
        }

        // turns the value shown as debug text if enabled
        if(debugOn)
            debugText.text = name + "'s moving weighted average: " + d;

        // Only readings that got past the hold are stored, so the 150 band is measured from the
        // last accepted value, not from the previous frame.
        previousData = d;
    }

    private void LerpToTarget() {
        // Always check to make sure it should be using the finger tracking first.
        if (useFingerTracking)
        {
            // Gets if we need to change the target pose.
            SelectTarget();
        }
        else
        {
            // Resolved again every frame. An unknown key is replaced by Open, which takes effect
            // on the following frame.
            GetFingerTargetPosition(targetSet);
        }

        // Lerp the current position to the target position and rotation
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, FINGER_SPEED * Time.deltaTime);
        // At 60 fps, FINGER_SPEED 12 covers a fifth of the remaining gap per frame. Below 12 fps
        // the factor passes 1 and the target snaps to the pose.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, FINGER_SPEED * Time.deltaTime);
    }

    /// <summary>
    /// Sets a new target, and stops using the glove.
    /// </summary>
    /// <param name="objectKey"></param>
    public void SetNewTarget(string objectKey)
    {
        // Stop tracking the fingers and use a new target instead.
        useFingerTracking = false;
        // Takes effect on the next Update. Glove readings are ignored until EnableFingerTracking
        // is called.
        targetSet = objectKey;
    }

    /// <summary>
    /// Enables use of the glove fingers, and enables finger tracking
    /// </summary>
    public void EnableFingerTracking()
    {
        // start using finger and reset the target set so it resets to the correct
        // position under Update()
        useFingerTracking = true;
        // previousData is cleared so the next glove reading always selects a pose.
        previousData = 0;
        targetSet = "";
    }

    // Gets the position of the given key for the current finger
    private void GetFingerTargetPosition(string key) {
        // if the dictionary doesn't contain the key, set it to the default
        if (!manager.HandPositionLibrary.ContainsKey(key)) {
            // Leaves the target pose unchanged and records Open, so the next frame in manual mode
            // loads the Open pose.
            targetSet = openKey;
            return;
        }

        // gets the right position
        switch (finger) {
            case GloveData.Fingers.Index:
                targetPosition = manager.HandPositionLibrary[key].Index.position;
                targetRotation = Quaternion.Euler(manager.HandPositionLibrary[key].Index.rotation);
                break;

            case GloveData.Fingers.Middle:
                targetPosition = manager.HandPositionLibrary[key].Middle.position;
                targetRotation = Quaternion.Euler(manager.HandPositionLibrary[key].Middle.rotation);
                break;

            case GloveData.Fingers.Ring:
                targetPosition = manager.HandPositionLibrary[key].Ring.position;
                targetRotation = Quaternion.Euler(manager.HandPositionLibrary[key].Ring.rotation);
                break;

            case GloveData.Fingers.Pinky:
                targetPosition = manager.HandPositionLibrary[key].Pinky.position;
                targetRotation = Quaternion.Euler(manager.HandPositionLibrary[key].Pinky.rotation);
                break;

            case GloveData.Fingers.Thumb:
                targetPosition = manager.HandPositionLibrary[key].Thumb.position;
                targetRotation = Quaternion.Euler(manager.HandPositionLibrary[key].Thumb.rotation);
                break;
        }

        targetSet = key;
    }

    // gets the weighted average of the collected data based on the list of weights
    private float GetWeightedAverage() {
        // stores the avg
        float avg = 0;

        // sums each term with it's weight
        for (int i = 0; i < weights.Count; i++) {
            // Needs collectedData to hold at least weights.Count entries.
            avg += collectedData[i] * (weights[i] / weightTotal);
        }

        return avg;
    }

    // retrieves the data for the given finger
    private float GetData() {
        switch (finger) {
            case GloveData.Fingers.Index:
                return data.Index;

            case GloveData.Fingers.Middle:
                return data.Middle;

            case GloveData.Fingers.Ring:
                return data.Ring;

            case GloveData.Fingers.Pinky:
                return data.Pinky;

            case GloveData.Fingers.Thumb:
                return data.Thumb;

            default:
                return -1;
        }
    }
}
