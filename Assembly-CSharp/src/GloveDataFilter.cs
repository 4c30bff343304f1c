using System;
using UnityEngine;
using SolvoMex.Base;
using SolvoMex.Cortex;
using UnityEngine.UI;

/// <summary>
/// Chooses Open or Closed for one finger from the raw glove bend and hands that to the parent
/// HandPoseSwitcher every frame. The finger is taken from this object's FingerPoser.FingerIndex.
/// </summary>
public class GloveDataFilter : MonoBehaviour {

    // reference to the game object containing the peripheral
    [SerializeField]
    private GloveData data;
    // cuttoff for open or closed
    [SerializeField]
    private float thresholdCeiling;
    [SerializeField]
    private float thresholdFloor;
    [SerializeField]
    private float threshold;
    [SerializeField]
    private bool debug;
    [SerializeField]
    private string debugPose;

    // the string key for the open image
    private string openKey = "Open";
    // the string key for the closed pose
    private string closedKey = "Closed";
    // the string representing the target
    private string target = "";

    // the hand pose switcher on the gameobject above the poser
    private HandPoseSwitcher switcher;

    // this gameobjects poser
    private FingerPoser poser;

    // the previous data to filter out stupid values
    private float previousData;

    // the buffer in the data stream we use to get rid of weird glitches
    private const float DATA_BUFFER = 150.00f;
    // speed the finger moves to its target
    private const float FINGER_SPEED = 12;



    /// ////////
    /// GETTORS AND SETTERS
    /// ////////

    public float Threshold {
        get { return threshold; }
        set { threshold = value; }
    }
    public GloveData Data {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// Initialize any required data
    /// </summary>
    private void Start()
    {
        // grabs the hand pose switcher component
        switcher = GetComponentInParent<HandPoseSwitcher>();

        // grabs the poser component
        poser = GetComponent<FingerPoser>();
    }
    /// <summary>
    /// Handles input code & corresponding action calling.
    /// </summary>
    private void Update()
    {
        // Gets the poser parameters based on filters and parameters
        FilterData();

        // Update the hand pose
        switcher.UpdateFingerPose(target, poser.FingerIndex);
    }

    /// <summary>
    /// Filters the glove data with user specified filters outside the given range
    /// </summary>
    private void FilterData()
    {
        // If debugging is on, exit the method and return the debug pose
        if (debug)
        {
            // In debug mode debugPose is passed through as given, and the glove is not read.
            target = debugPose;
            return;
        }

        // Gets the data from the pose converter/glove data reader
        float d = GetData();

        // if the data is within the buffer and not below the floor, skip the execution
        if (d >= previousData - DATA_BUFFER && d <= previousData + DATA_BUFFER && d >= thresholdFloor && previousData != 0)
        {
            // For example, with the last accepted reading at 500, floor 200 and threshold 400, a
            // reading of 380 keeps Open. A reading of 300 lies outside the band and switches to
            // Closed.
            return;
        }

        // Start filtering the data if it's over the threshold
        if (d >= threshold || d == 0)
        {
            // A zero reading counts as open, the same as a value at or above threshold.
            target = openKey;
        }
        else
        {
            target = closedKey;
        }

        previousData = d;
    }

    /// <summary>
    /// Gets the finger data based on the fingers index
    /// </summary>
    /// <returns></returns>
    private float GetData()
    {
        // Relies on FingerIndex following the GloveData.Fingers order. Any other index gives -1,
        // which selects Closed when threshold is above -1.
        switch (poser.FingerIndex)
        {
            case (int)GloveData.Fingers.Index:
                return data.Index;

            case (int)GloveData.Fingers.Middle:
                return data.Middle;

            case (int)GloveData.Fingers.Ring:
                return data.Ring;

            case (int)GloveData.Fingers.Pinky:
                return data.Pinky;

            case (int)GloveData.Fingers.Thumb:
                return data.Thumb;

            default:
                return -1;
        }
    }
}
