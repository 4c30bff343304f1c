using UnityEngine;
using System;
using System.Globalization;

public class SFSDBQueries
{
    //Escapes Quotes And Backslashes So A Value Can Sit Inside A Quoted SQL String
    private static string Esc(string value)
    {
        // Null passes through unchanged, and concatenating null yields empty text, so a null value
        // becomes an empty quoted string ''.
        if (value == null) return null;
        // Backslashes are doubled first; escaping quotes first would let the added backslashes be
        // doubled again, e.g. O'Neil becomes O\'Neil.
        return value.Replace("\\", "\\\\").Replace("'", "\\'");
    }

    //Wraps A Table Name In Backticks So It Is Read As A Single Identifier
    private static string QuoteIdentifier(string name)
    {
        if (name == null) return null;
        // Doubling a backtick is how a literal backtick is written inside a backtick-quoted
        // identifier, e.g. a`b becomes `a``b`.
        return "`" + name.Replace("`", "``") + "`";
    }

    public string GetPlayers(string simName)
    {
        //This Query Gets A Listing Of All The Players In A Simulation
        return "SELECT * FROM player WHERE simulation = '"+Esc(simName)+"'  ORDER BY `name` ASC";
    }

    public string GetPatients(string simName)
    {
        //This Query Gets A Listing Of All The Patients In A Simulation
        return "SELECT * FROM patient WHERE simulation = '" + Esc(simName) + "'";
    }

    public string GetTarps(string simName)
    {
        //This Query Gets A Listing Of All The Tarps In A Simulation
        return "SELECT * FROM tarp WHERE simulation = '" + Esc(simName) + "'";
    }

    public string GetPatientTagVars(string simName)
    {
        return
            "SELECT " +
                "patient.id AS id, " +
                "patient.id AS patient_id, " +
                "patient.age, " +
                "patient.sex, " +
                "patient.tag_color AS triage_level, " +
                "patient.simulation " +
            "FROM " +
                "patient " +
            "WHERE simulation = '" + Esc(simName) + "'";
    }

    public string GetTagData(int tagId, string tagTable)
    {
        // tagTable is an identifier and cannot be escaped as a string value, so it is
        // backtick-quoted with any embedded backticks doubled instead.
        return "SELECT * FROM " + QuoteIdentifier(tagTable) + " WHERE id = " + tagId;
    }

    public string GetBodyDiagramData(int tagId, string tagTable)
    {
        return "SELECT * FROM tag_body_diagram WHERE tag_id = " + tagId + " AND tag_table = '" + Esc(tagTable) + "'";
    }

