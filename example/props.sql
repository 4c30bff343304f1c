-- The props jobs' input (J34 shots, J38 blasts): an injury in each body region beside the head's
-- (2 torso, 3-4 arms, 5-6 legs), so a shot or blast can injure a patient anywhere, with the
-- dressing the loader pairs with each region's injuries. Ids 1202-1206 keep clear of the other
-- data files; a region another file already made is kept.
INSERT IGNORE INTO med_body (id, region) VALUES
    (2, 'Torso'), (3, 'Left arm'), (4, 'Right arm'), (5, 'Left leg'), (6, 'Right leg');
INSERT INTO med_inj_bank (id, body_id, med_injury_type_id, title, descrip, bleed, image) VALUES
    (1202, 2, 1, 'Chest wound', 'Fragments in the chest.', 0.3, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (1203, 3, 1, 'Left arm wound', 'Fragments in the left arm.', 0.1, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (1204, 4, 1, 'Right arm wound', 'Fragments in the right arm.', 0.1, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (1205, 5, 1, 'Left leg wound', 'Fragments in the left leg.', 0.2, X'89504E470D0A1A0A0000000D494844520000001000000010'),
    (1206, 6, 1, 'Right leg wound', 'Fragments in the right leg.', 0.2, X'89504E470D0A1A0A0000000D494844520000001000000010');
INSERT INTO med_treat_bank (id, body_id, button, video, `length`, graphic_id, image, is_basic) VALUES
    (1202, 2, 'Dressing', 'bandage.mp4', 5, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (1203, 3, 'Dressing', 'bandage.mp4', 5, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (1204, 4, 'Dressing', 'bandage.mp4', 5, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (1205, 5, 'Dressing', 'bandage.mp4', 5, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1),
    (1206, 6, 'Dressing', 'bandage.mp4', 5, 1, X'89504E470D0A1A0A0000000D494844520000001000000010', 1);
