-- The patients' input: the body regions and medical banks beyond level.sql's one row
-- each. Every region has an injury and a treatment (an injury joins the treatments of its region);
-- BATH (region 0) is the assessment. Videos are blank files in StreamingAssets; images blank PNG
-- headers. Rates are mL/min, bleed_eff the share of a region's bleeding a treatment stops.
INSERT INTO med_body (id, region) VALUES (2, 'Torso'), (3, 'Left Arm'), (4, 'Right Arm'), (5, 'Left Leg'), (6, 'Right Leg');
INSERT INTO med_treat_bank (id, body_id, button, bleed_eff, video, `length`, graphic_id, image, is_basic) VALUES
    (2, 2, 'Chest Seal', 0.5, 'chest_seal.mp4', 4, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (3, 3, 'Tourniquet', 1, 'tourniquet.mp4', 4, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (4, 4, 'Tourniquet', 1, 'tourniquet.mp4', 4, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (5, 5, 'Tourniquet', 1, 'tourniquet.mp4', 4, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (6, 6, 'Tourniquet', 1, 'tourniquet.mp4', 4, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (7, 0, 'BATH', 0, 'bath.mp4', 3, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1);
INSERT INTO med_inj_bank (id, body_id, med_injury_type_id, title, descrip, bleed, image) VALUES
    (2, 2, 1, 'Chest wound', 'A penetrating wound to the chest.', 40, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (3, 3, 1, 'Forearm cut', 'A deep cut on the left forearm.', 20, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (4, 4, 1, 'Arm fracture', 'An open fracture of the right arm.', 10, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (5, 5, 1, 'Thigh laceration', 'A long laceration of the left thigh.', 60, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (6, 6, 1, 'Leg bleed', 'Heavy bleeding from the right lower leg.', 50, X'89504E470D0A1A0A0000000D494844520000001000000010');
