// The level's vehicles as the editor's scene would hold them: an ambulance and one
// vehicle of each operated kind (car, boat, helicopter, aircraft), blank bodies carrying the
// components the scripts use; the flight instrument panel and MFD objects the aircraft look up; the
// hospital drop-off trigger; the ambulance and hospital menus and the refusals MyPlayer shows.
// Each vehicle's room variable (example/vehicles.sql) is matched by its index. A vehicle faces +z;
// the door to get in (tag VehicleDoor) is on the left of its rear face.
using System.Collections.Generic;
using DWP2.DemoContent;
using DWP2.ShipController;
using HeliSimPack.HelicopterSimulation;
using HeliSimPack.MFD;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    // Where each vehicle stands (its origin on the floor).
    public static readonly Vector3 AmbulanceSpot = new Vector3(-30, 0, -30), CarSpot = new Vector3(-15, 0, -30),
        BoatSpot = new Vector3(0, 0, -30), HelicopterSpot = new Vector3(15, 0, -30), AircraftSpot = new Vector3(35, 0, -30);
    // The drop-off on the hospital road ahead of the ambulance: driving into it opens the hospital menu.
    public static readonly Vector3 VehicleExitSpot = new Vector3(-30, 0, -10);

    static partial void AddLevelVehicles()
    {
        var me = GameObject.Find("Actor_MyPlayer").GetComponent<MyPlayer>();
        FlightPanels();
        VehicleMenus(me);

        Trigger("VehicleExit", VehicleExitSpot + new Vector3(0, 1, 0), new Vector3(8, 2, 4));

        // The ambulance is a door as a whole (a click on it gets in); stepping into the space at its
        // back doors opens the ambulance menu.
        var ambulance = Car("Ambulance", "VehicleDoorIgnoreDist", 1, AmbulanceSpot);
        var backDoors = Child(ambulance, "AmbBackdoors", new Vector3(1, 0, -3.5f)).AddComponent<BoxCollider>();
        backDoors.isTrigger = true;
        backDoors.center = new Vector3(0, 1, 0);
        backDoors.size = new Vector3(1.2f, 2, 1.6f);
        var label = Child(ambulance, "BackNumbers", new Vector3(0, 2, -2.6f)).AddComponent<TextMeshPro>();
        ambulance.GetComponent<Vehicle>().backNumbers = label;
        Car("PatrolCar", "Vehicle", 2, CarSpot);
        Boat();
        Helicopter();
        Aircraft();
    }

    // A blank body: tagged, a rigidbody and a box, the lerp the remote poses ease through, the exit
    // points, the cameras, the engine's sound and the door to get in by. Its length is along z.
    static GameObject VehicleBody(string name, string tag, Vector3 position, Vector3 size)
    {
        var body = new GameObject(name);
        body.tag = tag;
        body.transform.position = position;
        body.AddComponent<Rigidbody>();
        var box = body.AddComponent<BoxCollider>();
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        body.AddComponent<LerpHandler>().type = LerpHandler.ObjectType.VEHICLE;
        // Behind the door: a player let out here (or placed here on load, facing 15 degrees right
        // of the vehicle's heading) has the door in reach.
        Child(body, "Exit", new Vector3(-0.85f, 0, -size.z / 2 - 1.1f));
        Child(body, "PatientExit", new Vector3(0, 0, -size.z / 2 - 1));
        var axes = Child(body, "CameraAxes", Vector3.zero);
        // Tagged as the main camera: while one is on, it is the view the player looks through.
        foreach (string cam in new[] { "VehicleCamera", "PassengerCamera" })
        {
            var view = Child(axes, cam, new Vector3(cam == "VehicleCamera" ? -0.5f : 0.5f, 1.5f, 0));
            view.tag = "MainCamera";
            view.AddComponent<Camera>();
        }
        Child(body, "DriveCamSpot", new Vector3(-0.5f, 1.5f, 0));
        Child(body, "PassCamSpot", new Vector3(0.5f, 1.5f, 0));
        Child(body, "Engine", Vector3.zero).AddComponent<AudioSource>();
        // The door on the left of the rear face: a player 1.1 behind it looking ahead clicks it.
        Door(body, "Door", "VehicleDoor", new Vector3(-0.6f, 0.5f, -size.z / 2 - 0.1f));
        return body;
    }

    // A door of a vehicle, tagged for what a click on it does.
    static void Door(GameObject body, string name, string tag, Vector3 position)
    {
        var door = Child(body, name, position);
        door.tag = tag;
        var doorBox = door.AddComponent<BoxCollider>();
        doorBox.center = new Vector3(0, 1.1f, 0);
        doorBox.size = new Vector3(1, 1.4f, 0.2f);
    }

    // Where a player stands to click a vehicle's door, facing +z.
    public static Vector3 InFrontOf(Transform door) => door.position + new Vector3(0, -0.5f, -1.1f);

    // Four wheel colliders (frontLeft ... backRight), each with its visual wheel; the front axle
    // steers, the back one drives.
    static List<AxleInfo> Axles(GameObject body, float length)
    {
        WheelCollider Wheel(string name, float x, float z)
        {
            var wheel = Child(body, name, new Vector3(x, 0.4f, z)).AddComponent<WheelCollider>();
            Child(wheel.gameObject, "Wheel", Vector3.zero);
            return wheel;
        }
        float z = length / 2 - 1;
        return new List<AxleInfo>
        {
            new AxleInfo { leftWheel = Wheel("frontLeft", -1, z), rightWheel = Wheel("frontRight", 1, z), steering = true },
            new AxleInfo { leftWheel = Wheel("backLeft", -1, -z), rightWheel = Wheel("backRight", 1, -z), motor = true },
        };
    }

    // A car: SimplisticCar driven through GetInCar2, synced by Vehicle.
    static GameObject Car(string name, string tag, int index, Vector3 position)
    {
        var car = VehicleBody(name, tag, position, new Vector3(2.4f, 2.4f, 5));
        var drive = car.AddComponent<SimplisticCar>();
        drive.axleInfos = Axles(car, 5);
        drive.maxMotorTorque = 400;
        drive.maxSteeringAngle = 30;
        var inOut = car.AddComponent<GetInCar2>();
        inOut.DriveCamSpot = car.transform.Find("DriveCamSpot").gameObject;
        inOut.PassCamSpot = car.transform.Find("PassCamSpot").gameObject;
        car.AddComponent<Vehicle>().index = index;
        return car;
    }

    // The cameras and spots InOutBoat, InOutHelicopter and InOutAircraftSilantro take from the inspector.
    static void Cameras(GameObject body, out GameObject driver, out GameObject passenger, out GameObject driveSpot, out GameObject passSpot)
    {
        driver = body.transform.Find("CameraAxes/VehicleCamera").gameObject;
        passenger = body.transform.Find("CameraAxes/PassengerCamera").gameObject;
        driveSpot = body.transform.Find("DriveCamSpot").gameObject;
        passSpot = body.transform.Find("PassCamSpot").gameObject;
    }

    // A fire boat: DWP2's ship controller (one engine, one rudder) operated by OperateBoat.
    static void Boat()
    {
        var boat = VehicleBody("FireBoat", "Ship", BoatSpot, new Vector3(3, 2, 8));
        var ship = boat.AddComponent<AdvancedShipController>();
        ship.engines.Add(new DWP2.ShipController.Engine { runningSource = boat.transform.Find("Engine").GetComponent<AudioSource>() });
        ship.rudders.Add(new Rudder());
        boat.AddComponent<OperateBoat>().shipController = ship;
        var inOut = boat.AddComponent<InOutBoat>();
        Cameras(boat, out inOut.cameraV, out inOut.cameraPassenger, out inOut.DriveCamSpot, out inOut.PassCamSpot);
        var ui = Child(boat, "BoatUI", Vector3.zero);
        ui.AddComponent<GUIHandler>();
        inOut.BoatUI = ui.AddComponent<Canvas>();
        inOut.BoatUI.enabled = false;
        boat.AddComponent<VehicleBoat>().index = 3;
    }

    // A helicopter: HeliSimPack's engine, operated by OperateHelicopter on its wheels and the MFD
    // dials.
    static void Helicopter()
    {
        var heli = VehicleBody("Helicopter", "Vehicle", HelicopterSpot, new Vector3(3, 3, 10));
        heli.AddComponent<EngineController>();
        heli.AddComponent<OperateHelicopter>().axleInfos = Axles(heli, 6);
        var inOut = heli.AddComponent<InOutHelicopter>();
        Cameras(heli, out inOut.cameraV, out inOut.cameraPassenger, out inOut.DriveCamSpot, out inOut.PassCamSpot);
        heli.AddComponent<VehicleHelicopter>().index = 4;
    }

    // An airliner: Silantro engines, gear and wings operated by OperateAircraftSilantro, a door on
    // the right of the rear face that patients are loaded through (a click opens the ambulance
    // menu), and six evacuation slides (one handler each).
    static void Aircraft()
    {
        var plane = VehicleBody("Airliner", "Vehicle", AircraftSpot, new Vector3(4, 4, 16));
        Door(plane, "PatientDoor", "PatientDoor", new Vector3(1.2f, 0.5f, -8.1f));
        var drive = plane.AddComponent<OperateAircraftSilantro>();
        drive.eng1 = Child(plane, "Engine1", new Vector3(-4, 2, 0)).AddComponent<SilantroTurboFan>();
        drive.eng2 = Child(plane, "Engine2", new Vector3(4, 2, 0)).AddComponent<SilantroTurboFan>();
        drive.eng1.EngineRun = drive.eng1.gameObject.AddComponent<AudioSource>();
        drive.eng2.EngineRun = drive.eng2.gameObject.AddComponent<AudioSource>();
        drive.gear = Child(plane, "Gear", Vector3.zero).AddComponent<SilantroGearSystem>();
        Axles(drive.gear.gameObject, 10);
        foreach (var surface in new[] { SilantroAerofoil.SurfaceType.Aileron, SilantroAerofoil.SurfaceType.Elevator, SilantroAerofoil.SurfaceType.Rudder })
        {
            var wing = Child(plane, surface.ToString(), Vector3.zero).AddComponent<SilantroAerofoil>();
            wing.surfaceType = surface;
            wing.activeControlSurface = true;
        }
        var inOut = plane.AddComponent<InOutAircraftSilantro>();
        Cameras(plane, out inOut.cameraV, out inOut.cameraPassenger, out inOut.DriveCamSpot, out inOut.PassCamSpot);
        var craft = plane.AddComponent<VehicleAircraftSilantro>();
        craft.index = 5;

        var handlers = new List<AircraftEvacHandler>();
        for (int i = 0; i < 6; i++)
        {
            // Doors along both sides; each slide reaches down to the floor beside the door.
            float side = i % 2 == 0 ? -1 : 1, z = 5 - (i / 2) * 5;
            var door = Child(plane, "EvacDoor" + i, new Vector3(side * 2, 3, z));
            var slide = Child(door, "Slide", Vector3.zero);
            slide.SetActive(false);
            var deploy = slide.AddComponent<EvacSlideHandler>();
            Set(deploy, "startRot", new Vector3(0, 0, 0), "endRot", new Vector3(0, 0, side * 60), "lerpSpeed", 0.5f);
            var foot = Child(slide, "Foot", new Vector3(side * 3, -3, 0));
            var touch = foot.AddComponent<BoxCollider>();
            touch.isTrigger = true;
            Set(foot.AddComponent<EvacSlideGroundDetection>(), "handler", deploy);
            var handler = door.AddComponent<AircraftEvacHandler>();
            Set(handler, "evacSlideObj", slide, "startPos", door.transform,
                "endPos", Child(plane, "SlideEnd" + i, new Vector3(side * 5, 0, z)).transform,
                "safeZone", Child(plane, "SafeZone" + i, new Vector3(side * 20, 0, z)).transform);
            handlers.Add(handler);
        }
        Set(plane.AddComponent<AircraftEvacController>(), "aircraftController", craft, "aircraftOperate", inOut, "handlers", handlers);
    }

    // The cockpit objects the helicopter and aircraft look up by name: the flight instrument panel
    // (UIFlightControls: horizon, speed and altitude tapes, vertical speed, heading), the MFD dials
    // HeliSimPack fills, the primary flight display and the heading sprite.
    static void FlightPanels()
    {
        var canvas = Node("CANVAS_FlightControls", null);
        canvas.AddComponent<Canvas>();
        var panel = Node("FlightControls", canvas.transform);
        GameObject View(string name) => Node(name, panel.transform);
        UIIncrementNumbered Mark(string name) => Host.Prefab(name).AddComponent<UIIncrementNumbered>();
        Set(panel.AddComponent<UIFlightControls>(),
            "_verticalVelocityText", Text("VerticalVelocity", panel.transform),
            "_horizonViewPitch", View("HorizonPitch"), "_horizonViewRoll", View("HorizonRoll"),
            "_pitchView", View("Pitch"), "_rollView", View("Roll"), "_pitchIncrementsView", View("PitchIncrements"),
            "_pitchTenDegreeIncrement", 40f, "_pitchIncrementsOffset", 10f,
            "_airSpeedIncrement", Mark("AirSpeedMark"), "_airSpeedIncrementsParent", View("AirSpeedTape").transform,
            "_airSpeedYOffset", 30f, "_airSpeedText", Text("AirSpeed", panel.transform),
            "_altitudeIncrement", Mark("AltitudeMark"), "_altitudeIncrementsParent", View("AltitudeTape").transform,
            "_altitudeOffset", 30f, "_altitudeText", Text("Altitude", panel.transform),
            "_headingPanel", View("HeadingPanel").transform);

        var mfd = Node("MFDs", null);
        mfd.AddComponent<MfdRendererController>();
        mfd.AddComponent<SpeedDialBehavior>();
        mfd.AddComponent<RollBehavior>();
        mfd.AddComponent<PitchBehavior>();
        mfd.AddComponent<AltitudeDialBehavior>();
        mfd.AddComponent<VertSpeedBehavior>();
        Node<RawImage>("Helicopter_PFD", null);
        Node<Image>("SPRITE_TempHeading", null);
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Node<Text>(name, parent);
        t.text = text;
        return t;
    }

    // A button (Btn) with a uGUI Text label.
    static Button MenuButton(string name, Transform parent, string label, UnityAction click)
    {
        var b = Btn(name, parent, null, click);
        Label("Label", b.transform, label);
        return b;
    }

    // The popups MyPlayer opens: the ambulance menu (load or unload patients), the hospital menu
    // (one button per hospital, then the confirmation report), the refusal message.
    static void VehicleMenus(MyPlayer me)
    {
        var canvas = Node("VehicleMenus", null);
        canvas.AddComponent<Canvas>();

        var amb = Node("AmbulanceMenu", canvas.transform, false);
        var ambMenu = amb.AddComponent<AmbulanceMenuManager>();
        ambMenu.capNum = Label("InVehicle", amb.transform);
        ambMenu.carryNum = Label("Carried", amb.transform);
        ambMenu.vehicleNum = Label("Capacity", amb.transform);
        ambMenu.addButton = MenuButton("AmbulanceAdd", amb.transform, "Load patients", ambMenu.OnAddPatient);
        ambMenu.removeButton = MenuButton("AmbulanceRemove", amb.transform, "Unload patients", ambMenu.OnRemovePatient);
        ambMenu.addText = ambMenu.addButton.GetComponentInChildren<Text>(true);
        ambMenu.removeText = ambMenu.removeButton.GetComponentInChildren<Text>(true);
        MenuButton("AmbulanceClose", amb.transform, "Close", ambMenu.OnClose);
        me.ambulanceMenu = amb;

        var hos = Node("HospitalMenu", canvas.transform, false);
        var hosMenu = hos.AddComponent<HospitalMenuManager>();
        var list = Node("Hospitals", hos.transform);
        var confirm = Node("HospitalReport", hos.transform, false);
        var buttons = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            var hospital = Node("Hospital" + (i + 1), list.transform, false).AddComponent<HospitalID>();
            Set(hospital, "manager", hosMenu);
            hospital.text = Label("Name", hospital.transform);
            int index = i;
            hospital.gameObject.AddComponent<Button>().onClick.AddListener(() => hospital.OnSelectHospital(index));
            buttons.Add(hospital.gameObject);
        }
        var names = new List<Text>();
        for (int i = 0; i < 3; i++) names.Add(Label("Patient" + (i + 1), confirm.transform));
        Set(hosMenu, "hospitalButtonPrefab", buttons[0], "hospitalButtons", buttons, "confirmationMenu", confirm,
            "hospitalMenu", list, "container", list.AddComponent<VerticalLayoutGroup>(),
            "hospitalName", Label("Hospital", confirm.transform), "names", names);
        MenuButton("HospitalConfirm", confirm.transform, "Confirm", hosMenu.OnConfirmation);
        me.hospitalMenu = hos;

        // The refusals a vehicle gives, on the one refusal message (Patients.cs).
        Set(me.errorMenuScript, "vehicleIsFull", "The vehicle is full.", "vehicleInUse", "Someone else is driving.",
            "vehicleEnteringWithPatients", "Put the patients down before you get in.",
            "vehicleNoUse", "There is nothing to load.", "vehicleNotQualified", "A flight stick is needed to fly.");
    }
}
