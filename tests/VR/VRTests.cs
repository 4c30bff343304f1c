/*
 * Drives the VR build into the level and checks how the client reacts to poses and glove readings
 * the tests set: Gloves gives one reading per finger in a comma-separated string, Pose places the
 * headset and trackers, and Until or Wait steps frames until the effect shows. The checks read the
 * hands' finger posers and IK target selectors, the VRIK solver's targets and weights, rig and
 * camera positions, user and room variables, and the glove board's log. DesktopTeleportTests walks
 * the same level's teleports with axis input and no VR.
 */
using System.Linq;
using RootMotion.FinalIK;
using SolvoMex.Cortex;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Valve.VR;
using Xunit;
using Device = Valve.VR.SteamVR_TrackedObject.EIndex;

// The jobs as a VR player in the level, and the rules they rest on.
public class VRTests : VRTest
{
    /// <summary>
    /// Each finger's pose target, in the order the arrays below take as index, middle, ring, pinky,
    /// thumb.
    /// </summary>
    static string[] Posed(Transform hand) => hand.GetComponentsInChildren<FingerPoser>().Select(p => p.Target).ToArray();
    static string[] IKPosed(Transform hand) => hand.GetComponentsInChildren<FingerIKTargetSelector>().Select(p => p.CurrentTarget).ToArray();

    static readonly string[] Open = { "Open", "Open", "Open", "Open", "Open" };
    /// <summary>
    /// What the readings 100,700,100,700,100 give against the threshold of 400: each 100 is below
    /// it, so closed, each 700 open.
    /// </summary>
    static readonly string[] Mixed = { "Closed", "Open", "Closed", "Open", "Closed" };

    [Fact]
    public void The_glove_bends_pose_the_fingers_and_a_glove_with_no_board_stays_open()
    {
        Gloves("100,700,100,700,100");
        IntoVR();
        Transform left = Hand(false), right = Hand(true);
        Until(() => Posed(left).SequenceEqual(Mixed), "the left fingers posed from the glove");
        Assert.Equal(Mixed, IKPosed(left));
        Wait(1);
        Transform index = left.Find("Index"), middle = left.Find("Middle");
        // A closed index is turned about 90 degrees about x and an open middle left at rest, each
        // within 5 degrees; the rig's weights follow, near 1 and near 0.
        Assert.True(Quaternion.Angle(index.localRotation, Quaternion.Euler(90, 0, 0)) < 5);
        Assert.True(Quaternion.Angle(middle.localRotation, Quaternion.identity) < 5);
        Finger[] weights = left.GetComponent<FingerRig>().fingers;
        Assert.True(weights[0].weight > 0.95f && weights[1].weight < 0.05f);
        // Glove index 1 with one board found: no readings, so every finger is open.
        Assert.Equal(Open, Posed(right));
        Assert.Equal(Open, IKPosed(right));
    }

    [Fact]
    public void Readings_at_the_threshold_are_open_below_it_closed_and_between_floor_and_ceiling_halfway()
    {
        // Filter threshold 400; IK floor 200 and ceiling 600; a zero reading counts as open.
        Gloves("400,399,0,600,200", boards: 2);
        IntoVR();
        foreach (var hand in new[] { Hand(false), Hand(true) })
        {
            // With two boards both gloves read the same string: 400 sits at the threshold, so
            // open; 399 is below, closed; 0 counts as open; 600 open; 200 closed.
            Until(() => Posed(hand).SequenceEqual(new[] { "Open", "Closed", "Open", "Open", "Closed" }), "the fingers posed");
            // For the IK targets 400 and 399 lie between floor 200 and ceiling 600, so Halfway;
            // 600 at the ceiling is open, 200 at the floor closed, 0 open.
            Assert.Equal(new[] { "Halfway", "Halfway", "Open", "Open", "Closed" }, IKPosed(hand));
        }
    }

    [Fact]
    public void A_glove_switched_off_stops_its_board()
    {
        IntoVR();
        var lines = new System.Collections.Generic.List<string>();
        var log = new CallbackLogEntry(LogLevel.Info);
        log.LogReceived += (sender, e) => lines.Add(e.Message);
        Logger.Shared.AddEntry(log);
        try
        {
            Fingers.LeftData.enabled = false;
        }
        finally
        {
            // Clears the shared logger's entries even if disabling throws, so the collector does
            // not outlive this test.
            Logger.Shared.ClearEntries();
        }
        // Switching off the left glove logs exactly this one line.
        Assert.Equal(new[] { "SolvoMex Board 1: stopped" }, lines);
    }

