/*
 * Drives vehicles end to end through a running client. Every test first goes to the player list
 * and then into the level. It then acts through simulated input on Host and, where a second player
 * is needed, through a connection from Other that messages the "vehicle" extension. Checks compare
 * three views of one vehicle: the scene GameObject, the record held by Global.vehicles, and the
 * room variable another client reads. Some tests also check database rows. Until polls because
 * frames and server round trips land later than the action that caused them.
 */
using System;
using System.Linq;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The jobs from the program's start, and the rules they rest on.
public class VehicleTests : LevelTest
{
    /// <summary>
    /// Returns the record Global.vehicles keeps for the name, not the scene GameObject of the same
    /// name. The tests compare the two.
    /// </summary>
    static ISFSVehicle Kept(string vehicle) => Global.vehicles.getSFSVehicle(vehicle);

    // Walks up to the vehicle's door and clicks it.
    static void ClickDoor(string vehicle)
    {
        // The player is placed rather than walked. The Step between placing and clicking lets the
        // new position take effect before the click is read. The last Step lets the click be
        // handled before the caller starts polling.
        Global.MyPlayer.transform.position = Scenes.InFrontOf(GameObject.Find(vehicle).transform.Find("Door"));
        Host.Step();
        Host.ClickMouse(0);
        Host.Step();
    }

    // What another player's client asks of the "vehicle" extension: c, n, then key/value pairs.
    static void Send(Peer peer, string c, string vehicle, params object[] pairs) =>
        peer.Send("vehicle", new object[] { "c", c, "n", vehicle }.Concat(pairs).ToArray());

    [Fact]
    public void Scene_vehicles_register_against_their_room_variables()
    {
        ToPlayerList();
        IntoLevel();
        // The boat, Eng_31, and the aircraft, X_5, are the vehicles later tests drive. Each name
        // must be both in the scene and registered with Global.vehicles.
        foreach (string name in new[] { "Amb_12", "Ptrl_5", "Eng_31", "XH_4", "X_5" })
        {
            Until(() => GameObject.Find(name) != null && Global.vehicles.GetVehicle(name) != null, name + " registered");
        }
        // The back number is the part of the name after the underscore, "12" for Amb_12.
        Assert.Equal("12", GameObject.Find("Amb_12").transform.Find("BackNumbers").GetComponent<TextMeshPro>().text);
        // The server's copies were at home: they now hold the scene's poses.
        Until(() => Near(Kept("X_5").Position, Scenes.AircraftSpot, 0.05f) && Near(Kept("Amb_12").Position, Scenes.AmbulanceSpot, 0.05f), "the poses sent");
    }

    [Fact]
    public void A_vehicle_driven_away_before_this_client_joins_is_shown_where_it_was_driven()
    {
        ToPlayerList();
        using var peer = Other("p");
        // The record is read from the peer's room variable before this client enters the level.
        // The change therefore exists only on the server when the scene loads.
        var moved = new SFSVehicle(peer.Sfs.LastJoinedRoom.GetVariable("Amb_12").GetSFSObjectValue());
        var target = Scenes.AmbulanceSpot + new Vector3(0, 0, 10);
        // The fourth argument becomes the front wheels' steer angle, as the streaming test
        // asserts. Here it is 0.
        moved.putPosition(new SFSVector3(target), new SFSVector3(0, 90, 0), new SFSVector3(0, 0, 0), 0, 0);
        Send(peer, "u", "Amb_12", "vehicle", (ISFSObject)moved);
        IntoLevel();
        Until(() => Near(GameObject.Find("Amb_12").transform.position, target, 0.05f), "the ambulance where it was driven");
        // The scene object and the kept record must both take the driven pose, not the scene's
        // default spot.
        Assert.True(Near(Kept("Amb_12").Position, target, 0.05f));
    }

    [Fact]
    public void Get_in_and_out_of_a_car_as_driver()
    {
        ToPlayerList();
        IntoLevel();
        var car = GameObject.Find("Ptrl_5");
        ClickDoor("Ptrl_5");
        Until(() => Global.MyPlayer.isDriving, "driving");
        // The driver is stored as the user id.
        Assert.Equal(Global.MyUser.Id, Kept("Ptrl_5").getDriver());
        Assert.Equal("Ptrl_5", Global.MyPlayer.vehicleName);
        Assert.True(car.transform.Find("CameraAxes/VehicleCamera").gameObject.activeSelf);
        Assert.False(Global.MyPlayer.transform.Find("Main Camera").gameObject.activeSelf);
        // While driving, the player's body is parked at (-150, -150, -150), out of the scene.
        Assert.True(Near(new Vector3(-150, -150, -150), Global.MyPlayer.transform.position, 0.05f));

        // A click while driving leaves the car. The player is put at the car's "Exit" child.
        Host.ClickMouse(0);
        Until(() => !Global.MyPlayer.isDriving, "out of the car");
        Assert.False(Kept("Ptrl_5").hasDriver());
        Assert.True(Near(car.transform.Find("Exit").position, Global.MyPlayer.transform.position, 0.05f));
        Assert.True(Global.MyPlayer.transform.Find("Main Camera").gameObject.activeSelf);
    }

