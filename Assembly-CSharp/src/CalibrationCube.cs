using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Valve.VR;
using RootMotion.FinalIK;

/// <summary>
/// The cube that represents the calibration trigger cube
/// Player stays in cube for some predetermined length of time to trigger a calibration of the play area
/// </summary>
public class CalibrationCube : MonoBehaviour
{
    // time frame during which player needs to stay in the cube to trigger calibration
    float timeLimit = 3;

    /// <summary>
    /// Absolute Time.time at which a hand that stays inside triggers calibration; set to entry time
    /// plus timeLimit.
    /// </summary>
    float timer;
    bool isCalibrated = false;

    /// <summary>
    /// Index 0 is the idle look and index 1 the calibrated look, so at least two entries are
    /// needed.
    /// </summary>
    [SerializeField]
    List<Material> materials = new List<Material>();

    // start the timer when the player enters
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            StartTimer();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if(other.tag == "PlayerHand")
        {
            // With timeLimit 3, a hand entering at 10.0 s calibrates on the first stay after 13.0
            // s.
            if(Time.time > timer)
            {
                // Calibrates only once per stay; leaving the cube clears the flag and allows
                // another run.
                if (!isCalibrated)
                {
                    Calibrate(other);
                    ChangeMaterial(1);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            // Any tagged hand leaving resets the cube, even while another hand is still inside.
            ResetCube();
        }
    }

    void StartTimer()
    {
        timer = Time.time + timeLimit;
    }

    void ResetCube()
    {
        timer = 0f;
        ChangeMaterial(0);
        isCalibrated = false;
    }

    void Calibrate(Collider other)
    {
        // Reloads the live chaperone from disk and commits it back as the live setup.
        OpenVR.ChaperoneSetup.ReloadFromDisk(EChaperoneConfigFile.Live);
        OpenVR.ChaperoneSetup.CommitWorkingCopy(EChaperoneConfigFile.Live);
        isCalibrated = true;
    }

    void ChangeMaterial(int index)
    {
        GetComponent<Renderer>().material = materials[index];
    }

    /// <summary>
    /// The hand height plus the difference always comes back to the cube's own height.
    /// </summary>
    void CalculateOffset(GameObject hand)
    {
        // Get difference between the cube pos and the hand pos
        float diff = transform.position.y - hand.transform.position.y;

        // Set new height based on hand height and diff
        float updatedHeight = hand.transform.position.y + diff;

        isCalibrated = true;
        
        // Pass new height to the handler manager
        SendOffset(updatedHeight);
    }

    void SendOffset(float offset)
    {
        VRIKHandlerManager.Instance.TrackerOffset = offset;
    }

}
