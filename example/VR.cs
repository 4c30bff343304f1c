// The level scene's VR part as the editor's project would hold it. The VR build
// (program argument "vr", Scenes.VR) gives every avatar a VR body (AddVRRig: VRIK and its
// activators, gloved hands with finger posers and finger IK targets; the armed avatar's gun
// tracked, in a holster) and puts the SteamVR camera rig (headset, controllers, trackers:
// SteamVR_TrackedObject, posed by the host), its IK targets, the body-fit buttons, the calibration
// cube and the teleport zones in the level. Either build holds a teleport door, a fading teleport
// pad and a crate to push.
using System.Collections.Generic;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;
using Device = Valve.VR.SteamVR_TrackedObject.EIndex;

public static partial class Scenes
{
    // The VR build (program argument "vr").
    public static bool VR;

    static readonly string[] FingerNames = { "Index", "Middle", "Ring", "Pinky", "Thumb" };

    // Finger curl of each hand pose (FK pose roots and IK finger positions alike).
    static readonly (string name, float curl)[] HandPoses = { ("Open", 0), ("Halfway", 45), ("Closed", 90), ("Gun_Side", 70), ("Gun_Top", 30) };

    static partial void AddLevelVR()
    {
        var player = GameObject.Find("Actor_MyPlayer");
        player.AddComponent<RigidbodyInteractions>();
        var crate = new GameObject("Push Crate");
        crate.transform.position = new Vector3(30, 0.5f, -10);
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Rigidbody>();
        // A door behind start point B leads to another door, whose exit is beside it; a pad further
        // on fades the screen out and in around its move.
        var doorA = Trigger("Teleport Door A", new Vector3(10, 1, -6), new Vector3(2, 2, 0.5f)).AddComponent<PlayerTeleporter>();
        var doorB = Trigger("Teleport Door B", new Vector3(30, 1, -6), new Vector3(2, 2, 0.5f)).AddComponent<PlayerTeleporter>();
        Set(doorA, "destination", doorB.transform, "exit", Child(doorA.gameObject, "Exit", new Vector3(0, -1, 2)).transform);
        Set(doorB, "destination", doorA.transform, "exit", Child(doorB.gameObject, "Exit", new Vector3(0, -1, -2)).transform);
        var padExit = new GameObject("Fade Pad Exit").transform;
        padExit.position = new Vector3(30, 0, -20);
        Trigger("Fade Pad", new Vector3(30, 0.5f, -12), new Vector3(2, 1, 1)).AddComponent<TeleportScript>().exit = padExit;
        if (!VR) return;

        // TestingScene (the keys) and the gun tracker are the local player's, as scene objects
        // would be: a remote player's copy goes without them.
        Simulation.OnPlayerAdded -= LocalOnly;
        Simulation.OnPlayerAdded += LocalOnly;

        new GameObject("Compass"); // SteamVRActivator hides it
        var rig = new GameObject("[CameraRig]");
        var head = Tracked(rig, "Camera (head)", Device.Hmd, new Vector3(0, 1.6f, 0));
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        var bounds = head.AddComponent<SphereCollider>();
        bounds.isTrigger = true;
        bounds.radius = 0.1f;
        head.AddComponent<Rigidbody>().isKinematic = true;
        head.AddComponent<HeadTrigger>();
        var gunTracker = Tracked(rig, "Tracker (gun)", Device.Device7, new Vector3(0.6f, 1, 0.6f));
        var leftFoot = Tracked(rig, "Tracker (left foot)", Device.Device5, new Vector3(-0.15f, 0.1f, 0));
        Child(leftFoot, "Floor Marker", new Vector3(0, -0.1f, 0)).AddComponent<FloorDistanceAdjuster>();
        Set(rig.AddComponent<VRIKHandlerManager>(),
            "headTarget", Child(head, "HeadTarget", Vector3.zero).transform,
            "leftArmControllerTarget", Target(rig, "Controller (left)", "LeftControllerTarget", Device.Device1, new Vector3(-0.3f, 1, 0.3f)),
            "rightArmControllerTarget", Target(rig, "Controller (right)", "RightControllerTarget", Device.Device2, new Vector3(0.3f, 1, 0.3f)),
            "leftArmTrackerTarget", Target(rig, "Tracker (left arm)", "LeftArmTrackerTarget", Device.Device3, new Vector3(-0.3f, 1, 0.25f)),
            "rightArmTrackerTarget", Target(rig, "Tracker (right arm)", "RightArmTrackerTarget", Device.Device4, new Vector3(0.3f, 1, 0.25f)),
            "leftLegTarget", Child(leftFoot, "LeftLegTarget", Vector3.zero).transform,
            "rightLegTarget", Target(rig, "Tracker (right foot)", "RightLegTarget", Device.Device6, new Vector3(0.15f, 0.1f, 0)),
            "gunTarget", Child(gunTracker, "GunTarget", Vector3.zero).transform,
            "gunHandTarget", Child(gunTracker, "GunHandTarget", new Vector3(0, -0.05f, -0.05f)).transform);

        // The body-fit menu, shown by the VR setup (VRObjectReferences on the player).
        var menu = new GameObject("VR Menu");
        menu.AddComponent<EditFloorHeight>();
        Set(Button<AdjustFloorButton>(menu, "Floor Button", -0.45f), "increment", 0.02f);
        Set(Button<ArmAdjustmentButton>(menu, "Arms Button", -0.15f), "sign", 1);
        Button<ScaleButton>(menu, "Scale Button", 0.15f);
        Button<CalibrationButton>(menu, "Calibration Button", 0.45f);
        var teleportPoint = new GameObject("Teleport Point");
        teleportPoint.transform.position = new Vector3(-20, 0, 0);
        Set(Button<TeleportButton>(menu, "Teleport Button", 0.75f), "destination", teleportPoint.transform);
        var cube = Button<CalibrationCube>(menu, "Calibration Cube", -0.75f);
        cube.gameObject.AddComponent<MeshRenderer>();
        Set(cube, "materials", new List<Material> { new Material((Shader)null) { name = "Idle" }, new Material((Shader)null) { name = "Calibrated" } });
        Set(player.AddComponent<VRObjectReferences>(), "objects", new List<GameObject> { menu });
        menu.SetActive(false);

        // Walking the headset into a zone teleports the rig to the other zone.
        var zoneA = Trigger("Teleport Zone A", new Vector3(3, 1.5f, 0), Vector3.one).AddComponent<TeleportZone>();
        var zoneB = Trigger("Teleport Zone B", new Vector3(23, 1.5f, 0), Vector3.one).AddComponent<TeleportZone>();
        Set(zoneA, "resultPosition", new Vector3(20, 0, 0), "targetZone", zoneB);
        Set(zoneB, "resultPosition", Vector3.zero, "targetZone", zoneA);
        Set(new GameObject("Teleport Manager").AddComponent<TeleportManager>(), "zones", new List<TeleportZone> { zoneA, zoneB }, "movingObject", rig.transform);
    }