    [Fact]
    public void Finger_poses_and_ik_targets_go_to_and_come_from_another_player()
    {
        Gloves("100,700,100,700,100");
        ToPlayerList();
        // The peer is in the room before this player sets its user variables; IntoVR skips
        // ToPlayerList because the list is still on screen.
        using var peer = Other("p");
        IntoVR();
        Pose(Device.Hmd, 0.1f, 1.7f, 0.2f);
        var me = peer.Sfs.UserManager.GetUserByName(User);
        // The condition processes the peer's events, so its copy of this user's variables stays
        // current while frames step.
        Until(() =>
        {
            peer.Sfs.ProcessEvents();
            // The headset's 1.7 is expected as the second float of the first entry of vr.
            return me.GetVariable("lft")?.GetSFSArrayValue().GetUtfString(0) == "Closed"
                && me.GetVariable("vr").GetSFSArrayValue().GetSFSArray(0).GetFloat(1) > 1.69f;
        }, "own fingers and head shared");
        ISFSArray lft = me.GetVariable("lft").GetSFSArrayValue(), rft = me.GetVariable("rft").GetSFSArrayValue();
        Assert.Equal(Mixed, Enumerable.Range(0, 5).Select(lft.GetUtfString));
        Assert.Equal(Open, Enumerable.Range(0, 5).Select(rft.GetUtfString));
        Assert.Equal(6, me.GetVariable("vro").GetSFSArrayValue().Size());

        peer.InSim("Rescue 2", 2, 5, 5);
        Until(() => Global.Players.Count == 1 && Global.Players[0].Head != null, "the other VR player shown");
        Player other = Global.Players[0];
        var targets = new SFSArray();
        // Six vectors: entry 0 is expected at the head and entry 2 at the right hand; the same
        // array goes out as vr and vro, with every finger of both hands closed.
        foreach (var v in new[] { new Vector3(5, 1.8f, 5), Vector3.zero, new Vector3(5.3f, 1.1f, 5.3f), Vector3.zero, new Vector3(4.7f, 1.1f, 5.3f), Vector3.zero })
            targets.AddSFSArray(new SFSVector3(v));
        var fingers = new SFSArray();
        for (int i = 0; i < 5; i++) fingers.AddUtfString("Closed");
        peer.Set("vr", targets, "vro", targets, "lft", fingers, "rft", fingers);
        Transform hand = other.Avatar.GetComponent<FingerComponentManager>().LeftHand.transform;
        Until(() => Posed(hand).All(p => p == "Closed"), "the other player's fingers posed");
        // This client's own open middle and pinky readings neither open the copy's finger weights
        // nor pick its finger targets.
        Wait(1);
        Assert.All(hand.GetComponent<FingerRig>().fingers, f => Assert.Equal(1f, f.weight));
        Assert.DoesNotContain("Open", IKPosed(hand));
        Assert.True(Near(other.Head.position, new Vector3(5, 1.8f, 5)));
        Assert.True(Near(other.Avatar.GetComponent<FingerComponentManager>().RightHand.transform.position, new Vector3(5.3f, 1.1f, 5.3f)));
    }

