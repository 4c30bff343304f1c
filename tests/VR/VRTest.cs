using System.Linq;
using Tests.Glove;
using UnityEngine;
using UnityEngine.StandIn;
using Valve.VR;
using Device = Valve.VR.SteamVR_TrackedObject.EIndex;

// The VR build of the example (program argument "vr"): into the level as a VR player, whose rig
// the tests pose like the headset and trackers would, with the gloves' readings set for the
// native board stand-in.
public abstract class VRTest : LevelTest
{
    protected VRTest()
    {
        Scenes.VR = true;
        Scenes.Register();
    }

    public override void Dispose()
    {
        // The scene's end, so the gloves stop and the static hooks are let go.
        foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Object.Destroy(t.gameObject);
        Host.Step();
        SteamVR_TrackedObject.devicePoses.Clear();
        BoardSettings.Set("SOLVOMEX_SENSORS", null);
        BoardSettings.Set("SOLVOMEX_BOARDS", null);
        Scenes.VR = false;
        base.Dispose();
    }

    // The gloves' readings (index, middle, ring, pinky, thumb) and how many boards are found.
    protected static void Gloves(string sensors, int boards = 1)
    {
        BoardSettings.Set("SOLVOMEX_SENSORS", sensors);
        BoardSettings.Set("SOLVOMEX_BOARDS", boards.ToString());
    }

    // Into the level as the n-th avatar until the VR setup has run (the body-fit menu shown, the
    // hands' triggers made).
    protected void IntoVR(int avatar = 0)
    {
        if (!Drawn("Rescue 1")) ToPlayerList();
        IntoLevel(avatar: avatar);
        Until(() => GameObject.Find("VR Menu") != null && Hand(true).GetComponent<BoxCollider>() != null, "the VR rig set up");
    }

    protected static FingerComponentManager Fingers => Global.MyPlayer.Avatar.GetComponent<FingerComponentManager>();
    protected static Transform Hand(bool right) => (right ? Fingers.RightHand : Fingers.LeftHand).transform;
    protected static VRIKHandlerManager Rig => VRIKHandlerManager.Instance;

    protected static void Pose(Device device, float x, float y, float z) =>
        SteamVR_TrackedObject.devicePoses[device] = (new Vector3(x, y, z), Quaternion.identity);

    protected static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60f) Host.Step();
    }

    // The right controller's hand on a thing of the body-fit menu (the rig at its start), then off.
    protected static void Touch(string name, float hold = 0.1f)
    {
        Vector3 at = GameObject.Find(name).transform.position;
        Pose(Device.Device2, at.x, at.y, at.z);
        Wait(hold);
        Pose(Device.Device2, 0.3f, 1, 0.3f);
        Wait(0.1f);
    }
}
