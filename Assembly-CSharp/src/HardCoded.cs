/// <summary>
/// Central table of string constants used as keys and command names in data objects, such as the px
/// to rz asset fields, so that every use of a key shares one spelling. Most values come from
/// nameof, so each equals its own identifier text, and renaming a constant changes the string it
/// holds. params_ spells params by hand because params is a C# keyword. Case matters: id and ID are
/// different strings, and so are PlayerID, playerID and player_id. MyPlayer_cs.closed holds Closed,
/// capitalised unlike its name.
/// </summary>
public static class HardCoded
{
    public static class Generic
    {
        public const string id = nameof(id);
        public const string ID = nameof(ID);
        public const string player_id = nameof(player_id);
        public const string patient_id = nameof(patient_id);
        public const string hospital_Id = nameof(hospital_Id);
        public const string unit_id = nameof(unit_id);
        public const string player_type = nameof(player_type);
        public const string InUseBy = nameof(InUseBy);
        public const string query = nameof(query);
        public const string command = nameof(command);
        public const string cmd = nameof(cmd);
        public const string params_ = "params";
        public const string send = nameof(send);
        public const string msg = nameof(msg);
        public const string action = nameof(action);
        public const string add_asset = nameof(add_asset);
        public const string remove_asset = nameof(remove_asset);
        public const string name = nameof(name);
        public const string time = nameof(time);
        public const string response = nameof(response);
        public const string error = nameof(error);
        public const string status = nameof(status);
        public const string OnToHospital = nameof(OnToHospital);
        public const string array = nameof(array);
        public const string OnPickupPatient = nameof(OnPickupPatient);
        public const string OnDropPatient = nameof(OnDropPatient);
        public const string results = nameof(results);
        public const string NOTNEEDED = nameof(NOTNEEDED);
        public const string subcommand = nameof(subcommand);
        public const string patient_to_hospital = nameof(patient_to_hospital);
        public const string px = nameof(px);
        public const string py = nameof(py);
        public const string pz = nameof(pz);
        public const string rx = nameof(rx);
        public const string ry = nameof(ry);
        public const string rz = nameof(rz);
        public const string Change_Patient_Anim = nameof(Change_Patient_Anim);
        public const string state = nameof(state);
        public const string Assess = nameof(Assess);
        public const string Reset = nameof(Reset);
        public const string treatment = nameof(treatment);
        public const string Update_Patient_Treatment = nameof(Update_Patient_Treatment);
        public const string enter = nameof(enter);
        public const string exit = nameof(exit);
        public const string Treat = nameof(Treat);
        public const string Inj = nameof(Inj);
        public const string item = nameof(item);
        public const string items = nameof(items);
        public const string color = nameof(color);
        public const string tag_id = nameof(tag_id);
        public const string sim = nameof(sim);
        public const string OnInUse = nameof(OnInUse);
        public const string OnPatientRibbonColor = nameof(OnPatientRibbonColor);
        public const string OnPickupMultiplePatients = nameof(OnPickupMultiplePatients);
        public const string OnPickupWalkingWounded = nameof(OnPickupWalkingWounded);
        public const string OnPickupUninjured = nameof(OnPickupUninjured);
        public const string OnRibbonWalkingWounded = nameof(OnRibbonWalkingWounded);
        public const string OnThrowTarpInsert = nameof(OnThrowTarpInsert);
        public const string OnRemoveTarp = nameof(OnRemoveTarp);
        public const string OnTagIDInsert = nameof(OnTagIDInsert);
        public const string broadcast_obj = nameof(broadcast_obj);
        public const string OnRemoveTag = nameof(OnRemoveTag);
        public const string convert_player_to_shot_patient = nameof(convert_player_to_shot_patient);
        public const string OnPatientInsertRESPONSE = nameof(OnPatientInsertRESPONSE);
        public const string Male = nameof(Male);
        public const string firearms = nameof(firearms);
        public const string admin = nameof(admin);
        public const string invulnerability = nameof(invulnerability);
        public const string printing = nameof(printing);
        public const string tagtype = nameof(tagtype);
        public const string AI = nameof(AI);
        public const string assetIndex = nameof(assetIndex);
        public const string isIED = nameof(isIED);
        public const string playerID = nameof(playerID);
        public const string IEDID = nameof(IEDID);
        public const string armType = nameof(armType);
        public const string sootScale = nameof(sootScale);
        public const string particleScale = nameof(particleScale);
        public const string radius = nameof(radius);
        public const string force = nameof(force);
        public const string IEDObject = nameof(IEDObject);
        public const string Vehicles = nameof(Vehicles);
        public const string RemoveVehicle = nameof(RemoveVehicle);
        public const string PlayerID = nameof(PlayerID);
        public const string userID = nameof(userID);
        public const string dx = nameof(dx);
        public const string dy = nameof(dy);
        public const string dz = nameof(dz);
        public const string rpm = nameof(rpm);
        public const string wheels = nameof(wheels);
        public const string full = nameof(full);
        public const string pass = nameof(pass);
        public const string VehiclePassengers = nameof(VehiclePassengers);
        public const string adjust = nameof(adjust);
        public const string OnInAmbulance = nameof(OnInAmbulance);
        public const string OnMoveAmbulanceToHos = nameof(OnMoveAmbulanceToHos);
        public const string OnMovePatient = nameof(OnMovePatient);
        public const string move_pat = nameof(move_pat);
        public const string OnRemoveAsset = nameof(OnRemoveAsset);
        public const string OnCheckPatientDB = nameof(OnCheckPatientDB);
        public const string OnAddMedEventToDB = nameof(OnAddMedEventToDB);
        public const string transform = nameof(transform);
        public const string levelselect = nameof(levelselect);
        public const string errorMessage = nameof(errorMessage);
        public const string user = nameof(user);
        public const string data = nameof(data);
    }
    public static class MyPlayer_cs
    {
        public const string closed = "Closed";
    }
}