    public string SendPatientRibbonColor(int id, string color, string simName)
    {
        // Colour is trimmed and upper-cased so that stored ribbon colours compare consistently; a
        // null color throws here.
        return "UPDATE patient SET ribbon_color = '" + Esc(color.Trim().ToUpper()) + "' WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string AddPatientTag(int patientId)
    {
        string query = "";

        // Only tagtype 0 and 1 produce a query; any other value returns an empty string.
        if (Global.tagtype == 0)
        {
            // New Florida tags start at triage level MINOR.
            query = "INSERT INTO florida_tag (patient_id, triage_level) VALUES (" + patientId + ", 'MINOR')";
        }
        else if (Global.tagtype == 1)
        {
            query = "INSERT INTO smart_tag (patient_id) VALUES (" + patientId + ")";
        }

        return query;
    }

    public string UpdateFLtriageTagLevel(int tagId, string triageLevel)
    {
        string query = "";
        // For Smart Tags no statement is built and an empty string is returned after the warning.
        if (Global.tagtype == 0)
        {
            query = "UPDATE florida_tag SET triage_level = '" + Esc(triageLevel)+ "' WHERE id = " + tagId;
        }
        else if (Global.tagtype == 1)
        {
            Debug.Log("SFSDBQueries.AddPatientTagColor: WARNING inserted Smart Tag but query didn't set color");
        }

        return query;
    }

    public string SendNewTagID(int id, int TagId, string simName)
    {
        //This Query Updates The Patients TagNum In Database
        return "UPDATE patient SET tag_id = '" + TagId + "' WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string SendPatientPickup(int id, int playerId, string simName)
    {
        //This Query Updates The Patients PlayerID (Used On Pickup!)
        return "UPDATE patient SET player_id = " + playerId + " WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string SendPatientDrop(int id, string simName, Vector3 pos)
    {
        //This Query Updates The Patients Position Coordinates, And Clears Their Player_ID (Used When Dropping)
        return "UPDATE patient SET player_id = 0,  pos_x = " + pos.x.ToString(CultureInfo.InvariantCulture) + ",  pos_y = " + pos.y.ToString(CultureInfo.InvariantCulture) + ",  pos_z = " + pos.z.ToString(CultureInfo.InvariantCulture) + ",  moved = 1  WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string SendPatientPosition(int id, string simName, Vector3 pos)
    {
        //This Query Updates The Patients Position Coordinates, Only Used For Carried Patients
        return "UPDATE patient SET pos_x = " + pos.x.ToString(CultureInfo.InvariantCulture) + ",  pos_y = " + pos.y.ToString(CultureInfo.InvariantCulture) + ",  pos_z = " + pos.z.ToString(CultureInfo.InvariantCulture) + ",  moved = 1  WHERE id = " + id + " AND player_id > 0  AND simulation = '" + Esc(simName) + "'";
    }

    public string SendDeleteTarp(int id, string simName)
    {
        //This Query Deletes the Tarp From Database
        return "DELETE FROM tarp WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string ThrowTarpInsert(string color, Vector3 pos, Vector3 rot, string simName)
    {
        //This Query Inserts A New Tarp Into Database
        return "INSERT INTO tarp ( simulation, color, pos_x, pos_y, pos_z, rot_x, rot_y, rot_z )  VALUES ( '" + Esc(simName) + "' , '"+Esc(color)+"' , '"+pos.x.ToString(CultureInfo.InvariantCulture)+"' , '"+pos.y.ToString(CultureInfo.InvariantCulture)+"' , '"+pos.z.ToString(CultureInfo.InvariantCulture)+"' ,"+rot.x.ToString(CultureInfo.InvariantCulture)+" , "+rot.y.ToString(CultureInfo.InvariantCulture)+", "+rot.z.ToString(CultureInfo.InvariantCulture)+" )";
    }

    public string SendPatientToHospital(int id, string simName, int hosID)
    {
        //This Query Sets The Patients Hospital, And Clears Their Player_ID (Used When Depositing To Hospital)
        return "UPDATE patient SET player_id = 0,  hospital_id = " + hosID + ",  moved = 1  WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string PatientTracking(string patientId, string playerID, string action, string hospitalId, string color, string tagId)
    {
        // A null argument becomes the bare SQL keyword null, so the column gets NULL rather than
        // the four-letter string.
        if (hospitalId == null) hospitalId = "null";
        if (color == null) color = "null";
        else color = "'" + Esc(color) + "'";
        if (tagId == null) tagId = "null";
        int test;
        // hospitalId and tagId are spliced into the SQL unquoted, so int.Parse runs only to throw
        // a FormatException on non-numeric text before it can reach the query; the parsed value
        // itself is discarded.
        if(hospitalId != null && hospitalId != "null")
        {
            test = int.Parse(hospitalId);
        }

        if (tagId != null && tagId != "null")
        {
            test = int.Parse(tagId);
        }

        // patientId and playerID are parsed to int before concatenation, so a non-numeric value
        // throws here instead of producing broken SQL.
        return "INSERT INTO patient_tracking (patient_id, player_id, action, hospital_id, color, tag_id)  VALUES   (" + int.Parse(patientId) + ", " + int.Parse(playerID) + ", '" + Esc(action) + "', " + hospitalId +  ", " + color + ", " + tagId + ")";
    }


    public string PatInUse(int id, string simName, int playerID)
    {
        //This Query Marks The Patient As In Use By A Player
        return "UPDATE patient SET InUseBy = " + playerID + ",  moved = 1  WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string PatInUseZero(int id, string simName, int playerID)
    {
        //This Query Clears The Patients In Use Player And Marks The Patient As Moved
        return "UPDATE patient SET InUseBy = 0,  moved = 1  WHERE id = " + id + " AND simulation = '" + Esc(simName) + "'";
    }

    public string SendDeleteTag(int id)
    {
        //This Query Deletes The Tag With A Specific PatientID Attached (Patient_ID CAN ONLY HAVE ONE TAG!)
        string table = "florida_tag";
        // Any tagtype other than 1 leaves the table as florida_tag. The id matched is the tag
        // row's own id.
        if (Global.tagtype == 0)
        {
            table = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            table = "smart_tag";
        }
        return "DELETE FROM " + table + " WHERE id = " + id;
    }


    //This Query Inserts A New Patient Into Database
    public string AddNewPatient(string name, string presentation, string triage, int age, string sex, Vector3 pos, int weight, int avatarid)
    {
        string end1 = "', ";
        string end2 = "'";
        string end3 = ", ";
        string query = "";
        query = "INSERT INTO patient (simulation, name, presentation, triage_level, age, sex, pos_x, pos_y, pos_z, moved, weight) ";
        query += " VALUES (";
        query = query + end2 + Esc(Global.SimulationName) + end1;
        // The avatar id is appended to the stored name in parentheses, e.g. name Bob with avatar 7
        // is stored as Bob(7).
        query = query + end2 + Esc(name) + "(" + avatarid + ")" + end1;
        query = query + end2 + Esc(presentation) + end1;
        query = query + end2 + Esc(triage) + end1;
        // age is written quoted, relying on the database to convert the text to a number.
        query = query + end2 + age + end1;
        query = query + end2 + Esc(sex) + end1;
        query = query + pos.x.ToString(CultureInfo.InvariantCulture) + end3;
        query = query + pos.y.ToString(CultureInfo.InvariantCulture) + end3;
        query = query + pos.z.ToString(CultureInfo.InvariantCulture) + end3;
        // moved is set to 1 so a newly added patient is picked up like any moved patient.
        query = query + 1 + end3;
        query = query + weight;
        query += ")";
        return query;
    }


    public string AddPlayerPatient(string name, string triage, int avatarid, Vector3 pos)
    {
        //This Query Inserts A Player As A New Patient TO The Database
        return "INSERT INTO patient (name, triage_level, simulation, player_id, pos_x, pos_y, pos_z, presentation, moved, weight) VALUES ('" + Esc(name) + "(" + avatarid + ")', '" + Esc(triage) + "', '" + Esc(Global.SimulationName) + "', '" + Global.PlayerId + "', '" + pos.x.ToString(CultureInfo.InvariantCulture) + "', '" + (pos.y - .2).ToString(CultureInfo.InvariantCulture) + "', '" + pos.z.ToString(CultureInfo.InvariantCulture) + "', 'Filler', 1, 85)";
    }

    //This Query gets a random presentation based on age, sex and triage level. Only used for shooting studies
    public string GetPatientPres(string sex, string triage, int minage, int maxage)
    {
        //This Query gets a random presentation based on age, sex and triage level. Only used for shooting studies
        return "SELECT age, presentation FROM patient_shooting WHERE sex = '"+Esc(sex)+"' AND age BETWEEN "+minage+" AND "+maxage+" AND triage_level = '" + Esc(triage) + "' ORDER BY RAND() LIMIT 1";
    }

    //This Query Sets A Patients Age And Weight, Used When Creating A New Patient
    public string SendPres(int id, int age, int weight)
    {
        //This Query Sets A Patients Age And Weight
        return "UPDATE patient SET age = '" + age + "', weight = '" + weight + "' WHERE id = " + id + " AND simulation = '" + Esc(Global.SimulationName) + "'";
    }

    //This Query Updates A Patients Presentation, Triage Level And Age. Used For Shooting Simulations
    public string UpdatePres(int id, int age, string pres, string triagelvl)
    {
        //This Query Updates A Patients Presentation
        return "UPDATE patient SET age = '" + age + "', presentation = '" + Esc(pres) + "', triage_level = '" + Esc(triagelvl) + "' WHERE id = " + id + " AND simulation = '" + Esc(Global.SimulationName) + "'";
    }

    public string AddNewAsset(string name)
    {
        return "INSERT INTO assets (name, simulation) VALUES ('" + Esc(name) + "', '" + Esc(Global.SimulationName) + "')";
    }

    public string PutPatientInAmbulance(int id, int count, string ambname)
    {
        // count picks the column name, so p1 with count 1; it is spliced in unescaped and must be
        // a small integer for which a pN column exists. The ambulance name and the current
        // simulation together select the row.
        return "UPDATE assets SET p" +count+ " = " + id + " WHERE name = '" + Esc(ambname) + "' AND simulation = '" + Esc(Global.SimulationName) + "'";
    }

    public string FromAmbToHosp(int id, string ambname, string time)
    {
        return "UPDATE assets SET destination = " + id + ", ArrivalTime = '" + Esc(time) + "' WHERE name = '" + Esc(ambname) + "' AND simulation = '" + Esc(Global.SimulationName) + "'";
    }

    public string GetAssets(string simName)
    {
        return "SELECT * FROM assets WHERE simulation = '" + Esc(simName) + "'";
    }

    public string SendPatientsDrop(int id, int id2, int id3, string simName, Vector3 pos)
    {
        //This Query Updates The Patients Position Coordinates, And Clears Their Player_ID (Used When Dropping)
        return "UPDATE patient SET player_id = 0,  pos_x = " + pos.x.ToString(CultureInfo.InvariantCulture) + ",  pos_y = " + pos.y.ToString(CultureInfo.InvariantCulture) + ",  pos_z = " + pos.z.ToString(CultureInfo.InvariantCulture) + ",  moved = 1  WHERE (id = " + id + " OR id = " + id2 + " OR id = " + id3 + ") AND simulation = '" + Esc(simName) + "'";
    }

    public string CheckPatDBinfo(int pid, string simName)
    {
        return "SELECT `id`,`player_id`,`InUseBy` FROM `patient` WHERE `id` = " + pid + " AND `simulation` = '" + Esc(simName) + "'";
    }

    public string RegisterShot(int Sid, string Sname, string suname, string Vtype, int Vid, string Vname, int Vhealth)
    { //I need to pass Shooter Login and Unit name, because of FTO's. 
      // with the Victim type, so when we get to the player we can search by port from registration_unit
      // with the victim ID, so we can check if anything changes
      // with the victim name, because it's easier to look down a db ffor a name if you are sorting by airborne guy down
      // and with the victim health in case we wanted to check it against the instructor based injuries to see if they shot harder
        return "INSERT INTO `gunshots`(`Shooter_id`, `Shooter_Login_Name`, `Shooter_Unit_Name`, `Victim_type`, `Victim_id`, `Victim_name`, `Victim_health`, `SimulationName`) VALUES (" + Sid +",'"+ Esc(Sname) + "','" + Esc(suname) + "','" + Esc(Vtype) + "'," + Vid + ",'" + Esc(Vname) + "'," + Vhealth + ",'"+ Esc(Global.SimulationName) +"')";
    }

    public String GetFastLoginInfo()
    {
        // devmode is a local fixed at 0 and focus at true, so as written this always returns the
        // fastlogin3 query.
        int devmode = 0;
        bool focus = true;
        String query = "";
        if (devmode != 0)
        {
            query = "SELECT     dtbl1.id AS `registration_assignments.id`,      dtbl1.name_id AS registration_id,     player.id AS player_id,      player.`name` as player_name,      registration.`name` AS `name`,  IF(NOW() > arrival, TRUE, FALSE)AS arrived,  registration_unit.vehicle_type,  CASE registration_unit.type_id WHEN 1 THEN 'PoliceSWAT' WHEN 2 THEN      'Fireman3' WHEN 3 THEN     'Fireman3' WHEN 4 THEN      'PoliceSWAT' WHEN 5 THEN   'Fireman3' END AS avatar,  registration_log.Scenario AS scenario,  'Staging' AS spawn_point FROM registration_unit LEFT JOIN(     SELECT          registration_assignments.id,          registration_assignments.log_id,           registration_assignments.unit_id,          registration_assignments.name_id,          registration_assignments.dispatched,      registration_assignments.arrival      FROM      registration_assignments   WHERE           registration_assignments.log_id = 92 AND(      registration_assignments.name_id IS NOT NULL     ) )AS dtbl1 ON registration_unit.id = dtbl1.unit_id LEFT JOIN registration ON dtbl1.name_id = registration.id LEFT JOIN registration_log ON dtbl1.log_id = registration_log.id LEFT JOIN player ON registration_unit.unit = player.`name` AND player.simulation = registration_log.Scenario WHERE      dtbl1.name_id IS NOT NULL OR dtbl1.dispatched IS NOT NULL GROUP BY   unit ORDER BY   registration_unit.le DESC, arrived ASC, registration_unit.id ASC";
        }
        else if (focus)
        {
            query = "SELECT * FROM fastlogin3";
        }
        else
        {
            // This branch limits rows to registration logs started today that have no end and to
            // units with a matching player in the scenario, sorted by the registered person's name
            // then scenario.
            query = "SELECT\n     dtbl1.id AS `registration_assignments.id`,\n     dtbl1.name_id AS registration_id,\n     player.id AS player_id,\n     player.`name` as player_name,\n     player.`player_type` AS player_type,\n     Concat(registration.`name`,', ',registration.fname) AS `name`,\nIF(NOW() > arrival, TRUE, FALSE)AS arrived,\nregistration_unit.vehicle_type,\nCASE registration_unit.type_id\nWHEN 1 THEN\n     'PoliceSWAT'\nWHEN 2 THEN\n     'Fireman3'\nWHEN 3 THEN\n     'Fireman3'\nWHEN 4 THEN\n     'PoliceSWAT'\nWHEN 5 THEN\n     'Fireman3'\nEND AS avatar,\nregistration_log.Scenario AS scenario,\n'Staging' AS spawn_point\nFROM\n     registration_unit\nLEFT JOIN(\n     SELECT\n           registration_assignments.id,\n           registration_assignments.log_id,\n           registration_assignments.unit_id,\n           registration_assignments.name_id,\n           registration_assignments.dispatched,\n           registration_assignments.arrival\n     FROM\n           registration_assignments\n           INNER JOIN registration_log ON registration_log.id = registration_assignments.log_id\n     WHERE\n           date(registration_log.`start`) = date(NOW())\n     AND(\n           registration_assignments.name_id IS NOT NULL\n     )\n)AS dtbl1 ON registration_unit.id = dtbl1.unit_id\nLEFT JOIN registration ON dtbl1.name_id = registration.id\nLEFT JOIN registration_log ON dtbl1.log_id = registration_log.id\nLEFT JOIN player ON registration_unit.unit = player.`name` AND player.simulation = registration_log.Scenario\nWHERE\n     (dtbl1.name_id IS NOT NULL\nOR dtbl1.dispatched IS NOT NULL)\nAND registration_log.end IS NULL\nAND player.`name` IS NOT NULL\nORDER BY\n     Concat(registration.`name`,', ',registration.fname) ASC,\n     registration_log.Scenario ASC";
        }
        return query;
    }
    #region FloridaDigitalReportCard_Queries
    public string GetPatientEvents(string simName)
    {
        //we want to get patient_ID, Type(Inj/Treat),DateTime,Description,BodyRegion,Rate,and Effect
        return @"SELECT * FROM (
	SELECT
	med_injuries.patient_id,
	'Inj' AS type,
	CAST(med_injuries.`timestamp` as CHAR) as datetime,
	med_inj_bank.descrip as descrip,
	med_inj_bank.body_id as body_region,
	med_inj_bank.bleed AS rate,
	0 AS eff,
	med_inj_bank.max_anim,
	med_inj_bank.max_verb,
	med_inj_bank.max_eyeOpen,
	med_inj_bank.max_motor,
	NULL as video_fn,
	NULL as video_len,
	NULL as graphic,
	NULL as graphic_fn
	FROM
	med_injuries
	INNER JOIN med_inj_bank ON med_injuries.inj_id = med_inj_bank.id
	WHERE
	simulation = '" + Esc(simName) + @"'
	UNION
	SELECT
	med_treatments.patient_id,
	'Treat' as type,
	CAST(med_treatments.`timestamp` as CHAR) as datetime,
	med_treat_bank.button as descrip,
	med_treat_bank.body_id as body_region,
	med_treat_bank.rate,
	med_treat_bank.bleed_eff as eff,
	med_treat_bank.max_anim,
	med_treat_bank.max_verb,
	med_treat_bank.max_eyeOpen,
	med_treat_bank.max_motor,
	med_treat_bank.video as video_fn,
	med_treat_bank.length as video_len,
	med_graphic.descrip as graphic,
	med_graphic.filename as graphic_fn
	FROM
	med_treatments
	INNER JOIN med_treat_bank ON med_treatments.treat_id = med_treat_bank.id
	INNER JOIN med_graphic ON med_treat_bank.graphic_id = med_graphic.id WHERE simulation = '" + Esc(simName) + @"'
) as dtbl1
ORDER BY
dtbl1.patient_id ASC,
dtbl1.datetime ASC";
    }

    //type describes Treat or Injury, player is the player, patient is the patient, MedID is the ID of whatever you injured them/treated them with
    public string AddEventToTable(string type, int player, int patient, int MedID)
    {
        string query = "";
        // Any type other than exactly Treat, including null or a different case, is recorded as an
        // injury.
        if (type == "Treat")
        {
            query = "INSERT INTO med_treatments (" +
                "simulation, " +
                "patient_id, " +
                "player_id, " +
                "treat_id) " +
                "VALUES ('" + Esc(Global.SimulationName) + "', '" + patient + "', '" + player + "', '" + MedID + "')";
        }
        else
        {
            query = "INSERT INTO med_injuries (" +
                "simulation, " +
                "patient_id," +
                "player_id, " +
                "inj_id) " +
                "VALUES ('" + Esc(Global.SimulationName) + "', '" + patient + "', '" + player + "', '" + MedID + "')";
        }
        return query;
    }
    #endregion
}