    [Fact]
    public void The_vr_rig_takes_over_and_the_keys_switch_the_control_setup()
    {
        IntoVR();
        VRIK ik = Global.MyPlayer.PlayerIK;
        Assert.True(Global.SteamVR);
        Assert.Null(GameObject.Find("Main Camera"));
        Assert.Null(GameObject.Find("Compass"));
        Assert.Same(Rig.HeadTarget, ik.solver.spine.headTarget);
        Pose(Device.Device2, 0.5f, 1.2f, 0.4f);
        Until(() => Near(Hand(true).position, new Vector3(0.5f, 1.2f, 0.4f)), "the right hand on its controller");

        // Each key press is followed by a step before its effect is read: Tab moves the right arm
        // to its tracker, Backspace tracks the left leg with locomotion off, O moves the right arm
        // to the gun hand and gives locomotion back.
        Host.PressKey(KeyCode.Tab);
        Host.Step();
        Assert.Same(Rig.RightArmTrackerTarget, ik.solver.rightArm.target);
        Assert.Equal(VRControlState.TwoGlovesOneGun, Global.vrState);
        Host.PressKey(KeyCode.Backspace);
        Host.Step();
        Assert.Same(Rig.LeftLegTarget, ik.solver.leftLeg.target);
        Assert.Equal((1f, 0f), (ik.solver.leftLeg.positionWeight, ik.solver.locomotion.weight));
        Assert.Equal(VRControlState.FourTrackersOneGun, Global.vrState);
        Host.PressKey(KeyCode.O);
        Host.Step();
        Assert.Same(Rig.GunHandTarget, ik.solver.rightArm.target);
        Assert.Equal((0f, 1f), (ik.solver.leftLeg.positionWeight, ik.solver.locomotion.weight));
    }

    [Fact]
    public void The_tracked_gun_snaps_into_the_hand_and_drops_when_its_tracker_leaves_the_arms()
    {
        IntoVR(3);
        var tracker = Global.MyPlayer.Avatar.GetComponent<GunTrackerBehavior>();
        Transform gun = tracker.Gun.transform, hand = Hand(true);
        Host.PressKey(KeyCode.Tab);
        // Tab and then G put the gun on its own tracker, here expected at (0.6, 1, 0.6).
        Host.PressKey(KeyCode.G);
        Until(() => tracker.GunTracker && Near(gun.position, new Vector3(0.6f, 1, 0.6f)), "the gun on its tracker");

        // The gun brought to the right hand (its arm tracker at 0.3, 1, 0.25).
        Pose(Device.Device7, 0.3f, 1, 0.25f);
        Until(() => gun.parent == hand, "the gun snapped into the hand");
        Assert.False(tracker.GunTracker);
        Assert.Equal((int)global::Hand.Right, Global.MyPlayer.GunHandIndex);
        // Holding the gun poses all five fingers of that hand as Gun_Side on both the poser and
        // the IK side.
        Assert.Equal(Enumerable.Repeat("Gun_Side", 5), Posed(hand));
        Assert.Equal(Enumerable.Repeat("Gun_Side", 5), IKPosed(hand));

        // Up to 0.23 from the arm's tracker it stays held; beyond, it drops onto its tracker.
        Pose(Device.Device7, 0.3f, 1, 0.45f);
        // At z 0.45 the gun tracker is 0.2 from the arm's tracker at 0.25, within 0.23, so the gun
        // stays; at 0.5 it is 0.25 away and drops.
        Wait(0.2f);
        Assert.Same(hand, gun.parent);
        Pose(Device.Device7, 0.3f, 1, 0.5f);
        Until(() => tracker.GunTracker && Near(gun.position, new Vector3(0.3f, 1, 0.5f)), "the gun dropped onto its tracker");
    }

    [Fact]
    public void Hand_touches_lower_the_floor_grow_the_arms_scale_the_avatar_and_calibrate()
    {
        OpenVR.ChaperoneSetup.liveStandingZeroPose = new HmdMatrix34_t();
        IntoVR();
        Touch("Floor Button");
        // One touch lowers the floor by 0.02 from the zeroed standing pose.
        Assert.Equal(-0.02f, OpenVR.ChaperoneSetup.liveStandingZeroPose.m7, 4);
        Touch("Arms Button");
        Assert.Equal(1.02f, Hand(true).parent.parent.localScale.y, 4);

        Pose(Device.Hmd, 0, 1.76f, 0);
        Touch("Scale Button");
        // With the headset at 1.76 both the IK root and the player's Scale become 1.1.
        Assert.Equal(1.1f, Global.MyPlayer.PlayerIK.transform.localScale.y, 3);
        Assert.Equal(1.1f, Global.MyPlayer.Scale.y, 3);

        var cube = GameObject.Find("Calibration Cube").GetComponent<Renderer>();
        // Held on the cube for 3.2 s it stays Idle; the hand then held at (-0.75, 1.2, 1) is what
        // turns it Calibrated.
        Touch("Calibration Cube", hold: 3.2f);
        Assert.Equal("Idle", cube.sharedMaterial.name);
        Pose(Device.Device2, -0.75f, 1.2f, 1);
        Until(() => cube.sharedMaterial.name == "Calibrated", "the cube calibrated after 3 s");

        // The floor marker under the foot tracker goes back to the floor 2 s after being lifted.
        var marker = GameObject.Find("Floor Marker").transform;
        Pose(Device.Device5, 0, 0.6f, 0);
        Wait(1);
        Assert.Equal(0.5f, marker.position.y, 3);
        Until(() => marker.position.y == 0, "the marker back on the floor");
    }

