using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the weight of one Final IK finger from a smoothed glove bend. A high reading opens the
/// finger (0) and a low reading closes it (1).
/// </summary>
public class BendFingers : MonoBehaviour {

    // reference to the glove data
    [SerializeField]
    private GloveData data;
    // reference to the FINGER IK RIG
    [SerializeField]
    private RootMotion.FinalIK.FingerRig fingerRig;
    // the index of the finger to pose
    [SerializeField]
    private int fingerIndex;
    // the speed of the lerp
    [SerializeField]
    public float speed;
    [SerializeField]
    private float thresholdCeiling; 
    [SerializeField]
    private float thresholdFloor;
    // glove to use
    [SerializeField]
    private GloveData.Fingers finger;
    [SerializeField]
    private bool debugFinger;

    // the target to lerp to
    private float newTarget;

    // the collected data
    private List<float> collectedData;

    // the weights to mulitply with the weighted average
    private List<float> weights;

    // the total weighted number
    private float weightTotal;


    // Use this for initialization
    void Start () {
		collectedData = new List<float>();
        weights = new List<float>();

        ConfigureWeights();
	}

	// Update is called once per frame
	void Update () {
        BendFinger();
	}

    /// <summary>
    /// There are thirty weights, heaviest first, and they total 515. Weight 0 pairs with
    /// the last entry of collectedData, the newest sample in the window.
    /// </summary>
    private void ConfigureWeights() {
        // 30
        weights.Add(100);
        weights.Add(80);
        weights.Add(60);
        weights.Add(40);
        weights.Add(30);
        weights.Add(25);
        weights.Add(20);
        weights.Add(18);
        weights.Add(16);
        weights.Add(14);
        weights.Add(12);
        weights.Add(10);
        weights.Add(9);
        weights.Add(9);
        weights.Add(8);
        weights.Add(8);
        weights.Add(7);
        weights.Add(7);
        weights.Add(6);
        weights.Add(6);
        weights.Add(5);
        weights.Add(5);
        weights.Add(4);
        weights.Add(4);
        weights.Add(3);
        weights.Add(3);
        weights.Add(2);
        weights.Add(2);
        weights.Add(1);
        weights.Add(1);

        foreach (float w in weights) {
            weightTotal += w;
        }
    }

    // bends the finger on the rig based on the weighted data given
    private void BendFinger() {
        // retrieves the data from the glove
        float d = GetData();

        // Adds the data to the collected values
        collectedData.Add(d);

        // Holds the weighted lerp target
        float t = 0;

        // if we've filled data list
        if (collectedData.Count > weights.Count) {

            // remove the earliest data point
            collectedData.RemoveAt(0);
            // After the removal exactly weights.Count samples remain, and GetWeightedAverage
            // indexes them directly.
            collectedData.TrimExcess();

            // Gets the weighted average of the data
            d = GetWeightedAverage();

            // calculate the target
            if (d <= thresholdCeiling && d >= thresholdFloor) {
                // This is an inverted linear map and requires the ceiling to be above the floor.
                // With floor 200 and ceiling 600, d 600 gives 0, d 400 gives 0.5 and d 200 gives
                // 1.
                t = (thresholdCeiling - d) / (thresholdCeiling - thresholdFloor);
            }
            else if (d > thresholdCeiling) {
                t = 0;
            }
            else if (d < thresholdFloor) {
                t = 1;
            }
            else {
                // Reached only when d is NaN, because every comparison then fails. The weight is
                // left unchanged this frame.
                return;
            }
        }

        // Until 30 samples have arrived, t stays 0 and the finger eases toward open. If speed *
        // deltaTime exceeds 1, Lerp clamps it and the weight snaps to t.
        t = Mathf.Clamp(t, 0, 1);

        if (debugFinger)
            Debug.Log(t);

        // lerp to the target
        fingerRig.fingers[fingerIndex].weight = Mathf.Lerp(fingerRig.fingers[fingerIndex].weight, t, speed * Time.deltaTime);
    }

    // rounds the incoming data to the nearest factor
    private float RoundStreamData(float data, float factor) {
        // Rounds to the nearest multiple of factor, with ties going up. With factor 10: 37 gives
        // 40, 34 gives 30 and 35 gives 40.
        float lhs = 0;

        // if the data is right on the button
        if (data % factor == 0) {
            return data;
        }

        // if data is closer to the left hand side
        if (data % factor < factor / 2.0f) {
            lhs = data - (data % factor);
        }

        // other wise the right side
        else {
            lhs = data + (factor - (data % factor));
        }

        return lhs;
    }

    // gets the weighted average of the collected data based on the list of weights
    private float GetWeightedAverage() {
        // stores the avg
        float avg = 0;

        // sums each term with it's weight
        for (int i = 0; i < weights.Count; i++) {
            // Assumes collectedData holds at least weights.Count items.
            avg += collectedData[collectedData.Count - 1 - i] * (weights[i] / weightTotal);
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
                // All and None fall through to -1, which lies below any floor above -1 and so
                // closes the finger.
                return -1;
        }
    }
}
