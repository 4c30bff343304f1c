// Stand-in for Valve.VR (SteamVR Unity plugin and OpenVR API): the chaperone, compositor, fade and input calls the scripts make, and the tracked objects of a camera rig; the device side (calibration state, standing zero pose, action states, device poses) is plain state the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum EChaperoneConfigFile { Live = 1, Temp = 2 }

    public enum ChaperoneCalibrationState { OK = 1 }

    // Row-major 3x4 pose, right-handed as OpenVR gives it.
    public struct HmdMatrix34_t
    {
        public float m0, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10, m11;
    }

    public static class OpenVR
    {
        public static readonly CVRChaperone Chaperone = new CVRChaperone();
        public static readonly CVRChaperoneSetup ChaperoneSetup = new CVRChaperoneSetup();
        public static readonly CVRCompositor Compositor = new CVRCompositor();
    }

    public class CVRChaperone
    {
        public ChaperoneCalibrationState calibrationState = ChaperoneCalibrationState.OK;

        public ChaperoneCalibrationState GetCalibrationState() => calibrationState;
    }

    // The live setup is what the device uses; edits go to the working copy until committed.
    public class CVRChaperoneSetup
    {
        public HmdMatrix34_t liveStandingZeroPose;
        public HmdMatrix34_t workingStandingZeroPose;

        public bool ReloadFromDisk(EChaperoneConfigFile configFile) { RevertWorkingCopy(); return true; }
        public bool CommitWorkingCopy(EChaperoneConfigFile configFile) { liveStandingZeroPose = workingStandingZeroPose; return true; }
        public void RevertWorkingCopy() => workingStandingZeroPose = liveStandingZeroPose;
        public bool GetWorkingStandingZeroPoseToRawTrackingPose(ref HmdMatrix34_t pose) { pose = workingStandingZeroPose; return true; }
        public void SetWorkingStandingZeroPoseToRawTrackingPose(ref HmdMatrix34_t pose) => workingStandingZeroPose = pose;
    }

    public class CVRCompositor
    {
        public bool gridFadedIn;

        public void FadeGrid(float seconds, bool fadeGridIn) => gridFadedIn = fadeGridIn;
    }

    public static class SteamVR_Fade
    {
        public static Color color = Color.clear;

        public static void Start(Color newColor, float duration) => color = newColor;
    }

    public static class SteamVR_Utils
    {
        // Unity pose of an OpenVR matrix: z flips between the right- and left-handed frames.
        public struct RigidTransform
        {
            private HmdMatrix34_t matrix;
            public Vector3 pos;

            public RigidTransform(HmdMatrix34_t pose)
            {
                matrix = pose;
                pos = new Vector3(pose.m3, pose.m7, -pose.m11);
            }

            public HmdMatrix34_t ToHmdMatrix34()
            {
                HmdMatrix34_t m = matrix;
                m.m3 = pos.x; m.m7 = pos.y; m.m11 = -pos.z;
                return m;
            }
        }
    }

    // A camera rig's object for one tracked device (headset, controller, tracker): it takes the
    // device's pose, relative to the rig, every frame.
    public class SteamVR_TrackedObject : MonoBehaviour
    {
        public enum EIndex { None = -1, Hmd, Device1, Device2, Device3, Device4, Device5, Device6, Device7 }

        // The poses the devices report, set by the host as the devices would; a device with none
        // leaves its object where it is.
        public static readonly Dictionary<EIndex, (Vector3 position, Quaternion rotation)> devicePoses = new Dictionary<EIndex, (Vector3, Quaternion)>();

        public EIndex index;

        private void Update()
        {
            if (devicePoses.TryGetValue(index, out var pose))
            {
                transform.localPosition = pose.position;
                transform.localRotation = pose.rotation;
            }
        }
    }

    public enum SteamVR_Input_Sources { Any }

    public class SteamVR_Action_Boolean
    {
        // Set by the host, as the controller would: true in the frame the button went down on any hand
        // (the scripts ask only for Any).
        public bool stateDown;

        public bool GetStateDown(SteamVR_Input_Sources inputSource) => stateDown;
    }

    // The project's generated action set "NIMSPro" with its action group "inActions".
    public static class SteamVR_Input
    {
        public static class NIMSPro
        {
            public static class inActions
            {
                public static readonly SteamVR_Action_Boolean RaiseBox = new SteamVR_Action_Boolean();
                public static readonly SteamVR_Action_Boolean LowerBox = new SteamVR_Action_Boolean();
            }
        }
    }
}