    [Fact]
    public void The_headset_in_a_zone_or_a_hand_on_the_button_moves_the_rig_behind_a_grid_fade()
    {
        IntoVR();
        var rig = GameObject.Find("[CameraRig]").transform;
        // Headset 3 units along x, expected inside a teleport zone: within half a second the grid
        // has faded in while the rig is still at the origin.
        Pose(Device.Hmd, 3, 1.6f, 0);
        Wait(0.5f);
        Assert.True(OpenVR.Compositor.gridFadedIn);
        Assert.Equal(Vector3.zero, rig.position);
        Until(() => rig.position == new Vector3(20, 0, 0), "the rig moved to the other zone");
        Until(() => !OpenVR.Compositor.gridFadedIn, "the grid faded back in");
        // Landing inside the other zone does not send it back.
        Wait(1.5f);
        Assert.Equal(new Vector3(20, 0, 0), rig.position);

        Pose(Device.Hmd, 0, 1.6f, 0);
        // Device poses are taken relative to the moved rig, so the button's world position is
        // shifted by the rig's before the right hand is posed on it.
        Vector3 button = GameObject.Find("Teleport Button").transform.position - rig.position;
        Pose(Device.Device2, button.x, button.y, button.z);
        Until(() => rig.position == new Vector3(-20, 0, 0), "the rig moved to the button's destination");
    }

    [Fact]
    public void The_fading_pad_fades_the_headset_camera()
    {
        IntoVR();
        // The headset at (30, 0.5, -12), expected on the fading pad.
        Pose(Device.Hmd, 30, 0.5f, -12);
        Until(() => Camera.main.GetComponent<CameraFade>() != null, "the headset's camera fading");
    }

    [Fact]
    public void The_tracked_hand_touches_the_door_set_and_style_icons()
    {
        IntoVR();
        // Touching Mode4 sets DoorGroup_1 to LeftSingleDoorIn and brings up the style icons.
        Touch("Mode4");
        Assert.Equal(DoorGroup.DoorSetting.LeftSingleDoorIn, GameObject.Find("DoorGroup_1").GetComponent<DoorGroup>().CurrentSetting);
        Until(() => GameObject.Find("icon_door_glass(Clone)") != null, "the style icons");
        Touch("icon_door_glass(Clone)");
        Assert.Equal("door_glass", GameObject.Find("Slot_Door_1").GetComponent<DoorSlot>().CurrentObject.ObjectID);
        // The chosen style is written to the slots room variable, field s of Slot_Door_1.
        Until(() => RoomVar("slots").GetSFSObject("Slot_Door_1")?.GetUtfString("s") == "door_glass", "the style sent");
    }
}

// Teleports without VR: the desktop player walks through a teleport door and onto a fading pad, pushing
// a crate on the way.
public class DesktopTeleportTests : LevelTest
{
    [Fact]
    public void The_player_walks_through_a_teleport_door_and_a_fading_pad()
    {
        ToPlayerList();
        IntoLevel("Start B");
        Transform me = Global.MyPlayer.transform;
        // Holding the vertical axis at -1 walks the player from Start B toward negative z.
        Host.SetAxis("Vertical", -1);
        // x is expected to become exactly 30 through the door; the walk then goes on along z.
        Until(() => me.position.x == 30, "through the door to the other one");
        Assert.True(me.position.z < -7.5f);
        var crate = GameObject.Find("Push Crate").GetComponent<Rigidbody>();
        // On the way the player pushes the crate faster than 1.9 along negative z.
        Until(() => crate.velocity.z < -1.9f, "the crate pushed");
        Until(() => me.position.z < -19.5f, "through the pad");
        Host.SetAxis("Vertical", 0);
        Assert.NotNull(Camera.main.GetComponent<CameraFade>());
    }
}
