/*
 * Shifts the SteamVR standing-zero pose up or down whenever EventLibrary raises OnFloorAdjusted,
 * then commits the change to the live chaperone configuration. The handler is attached on enable
 * and detached on disable, so only enabled instances respond.
 */
using UnityEngine;
using Valve.VR;

/// <summary>
/// When the player touches a button, decrease the floor height by the given amount.
/// </summary>
public class EditFloorHeight : MonoBehaviour
{
    void OnEnable()
    {
        EventLibrary.OnFloorAdjusted += AdjustFloor;
    }

    void OnDisable()
    {
        EventLibrary.OnFloorAdjusted -= AdjustFloor;
    }
    
    void AdjustFloor(float increment)
    {
        HmdMatrix34_t trackerMatrix = new HmdMatrix34_t();
        ChaperoneCalibrationState state = OpenVR.Chaperone.GetCalibrationState();
        // Any calibration state other than OK returns before the working copy is touched, so
        // nothing is committed.
        if(state != ChaperoneCalibrationState.OK)
        {
            Debug.Log("GetCalibrationState() = " + state.ToString());
            return;
        }

        // Discards uncommitted edits so the offset is applied to the stored pose rather than
        // stacked on a pending one.
        OpenVR.ChaperoneSetup.RevertWorkingCopy();

        if(!OpenVR.ChaperoneSetup.GetWorkingStandingZeroPoseToRawTrackingPose(ref trackerMatrix))
        {
            Debug.Log("GetWorkingStandingZeroPoseToRawTrackingPose failed");
            return;
        }

        var zeroPose = new SteamVR_Utils.RigidTransform(trackerMatrix);
        Vector3 pos = zeroPose.pos;
        // Subtracts increment from the pose height: with increment 0.05 and y 0.00, y becomes
        // -0.05; a negative increment raises it instead.
        pos.y += -increment;
        zeroPose.pos = pos;
        trackerMatrix = zeroPose.ToHmdMatrix34();

        OpenVR.ChaperoneSetup.SetWorkingStandingZeroPoseToRawTrackingPose(ref trackerMatrix);

        // Move height transform
        OpenVR.ChaperoneSetup.CommitWorkingCopy(EChaperoneConfigFile.Live);
    }
}
