-- NIMSPro3 game database (MariaDB), derived from the SQL in the game's scripts
-- (see shared notes/server.md section 3). Schema only; data comes from the example and tests.
-- Types follow the client's getters: GetInt -> INT, GetDouble -> DOUBLE, GetUtfString ->
-- VARCHAR/TEXT, GetByteArray -> BLOB, GetLong -> BIGINT. Read columns are NOT NULL with a
-- default, because the server stand-in never sends NULL and the client trims or unboxes them.
-- Loading this file drops and recreates every table (it runs inside the game database, NIMS_DB_NAME).

DROP VIEW IF EXISTS fastlogin3;
DROP TABLE IF EXISTS player, patient, tarp, assets, hospital, med_body, med_treat_bank,
    med_inj_bank, med_injury_type, med_graphic, med_injuries, med_treatments, florida_tag,
    smart_tag, gunshots, patient_tracking, patient_shooting, registration, registration_unit,
    registration_assignments, registration_log, vehicle, firesim_simulation, firesim_unit,
    firesim_location, firesim_situation, firesim_preview, firesim_message, firesim_overlay;

-- Players (crew slots) of a simulation; name prefixes Amb/Eng/Ptr/X map to vehicles.
CREATE TABLE player (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL DEFAULT '',
    simulation VARCHAR(255) NOT NULL DEFAULT '',
    player_type INT NOT NULL DEFAULT 0,
    pos_x DOUBLE NOT NULL DEFAULT 0,
    pos_y DOUBLE NOT NULL DEFAULT 0,
    pos_z DOUBLE NOT NULL DEFAULT 0,
    rot DOUBLE NOT NULL DEFAULT 0,
    avatar INT NOT NULL DEFAULT 0
);

-- avatar_id -1 is an ordinary patient; 0 and above a converted player.
CREATE TABLE patient (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    simulation VARCHAR(255) NOT NULL DEFAULT '',
    name VARCHAR(255) NOT NULL DEFAULT '',
    presentation VARCHAR(2048) NOT NULL DEFAULT '',
    triage_level VARCHAR(255) NOT NULL DEFAULT '',
    sex VARCHAR(32) NOT NULL DEFAULT '',
    age INT NOT NULL DEFAULT 0,
    weight INT NOT NULL DEFAULT 0,
    pos_x DOUBLE NOT NULL DEFAULT 0,
    pos_y DOUBLE NOT NULL DEFAULT 0,
    pos_z DOUBLE NOT NULL DEFAULT 0,
    rot_x DOUBLE NOT NULL DEFAULT 0,
    rot_y DOUBLE NOT NULL DEFAULT 0,
    rot_z DOUBLE NOT NULL DEFAULT 0,
    moved INT NOT NULL DEFAULT 0,
    player_id INT NOT NULL DEFAULT 0,
    InUseBy INT NOT NULL DEFAULT 0,
    tag_id INT NOT NULL DEFAULT 0,
    ribbon_color VARCHAR(255) NOT NULL DEFAULT '',
    tag_color VARCHAR(255) NOT NULL DEFAULT '',
    avatar_id INT NOT NULL DEFAULT -1,
    `line` INT NOT NULL DEFAULT 0,
    slot INT NOT NULL DEFAULT 0,
    hospital_id INT NOT NULL DEFAULT 0
);

CREATE TABLE tarp (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    simulation VARCHAR(255) NOT NULL DEFAULT '',
    color VARCHAR(255) NOT NULL DEFAULT '',
    pos_x DOUBLE NOT NULL DEFAULT 0,
    pos_y DOUBLE NOT NULL DEFAULT 0,
    pos_z DOUBLE NOT NULL DEFAULT 0,
    rot_x DOUBLE NOT NULL DEFAULT 0,
    rot_y DOUBLE NOT NULL DEFAULT 0,
    rot_z DOUBLE NOT NULL DEFAULT 0
);

-- Vehicles placed in a sim; p1..p3 are patient ids on board, ArrivalTime is read as text.
CREATE TABLE assets (
    name VARCHAR(255) NOT NULL DEFAULT '',
    simulation VARCHAR(255) NOT NULL DEFAULT '',
    p1 INT NOT NULL DEFAULT 0,
    p2 INT NOT NULL DEFAULT 0,
    p3 INT NOT NULL DEFAULT 0,
    destination INT NOT NULL DEFAULT 0,
    ArrivalTime VARCHAR(64) NOT NULL DEFAULT '00:00:00'
);

