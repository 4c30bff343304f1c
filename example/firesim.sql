-- Fire-sim data for the example and the tests: one simulation (played in room "Faust"), its units
-- (Command is the trainer's), three locations linked by their direction columns (A is the arrival
-- point; B needs SCBA), two situation levels with their location videos, and the overlay templates.
INSERT INTO firesim_simulation (id, name, type, path, scbaDelay, hoseDelay) VALUES
    (1, 'Faust', 1, 'sims/faust3/', 0.05, 0.05);

INSERT INTO firesim_unit (UnitID, Unit_Name, Unit_Callsign, admin) VALUES
    (1, 'Engine 1', 'E1', 0), (2, 'Ladder 1', 'L1', 0), (3, 'Command', 'C1', 1);

INSERT INTO firesim_location (LocationID, Location_ShortName, Location_LongName, scba, Visual_filename, Forward, Backward, Dir7) VALUES
    (1, 'A', 'Arrival', 0, 'A.mp4', 2, 0, 3), (2, 'B', 'Hallway', 1, 'B.mp4', 3, 1, 0), (3, 'C', 'Bedroom', 1, 'C.mp4', 0, 2, 0);

INSERT INTO firesim_situation (SituLevelID, SituLevel_short, SituLevel_desc) VALUES
    (1, 'Smoke', 'Smoke showing'), (2, 'Fire', 'Fire in the bedroom');

INSERT INTO firesim_preview (LocationID, SituLevelID, Visual_filename) VALUES
    (1, 1, 'A_smoke.mp4'), (1, 2, 'A_fire.mp4'), (3, 2, 'C_fire.mp4');

INSERT INTO firesim_message (MessageID, Message_Name, Message_filename) VALUES
    (1, 'Ceiling fire', 'ceiling_fire.png'), (6, 'Firefighter', 'firefighter.png'), (8, 'Mark', 'mark.png'),
    (9, 'Maria', 'maria.png'), (10, 'Gary', 'gary.png'), (134, 'Hose 1', 'hose1.png'), (212, 'Hose 2', 'hose2.png'),
    (300, 'Pike pole', 'pike_pole.png'), (1102, 'Ladder', 'ladder.png'), (1103, 'Crew', 'crew.png'),
    (1104, 'Hose line 1', 'hose_line1.png'), (1105, 'Hose line 2', 'hose_line2.png'), (1107, 'SCBA', 'scba.png');
