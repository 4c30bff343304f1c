-- The level's input: the template simulation's patients and tarp (create_sim copies
-- them into each new simulation, patient positions are relative to the PatientStartPoint), one
-- row of each medical bank (the images are blank PNG headers) and a hospital of jurisdiction 0.
INSERT INTO patient (simulation, name, presentation, triage_level, sex, age, weight, pos_x, pos_y, pos_z) VALUES
    ('template', 'John Walker', 'Cut on the forearm, walking.', 'GREEN', 'M', 35, 80, 3, 0, 5),
    ('template', 'Ruth Elder', 'Fell down, pain in the hip.', 'YELLOW', 'F', 72, 60, -3, 0, 5);
INSERT INTO tarp (simulation, color, pos_x, pos_y, pos_z) VALUES ('template', 'RED', 0, 0, 10);
INSERT INTO med_body (id, region) VALUES (1, 'Head');
INSERT INTO med_injury_type (id, name) VALUES (1, 'Bleeding');
INSERT INTO med_graphic (id, descrip, filename) VALUES (1, 'Bandage', 'bandage.png');
INSERT INTO med_treat_bank (id, body_id, button, video, `length`, graphic_id, image, is_basic) VALUES
    (1, 1, 'Bandage', 'bandage.mp4', 5, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1);
INSERT INTO med_inj_bank (id, body_id, med_injury_type_id, title, descrip, bleed, image) VALUES
    (1, 1, 1, 'Scalp cut', 'A bleeding cut on the scalp.', 0.1, X'89504E470D0A1A0A0000000D494844520000001000000010');
INSERT INTO hospital (id, jurisdiction_id, hospital, TravelTime) VALUES (1, 0, 'General Hospital', 15);