    [Fact]
    public void A_passenger_rides_while_another_drives_and_a_full_vehicle_refuses_one_more()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        // With "ad" and "o" set to the peer's own id, the peer becomes the driver. A click on the
        // door then seats this client as a passenger, not as a driver.
        Send(peer, "ad", "Amb_12", "o", peer.Sfs.MySelf.Id);
        Until(() => Kept("Amb_12").hasDriver(), "the other driving");
        ClickDoor("Amb_12");
        Until(() => Global.MyPlayer.isPassenger, "riding along");
        Assert.False(Global.MyPlayer.isDriving);
        Host.ClickMouse(0);
        // After this client leaves, exactly one passenger seat is free.
        Until(() => !Global.MyPlayer.isPassenger && Kept("Amb_12").CountAvailPassengerSeats() == 1, "out again");

        // Another crew member takes the one seat: the vehicle is full.
        Send(peer, "ap", "Amb_12", "o", 4242);
        // The count drops to 0 although no client here sent the seat request for id 4242.
        Until(() => Kept("Amb_12").CountAvailPassengerSeats() == 0, "the seat taken");
        ClickDoor("Amb_12");
        // A click on a full vehicle does not seat the player. It shows a message instead.
        Until(() => Shows("The vehicle is full."), "refused with a message");
    }

    [Fact]
    public void Drive_and_stream_the_pose_and_see_another_players_vehicle_move()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        var car = GameObject.Find("Ptrl_5");
        var drive = car.GetComponent<SimplisticCar>();
        ClickDoor("Ptrl_5");
        Until(() => Global.MyPlayer.isDriving, "driving");
        Host.SetAxis("Vertical", 1);
        Host.SetAxis("Steering", 5);
        // Full throttle gives 400 motor torque on axle 1. A steering input of 5 pushes
        // currentSteering above 10.
        Until(() => drive.axleInfos[1].leftWheel.motorTorque == 400 && drive.currentSteering > 10, "gas and steering");
        Host.SetAxis("Steering", 0);
        // The wheels drive the car on and turn it right.
        Until(() =>
        {
            // The peer's events are processed by hand. Without this, its room variable keeps the
            // old pose and the wait times out.
            peer.Sfs.ProcessEvents();
            var seen = new SFSVehicle(peer.Sfs.LastJoinedRoom.GetVariable("Ptrl_5").GetSFSObjectValue());
            // The pose must be more than 8 units from CarSpot and turned past 10 degrees. Its
            // wheel value must equal the car's currentSteering.
            return Vector3.Distance(seen.Position, Scenes.CarSpot) > 8 && seen.Rotation.y > 10 && seen.getWheel() == drive.currentSteering;
        }, "the pose streamed to the other player");

        // The other player drives the ambulance away and steers.
        Send(peer, "ad", "Amb_12", "o", peer.Sfs.MySelf.Id);
        Until(() => Kept("Amb_12").hasDriver(), "the other driving");
        var moved = new SFSVehicle(peer.Sfs.LastJoinedRoom.GetVariable("Amb_12").GetSFSObjectValue());
        var target = Scenes.AmbulanceSpot + new Vector3(0, 0, 10);
        // The steer value 15 becomes axle 0's steerAngle, as asserted below.
        moved.putPosition(new SFSVector3(target), new SFSVector3(0, 90, 0), new SFSVector3(0, 0, 0), 15, 1.2f);
        Send(peer, "u", "Amb_12", "vehicle", (ISFSObject)moved);
        var amb = GameObject.Find("Amb_12");
        // The yaw must be within 1 degree of the sent 90.
        Until(() => Near(amb.transform.position, target, 0.05f) && Mathf.Abs(amb.transform.eulerAngles.y - 90) < 1, "the ambulance moved");
        Assert.Equal(15, amb.GetComponent<SimplisticCar>().axleInfos[0].leftWheel.steerAngle);
    }

    [Fact]
    public void A_driven_boat_streams_its_engine_sounds_pitch_not_its_rpm_and_its_driver_leaves()
    {
        ToPlayerList();
        IntoLevel();
        var ship = GameObject.Find("Eng_31").GetComponent<DWP2.ShipController.AdvancedShipController>();
        ClickDoor("Eng_31");
        Until(() => Global.MyPlayer.isDriving, "at the helm");
        // RPM is set to 1800 and the pitch to 1.4. Only 1.4 should reach the record.
        ship.engines[0].RPM = 1800;
        ship.engines[0].runningSource.pitch = 1.4f;
        Until(() => Kept("Eng_31").getRpm() == 1.4f, "the pitch streamed");
        // The helm holds the cursor (the player is paused): Escape frees it, then a click leaves.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Host.ClickMouse(0);
        // Leaving must also clear the pause, or the cursor stays freed.
        Until(() => !Global.MyPlayer.isDriving && !Global.MyPlayer.IsPaused, "ashore");
    }

    [Fact]
    public void Load_patients_into_the_ambulance_and_deliver_them_to_a_hospital()
    {
        ToPlayerList();
        IntoLevel();
        // The array is copied first, so every later check uses the same patients that were picked
        // up.
        var patients = Global.Patient.Patients.ToArray();
        foreach (var p in patients)
        {
            // Each patient is picked up straight through Core, with no click on the patient.
            Core.ExecuteAction(null, Core.Action.PICK_UP, p);
            Until(() => Global.MyPlayer.PlayerPatientInventory.Contains(p), p.DialogName + " carried");
        }
        // Step up to the ambulance's back doors: its menu opens.
        var amb = GameObject.Find("Amb_12");
        Global.MyPlayer.transform.position = amb.transform.Find("AmbBackdoors").position;
        // Press sits inside Until, so it is retried until the load button exists and the press
        // succeeds.
        Until(() => Scenes.Press("AmbulanceAdd"), "the ambulance menu's load button");
        // The level holds two patients, and loading moves both from the player's inventory into
        // the ambulance.
        Until(() => Kept("Amb_12").getPatientCount() == 2 && Global.MyPlayer.PlayerPatientInventory.Count == 0, "the patients aboard");

        ClickDoor("Amb_12");
        Until(() => Global.MyPlayer.isDriving, "driving");
        // Driven down the hospital road into the drop-off.
        Host.SetAxis("Vertical", 1);
        // Throttle stays on until the hospital menu appears, then is released so the car stops.
        Until(() => GameObject.Find("Hospital1") != null, "the hospital menu");
        Host.SetAxis("Vertical", 0);
        Assert.Equal("General Hospital", GameObject.Find("Hospital1").GetComponentInChildren<UnityEngine.UI.Text>().text);
        Press("Hospital1");
        Until(() => patients.All(p => p.IsInHospital) && Kept("Amb_12").getPatientCount() == 0, "the patients in the hospital");
        // The hospital id 1 is written to the database for both patients of this simulation.
        Assert.Equal(2, Int("SELECT COUNT(*) FROM patient WHERE simulation = @p0 AND hospital_id = 1", Sim));
        Press("HospitalConfirm");
        // Confirming returns the ambulance to its scene spot and ends the delivery state.
        Assert.True(Near(amb.transform.position, Scenes.AmbulanceSpot, 0.05f));
        Assert.False(Global.MyPlayer.isDeliveringToHospital);
    }

    /// <summary>
    /// Packs patient ids in the order given. With no patients, the array is empty.
    /// </summary>
    static SFSArray Ids(params PatientBase[] patients)
    {
        var ids = new SFSArray();
        foreach (var p in patients) ids.AddInt(p.Id);
        return ids;
    }

    [Fact]
    public void Patients_another_crew_delivers_to_a_hospital_leave_the_scene_here_too()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        var p = Patient("Ruth Elder");
        // "apts" puts the patient on the boat for player 77, a crew that is not this client.
        Send(peer, "apts", "Eng_31", "player_id", 77, "pts", Ids(p));
        Until(() => Kept("Eng_31").containsPatient(p.Id), "the patient aboard the boat");
        var list = new SFSArray();
        list.AddSFSObject(Peer.Obj("pID", p.Id, "health", new SFSObject()));
        // "h" is the hospital id. Each entry pairs a patient id with an empty health object.
        Send(peer, "th", "Eng_31", "player_id", 77, "h", 1, "patientsArray", list);
        Until(() => p.IsInHospital && Kept("Eng_31").getPatientCount() == 0, "the patient in the hospital");
        // The stored hospital_id matches the 1 sent as "h".
        Assert.Equal(1, Int("SELECT hospital_id FROM patient WHERE id = @p0", p.Id));
        // A patient not in the list stays out of the hospital.
        Assert.False(Patient("John Walker").IsInHospital);
    }

    [Fact]
    public void An_ambulance_past_its_arrival_time_leaves_its_patients_at_the_hospital()
    {
        ToPlayerList();
        // The simulation's lowest patient id is the one loaded into the ambulance row.
        int pid = Int("SELECT MIN(id) FROM patient WHERE simulation = @p0", Sim);
        // The arrival time is one hour before now in local time, so the ambulance is already
        // overdue when the level loads.
        Sql("INSERT INTO assets (name, simulation, p1, destination, ArrivalTime) VALUES ('Amb_12', @p0, @p1, 1, @p2)",
            Sim, pid, DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"));
        IntoLevel();
        // On reaching the level, the overdue row is removed from assets.
        Until(() => Int("SELECT COUNT(*) FROM assets WHERE simulation = @p0", Sim) == 0, "the ambulance arrived");
        // The patient is marked moved, with pos_x at -150.
        Assert.Equal(1, Int("SELECT COUNT(*) FROM patient WHERE id = @p0 AND moved = 1 AND pos_x = -150", pid));
        Assert.Empty(Global.Assets);
    }

    [Fact]
    public void The_aircraft_driver_evacuates_the_patients_aboard_down_the_slides()
    {
        // The joystick must be set before the level loads. The evac is pressed as a stick button.
        Host.SetJoysticks("Pro-Flight Stick");
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        // Another crew brought the patients aboard.
        Send(peer, "apts", "X_5", "player_id", 77, "pts", Ids(Global.Patient.Patients.ToArray()));
        Until(() => Kept("X_5").getPatientCount() == 2, "the patients aboard");
        ClickDoor("X_5");
        Until(() => Global.MyPlayer.isDriving, "in the pilot's seat");

        Host.PressButton("Aircraft Evac");
        var slides = GameObject.Find("X_5").GetComponentsInChildren<AircraftEvacHandler>().Select(h => h.transform.Find("Slide")).ToArray();
        Until(() => slides.All(s => s.gameObject.activeSelf), "the slides out");
        // The evac flag is published in the room variable's "cu" object for other clients.
        Assert.True(RoomVar("X_5").GetSFSObject("cu").GetBool("isEvac"));
        Until(() => slides.All(s => !s.GetComponent<EvacSlideHandler>().isDeploying), "the slides on the ground");
        // Leading patients down the slides takes time, so the third argument gives this wait 60
        // instead of the default.
        Until(() => Kept("X_5").getPatientCount() == 0, "the patients off the aircraft", 60);
        var safe = GameObject.Find("X_5").GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("SafeZone")).ToArray();
        // Each patient must end within 6 units of some SafeZone child of the aircraft.
        Until(() => Global.Patient.Patients.All(p => safe.Any(z => Vector3.Distance(p.transform.position, z.position) < 6)), "the patients led to safety", 30);
    }

    [Fact]
    public void Flight_stick_calibration_and_the_flight_instrument_panel()
    {
        Host.SetJoysticks("Pro-Flight Stick");
        ToPlayerList();
        IntoLevel();
        // Naming a flight stick sets FSpresent and loads the calibration file during level entry.
        Assert.True(Global.FSpresent);
        Assert.True(Global.FlightControlsLoader.FileLoaded);
        Host.SetAxis("Joystick1Cyclic X", 0.5f);
        // With the loaded calibration, a raw 0.5 on Cyclic X reads back as 0.5.
        Assert.Equal(0.5f, Global.FlightControls.CyclicX.CalibratedValue);

        ClickDoor("XH_4");
        Until(() => Global.MyPlayer.isDriving, "in the pilot's seat");
        // The helicopter's MFD dials (as HeliSimPack fills them) feed the panel.
        var mfd = GameObject.Find("MFDs");
        mfd.GetComponent<HeliSimPack.MFD.SpeedDialBehavior>().Ias = 120;
        mfd.GetComponent<HeliSimPack.MFD.AltitudeDialBehavior>().Alt = 1500;
        mfd.GetComponent<HeliSimPack.MFD.VertSpeedBehavior>().readoutSpeed = -5;
        // A yaw of 90 on the helicopter should turn the heading panel to 90 about z.
        GameObject.Find("XH_4").transform.rotation = Quaternion.Euler(0, 90, 0);
        var panel = GameObject.Find("FlightControls").transform;
        Until(() => panel.Find("AirSpeed").GetComponent<TextMeshProUGUI>().text == "120"
            && panel.Find("Altitude").GetComponent<TextMeshProUGUI>().text == "1500"
            && panel.Find("VerticalVelocity").GetComponent<TextMeshProUGUI>().text == "-5", "the panel's readouts");
        // The precision argument compares the value rounded to one decimal place.
        Assert.Equal(90, panel.Find("HeadingPanel").localEulerAngles.z, 1);
    }
}