-- The server stand-in's: the vehicles a level's scene holds, each a room variable of every new
-- simulation room (its name, the scene vehicle's index, its passenger seats and patient places).
CREATE TABLE vehicle (
    name VARCHAR(255) NOT NULL PRIMARY KEY,
    idx INT NOT NULL,
    passengers INT NOT NULL DEFAULT 0,
    patients INT NOT NULL DEFAULT 0
);

CREATE TABLE hospital (
    id INT NOT NULL PRIMARY KEY,
    jurisdiction_id INT NOT NULL DEFAULT 0,
    hospital VARCHAR(255) NOT NULL DEFAULT '',
    TravelTime INT NOT NULL DEFAULT 0
);

CREATE TABLE med_body (
    id INT NOT NULL PRIMARY KEY,
    region VARCHAR(255) NOT NULL DEFAULT '',
    reveal_timestamp DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE med_graphic (
    id INT NOT NULL PRIMARY KEY,
    descrip VARCHAR(255) NOT NULL DEFAULT '',
    filename VARCHAR(255) NOT NULL DEFAULT ''
);

-- video names a file in StreamingAssets; image is a PNG/JPG.
CREATE TABLE med_treat_bank (
    id INT NOT NULL PRIMARY KEY,
    body_id INT NOT NULL DEFAULT 0,
    button VARCHAR(255) NOT NULL DEFAULT '',
    bleed_eff DOUBLE NOT NULL DEFAULT 0,
    air_fix DOUBLE NOT NULL DEFAULT 0,
    breath_fix DOUBLE NOT NULL DEFAULT 0,
    video VARCHAR(255) NOT NULL DEFAULT '',
    `length` DOUBLE NOT NULL DEFAULT 0,
    graphic_id INT NOT NULL DEFAULT 0,
    max_anim INT NOT NULL DEFAULT 0,
    max_verb INT NOT NULL DEFAULT 0,
    max_eyeOpen INT NOT NULL DEFAULT 0,
    max_motor INT NOT NULL DEFAULT 0,
    image BLOB NOT NULL,
    is_basic INT NOT NULL DEFAULT 0,
    rate DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE med_injury_type (
    id INT NOT NULL PRIMARY KEY,
    name VARCHAR(255) NOT NULL DEFAULT ''
);

-- Selected as ib.* beside injury_type, reveal_timestamp and treatments: no column of those names.
CREATE TABLE med_inj_bank (
    id INT NOT NULL PRIMARY KEY,
    body_id INT NOT NULL DEFAULT 0,
    med_injury_type_id INT NOT NULL DEFAULT 0,
    title VARCHAR(255) NOT NULL DEFAULT '',
    descrip VARCHAR(255) NOT NULL DEFAULT '',
    bleed DOUBLE NOT NULL DEFAULT 0,
    air_comp DOUBLE NOT NULL DEFAULT 0,
    breath_comp DOUBLE NOT NULL DEFAULT 0,
    max_anim INT NOT NULL DEFAULT 0,
    max_verb INT NOT NULL DEFAULT 0,
    max_eyeOpen INT NOT NULL DEFAULT 0,
    max_motor INT NOT NULL DEFAULT 0,
    image BLOB NOT NULL
);

CREATE TABLE med_injuries (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    simulation VARCHAR(255) NOT NULL DEFAULT '',
    patient_id INT NOT NULL DEFAULT 0,
    player_id INT NOT NULL DEFAULT 0,
    inj_id INT NOT NULL DEFAULT 0,
    `timestamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE med_treatments (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    simulation VARCHAR(255) NOT NULL DEFAULT '',
    patient_id INT NOT NULL DEFAULT 0,
    player_id INT NOT NULL DEFAULT 0,
    treat_id INT NOT NULL DEFAULT 0,
    `timestamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Tag sheets (room variable admin.tagtype: 0 Florida, 1 Smart). Besides triage_level, a column
-- per field of the tag sheet (the scripts name the tear-offs and the smart tag's fold; the example's
-- sheets add patient_name, notes, breathing, walking). No simulation column (the patient LEFT JOIN
-- tag queries name simulation unqualified).
CREATE TABLE florida_tag (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    patient_id INT NOT NULL DEFAULT 0,
    triage_level VARCHAR(255) NOT NULL DEFAULT '',
    patient_name VARCHAR(255) NOT NULL DEFAULT '',
    notes VARCHAR(255) NOT NULL DEFAULT '',
    breathing VARCHAR(255) NOT NULL DEFAULT '',
    walking VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_greenL VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_greenR VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_yellowL VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_yellowR VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_redL VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_redR VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_blackL VARCHAR(255) NOT NULL DEFAULT '',
    tearoff_blackR VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE smart_tag (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    patient_id INT NOT NULL DEFAULT 0,
    triage_level VARCHAR(255) NOT NULL DEFAULT '',
    patient_name VARCHAR(255) NOT NULL DEFAULT '',
    fold VARCHAR(255) NOT NULL DEFAULT '',
    AgentTagFold VARCHAR(255) NOT NULL DEFAULT '',
    black_tag VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE gunshots (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Shooter_id INT NOT NULL DEFAULT 0,
    Shooter_Login_Name VARCHAR(255) NOT NULL DEFAULT '',
    Shooter_Unit_Name VARCHAR(255) NOT NULL DEFAULT '',
    Victim_type VARCHAR(32) NOT NULL DEFAULT '',
    Victim_id INT NOT NULL DEFAULT 0,
    Victim_name VARCHAR(255) NOT NULL DEFAULT '',
    Victim_health INT NOT NULL DEFAULT 0,
    SimulationName VARCHAR(255) NOT NULL DEFAULT ''
);

-- Named only by SQL no live code sends (SFSDBQueries.PatientTracking, GetPatientPres).
CREATE TABLE patient_tracking (
    patient_id INT,
    player_id INT,
    action VARCHAR(255),
    hospital_id INT,
    color VARCHAR(255),
    tag_id INT
);

CREATE TABLE patient_shooting (
    sex VARCHAR(32) NOT NULL DEFAULT '',
    age INT NOT NULL DEFAULT 0,
    triage_level VARCHAR(255) NOT NULL DEFAULT '',
    presentation VARCHAR(2048) NOT NULL DEFAULT ''
);

-- Registration (fast login): people, units, a scenario log and who is assigned to which unit.
CREATE TABLE registration (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL DEFAULT '',
    fname VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE registration_unit (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    unit VARCHAR(255) NOT NULL DEFAULT '',
    vehicle_type INT NOT NULL DEFAULT 0,
    type_id INT NOT NULL DEFAULT 0,
    le INT NOT NULL DEFAULT 0
);

CREATE TABLE registration_log (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Scenario VARCHAR(255) NOT NULL DEFAULT '',
    `start` DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    `end` DATETIME NULL
);

CREATE TABLE registration_assignments (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    log_id INT NOT NULL DEFAULT 0,
    unit_id INT NOT NULL DEFAULT 0,
    name_id INT NULL,
    dispatched DATETIME NULL,
    arrival DATETIME NULL
);

-- The query the client builds when not in focus mode (SFSDBQueries.GetFastLoginInfo), as the
-- view its focus mode reads: today's open scenario logs, one row per assigned unit with a player.
CREATE VIEW fastlogin3 AS
SELECT
    dtbl1.id AS `registration_assignments.id`,
    dtbl1.name_id AS registration_id,
    player.id AS player_id,
    player.`name` AS player_name,
    player.`player_type` AS player_type,
    Concat(registration.`name`, ', ', registration.fname) AS `name`,
    IF(NOW() > arrival, TRUE, FALSE) AS arrived,
    registration_unit.vehicle_type,
    CASE registration_unit.type_id
        WHEN 1 THEN 'PoliceSWAT'
        WHEN 2 THEN 'Fireman3'
        WHEN 3 THEN 'Fireman3'
        WHEN 4 THEN 'PoliceSWAT'
        WHEN 5 THEN 'Fireman3'
    END AS avatar,
    registration_log.Scenario AS scenario,
    'Staging' AS spawn_point
FROM registration_unit
LEFT JOIN (
    SELECT
        registration_assignments.id,
        registration_assignments.log_id,
        registration_assignments.unit_id,
        registration_assignments.name_id,
        registration_assignments.dispatched,
        registration_assignments.arrival
    FROM registration_assignments
    INNER JOIN registration_log ON registration_log.id = registration_assignments.log_id
    WHERE date(registration_log.`start`) = date(NOW())
    AND (registration_assignments.name_id IS NOT NULL)
) AS dtbl1 ON registration_unit.id = dtbl1.unit_id
LEFT JOIN registration ON dtbl1.name_id = registration.id
LEFT JOIN registration_log ON dtbl1.log_id = registration_log.id
LEFT JOIN player ON registration_unit.unit = player.`name` AND player.simulation = registration_log.Scenario
WHERE (dtbl1.name_id IS NOT NULL OR dtbl1.dispatched IS NOT NULL)
AND registration_log.`end` IS NULL
AND player.`name` IS NOT NULL
ORDER BY Concat(registration.`name`, ', ', registration.fname) ASC, registration_log.Scenario ASC;

-- Fire-sim client (extension "fire"): column names equal the reply keys the client reads.
-- type is the scene enum (1 Faust, 2 NIMSFire); path is the video bucket. A simulation is played
-- in the game room of its name, whose room variables scbaDelay and hoseDelay (minutes) come from here.
CREATE TABLE firesim_simulation (
    id INT NOT NULL PRIMARY KEY,
    name VARCHAR(255) NOT NULL DEFAULT '',
    type INT NOT NULL DEFAULT 0,
    path VARCHAR(255) NOT NULL DEFAULT '',
    scbaDelay DOUBLE NOT NULL DEFAULT 0,
    hoseDelay DOUBLE NOT NULL DEFAULT 0
);

-- admin: the user variable "admin" a user gets with the unit (1 trainer, 0 firefighter).
CREATE TABLE firesim_unit (
    UnitID INT NOT NULL PRIMARY KEY,
    Unit_Name VARCHAR(255) NOT NULL DEFAULT '',
    Unit_Callsign VARCHAR(255) NOT NULL DEFAULT '',
    admin INT NOT NULL DEFAULT 0
);

-- Forward..Dir12 hold the LocationID reached in that direction.
CREATE TABLE firesim_location (
    LocationID INT NOT NULL PRIMARY KEY,
    Location_ShortName VARCHAR(255) NOT NULL DEFAULT '',
    Location_LongName VARCHAR(255) NOT NULL DEFAULT '',
    scba INT NOT NULL DEFAULT 0,
    Visual_filename VARCHAR(255) NOT NULL DEFAULT '',
    Forward INT NOT NULL DEFAULT 0,
    Backward INT NOT NULL DEFAULT 0,
    `Left` INT NOT NULL DEFAULT 0,
    `Right` INT NOT NULL DEFAULT 0,
    Up INT NOT NULL DEFAULT 0,
    Down INT NOT NULL DEFAULT 0,
    Dir7 INT NOT NULL DEFAULT 0,
    Dir8 INT NOT NULL DEFAULT 0,
    Dir9 INT NOT NULL DEFAULT 0,
    Dir10 INT NOT NULL DEFAULT 0,
    Dir11 INT NOT NULL DEFAULT 0,
    Dir12 INT NOT NULL DEFAULT 0
);

CREATE TABLE firesim_situation (
    SituLevelID INT NOT NULL PRIMARY KEY,
    SituLevel_short VARCHAR(255) NOT NULL DEFAULT '',
    SituLevel_desc VARCHAR(255) NOT NULL DEFAULT ''
);

-- The video of a location at a situation level. The reply's ceililng_overlay_ii (read with GetLong)
-- is the placed ceiling-fire overlay at that location, from firesim_overlay.
CREATE TABLE firesim_preview (
    LocationID INT NOT NULL,
    SituLevelID INT NOT NULL,
    Visual_filename VARCHAR(255) NOT NULL DEFAULT '',
    PRIMARY KEY (LocationID, SituLevelID)
);

CREATE TABLE firesim_message (
    MessageID INT NOT NULL PRIMARY KEY,
    Message_Name VARCHAR(255) NOT NULL DEFAULT '',
    Message_filename VARCHAR(255) NOT NULL DEFAULT ''
);

-- Placed overlays: oi -> firesim_message.MessageID, ot display type ("loc"/"ply"), position
-- px..pz and orientation ox..oz, at location loci or held by SFS user ui.
CREATE TABLE firesim_overlay (
    ii INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    oi INT NOT NULL DEFAULT 0,
    ot VARCHAR(32) NOT NULL DEFAULT '',
    px DOUBLE NOT NULL DEFAULT 0,
    py DOUBLE NOT NULL DEFAULT 0,
    pz DOUBLE NOT NULL DEFAULT 0,
    ox DOUBLE NOT NULL DEFAULT 0,
    oy DOUBLE NOT NULL DEFAULT 0,
    oz DOUBLE NOT NULL DEFAULT 0,
    loci INT NOT NULL DEFAULT 0,
    ui INT NOT NULL DEFAULT 0
);