    static void LocalOnly(Player copy)
    {
        Object.Destroy(copy.Avatar.GetComponent<TestingScene>());
        Object.Destroy(copy.Avatar.GetComponent<GunTrackerBehavior>());
    }

    // A VR avatar: the body the IK rig drives (detached from the avatar on activation), its two
    // gloved hands and (armed) the tracked gun, plus the targets a remote copy follows (Player).
    static void AddVRRig(GameObject avatar)
    {
        var body = Child(Child(avatar, "IKRig", Vector3.zero), "Body", Vector3.zero);
        var ik = body.AddComponent<VRIK>();
        var activator = body.AddComponent<VRIKActivator>();
        var switcher = body.AddComponent<VRControlSwitcher>();
        body.AddComponent<Animator>();
        var targets = Child(avatar, "Targets", Vector3.zero);
        ik.solver.spine.headTarget = Handle(targets, "Head", new Vector3(0, 1.6f, 0));
        ik.solver.leftArm.target = Handle(targets, "LeftHand", new Vector3(-0.3f, 1, 0.3f));
        ik.solver.rightArm.target = Handle(targets, "RightHand", new Vector3(0.3f, 1, 0.3f));
        ik.solver.leftLeg.target = Handle(targets, "LeftFoot", new Vector3(-0.15f, 0.1f, 0));
        ik.solver.rightLeg.target = Handle(targets, "RightFoot", new Vector3(0.15f, 0.1f, 0));

        var fingers = avatar.AddComponent<FingerComponentManager>();
        fingers.LeftHand = Arm(body, "Left", -0.3f, 0, Hand.Left);
        fingers.RightHand = Arm(body, "Right", 0.3f, 1, Hand.Right);
        fingers.LeftData = fingers.LeftHand.GetComponent<GloveData>();
        fingers.RightData = fingers.RightHand.GetComponent<GloveData>();
        ik.references.leftHand = fingers.LeftHand.transform;
        ik.references.rightHand = fingers.RightHand.transform;
        var triggers = Set(avatar.AddComponent<HandTriggerActivator>(), "leftHand", fingers.LeftHand.gameObject, "rightHand", fingers.RightHand.gameObject, "size", new Vector3(0.1f, 0.1f, 0.15f));

        var keys = avatar.AddComponent<TestingScene>();
        keys.vrControls = switcher;
        keys.activator = activator;

        // MyPlayer turns these on for its own avatar; a remote copy's VRIK is turned on by Player.
        ik.enabled = false;
        activator.enabled = false;
        body.AddComponent<SteamVRActivator>().enabled = false;
        Set(body.AddComponent<ModelHeightScaler>(), "modelEyeHeight", 1.6f).enabled = false;
        triggers.enabled = false;

        // The armed avatar's gun (Props.cs) is the tracked one, in a holster; the others carry none.
        var gun = avatar.GetComponentInChildren<Gun>(true)?.gameObject;
        if (gun == null) return;
        gun.transform.SetParent(Child(avatar, "Holster", new Vector3(0.25f, 0.9f, 0)).transform, false);
        gun.transform.localPosition = Vector3.zero;
        gun.tag = "Interactable";
        gun.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.15f, 0.3f);
        gun.AddComponent<Rigidbody>().isKinematic = true;
        var grabPoints = new List<GrabbableTrackedObject.GrabPoint>
        {
            Set(new GrabbableTrackedObject.GrabPoint(), "point", Child(gun, "Grip", new Vector3(0, -0.05f, -0.05f)).transform, "location", GrabbableTrackedObject.pointLocation.Side, "snapPoint", true),
            Set(new GrabbableTrackedObject.GrabPoint(), "point", Child(gun, "Barrel", new Vector3(0, 0.03f, 0.12f)).transform, "location", GrabbableTrackedObject.pointLocation.Top),
        };
        var tracked = Set(gun.AddComponent<GrabbableTrackedObject>(), "objectName", "Gun", "grabPoints", grabPoints);
        keys.gunTracker = Set(avatar.AddComponent<GunTrackerBehavior>(), "gun", tracked);
    }

    // An arm of the body down to the gloved hand: its glove, finger posers (FK, with the glove's
    // filter and the Final IK finger weight) and finger IK targets, and their poses.
    static HandPoseSwitcher Arm(GameObject body, string side, float x, int gloveIndex, Hand handType)
    {
        var upper = Child(body, side + "UpperArm", new Vector3(x, 1.4f, 0));
        var lower = Child(upper, side + "LowerArm", new Vector3(0, -0.2f, 0.1f));
        var hand = Child(lower, side + "Hand", new Vector3(0, -0.2f, 0.2f));
        hand.tag = "PlayerHand";
        // Kinematic, as the scene's hands are, so their triggers touch the room's panels and icons.
        hand.AddComponent<Rigidbody>().isKinematic = true;
        Set(body.AddComponent<GrowArms>(), "upperArm", upper.transform, "lowerArm", lower.transform, "hand", hand.transform);
        var glove = Set(hand.AddComponent<GloveData>(), "gloveIndex", gloveIndex, "debugFingerData", GloveData.Fingers.None, "middleStream", 1, "ringStream", 2, "pinkyStream", 3, "thumbStream", 4);
        var fingerRig = hand.AddComponent<FingerRig>();
        fingerRig.fingers = new[] { new Finger(), new Finger(), new Finger(), new Finger(), new Finger() };
        // The IK finger targets' manager comes first: of the two grabs on one trigger, the pose
        // switcher's (with its snap point and hand) is the one that stays.
        var positions = hand.AddComponent<HandPositionManager>();
        var switcher = hand.AddComponent<HandPoseSwitcher>();
        var center = Child(hand, "HandCenter", Vector3.zero).transform;
        Set(switcher, "handCenter", center, "gunSnapPoint", Child(hand, "GunSnapPoint", new Vector3(0, -0.05f, 0.05f)).transform, "handType", handType);

        var poses = new List<Pose>();
        var handPositions = new List<HandPosition>();
        var poseRoot = Child(hand, "Poses", Vector3.zero);
        foreach (var (name, curl) in HandPoses)
        {
            var root = Child(poseRoot, name, Vector3.zero);
            var at = new object[] { "name", name, "index", null, "middle", null, "ring", null, "pinky", null, "thumb", null };
            for (int i = 0; i < 5; i++)
            {
                Child(root, FingerNames[i], Vector3.zero).transform.localRotation = Quaternion.Euler(curl, 0, 0);
                at[2 * i + 3] = new FingerPosition { position = new Vector3(0.02f * i - 0.04f, -curl / 1000f, 0.08f), rotation = new Vector3(curl, 0, 0) };
            }
            poses.Add(new Pose { Name = name, Root = root.transform });
            handPositions.Add(Set(new HandPosition(), at));
        }
        Set(hand.AddComponent<HandPoseDB>(), "handPoses", poses);

        var posers = new List<FingerPoser>();
        var handles = new List<FingerIKTargetSelector>();
        var ik = Child(hand, "FingerIK", Vector3.zero);
        for (int i = 0; i < 5; i++)
        {
            var finger = Child(hand, FingerNames[i], new Vector3(0.02f * i - 0.04f, 0, 0.08f));
            posers.Add(Set(finger.AddComponent<FingerPoser>(), "bones", new List<Transform> { finger.transform }, "fingerIndex", i));
            Set(finger.AddComponent<GloveDataFilter>(), "data", glove, "threshold", 400f, "thresholdFloor", 200f, "thresholdCeiling", 600f);
            Set(finger.AddComponent<BendFingers>(), "data", glove, "fingerRig", fingerRig, "fingerIndex", i, "speed", 10f, "thresholdCeiling", 600f, "thresholdFloor", 200f, "finger", (GloveData.Fingers)i);
            handles.Add(Set(Child(ik, FingerNames[i], Vector3.zero).AddComponent<FingerIKTargetSelector>(), "data", glove, "manager", positions, "finger", (GloveData.Fingers)i, "thresholdCeiling", 600f, "thresholdFloor", 200f));
        }
        Set(switcher, "fingerPosers", posers);
        Set(positions, "handPositions", handPositions, "ikHandles", handles, "handCenter", center);
        return switcher;
    }

    // A tracked device of the rig at its rest pose.
    static GameObject Tracked(GameObject rig, string name, Device index, Vector3 pose)
    {
        var device = Child(rig, name, pose);
        device.AddComponent<SteamVR_TrackedObject>().index = index;
        return device;
    }

    // A tracked device with the IK target it carries.
    static Transform Target(GameObject rig, string name, string target, Device index, Vector3 pose) =>
        Child(Tracked(rig, name, index, pose), target, Vector3.zero).transform;

    // A handle the remote copy's IK follows, and the target (offset) under it.
    static Transform Handle(GameObject targets, string name, Vector3 position) =>
        Child(Child(targets, name, position), name + "Offset", Vector3.zero).transform;

    // A hand-touched button (or cube) of the body-fit menu.
    static T Button<T>(GameObject menu, string name, float x) where T : Component
    {
        var button = Trigger(name, new Vector3(x, 1.2f, 1), new Vector3(0.1f, 0.1f, 0.1f));
        button.transform.SetParent(menu.transform, true);
        button.AddComponent<Image>();
        button.AddComponent<Rigidbody>().isKinematic = true;
        return button.AddComponent<T>();
    }
}
