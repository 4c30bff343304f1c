-- Carrying and crew commands: the casualties of "trainer sim", the simulation the user
-- "trainer" makes (it has its own crew, so create_sim copies none of the template's patients into
-- it). Positions are relative to the PatientStartPoint; a Scalp cut bleeding eight days makes Rita
-- RED, one bleeding an hour makes Gil GREEN (walking wounded, line 1); Wanda and Will are
-- uninjured (WHITE), Will stands in the witness room.
INSERT INTO patient (id, simulation, name, triage_level, sex, age, weight, pos_x, pos_z, line) VALUES
    (9001, 'trainer sim', 'Rita Red', 'RED', 'F', 50, 70, 1, 3, 0),
    (9002, 'trainer sim', 'Gil Green', 'GREEN', 'M', 30, 80, 2, 6, 1),
    (9003, 'trainer sim', 'Wanda White', 'WHITE', 'F', 25, 60, -2, 6, 0),
    (9004, 'trainer sim', 'Will Witness', 'WHITE', 'M', 60, 75, -10, 0, 0);
INSERT INTO med_injuries (simulation, patient_id, inj_id, `timestamp`) VALUES
    ('trainer sim', 9001, 1, NOW() - INTERVAL 8 DAY), ('trainer sim', 9002, 1, NOW() - INTERVAL 1 HOUR);
