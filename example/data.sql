-- The menus' input: the template simulation whose players "create_sim" copies into a
-- new simulation, and a registration roster for fast login: today's scenario "trainer sim" (the
-- simulation the user "trainer" creates), its crew and who is assigned to which unit; and the crew
-- of the simulation "Residential_3D", kept under the name "Residential 3D".
INSERT INTO player (name, simulation, player_type) VALUES
    ('Rescue 1', 'template', 2), ('Rescue 2', 'template', 2), ('Rescue 3', 'template', 1), ('Rescue 4', 'template', 1),
    ('Rescue 1', 'trainer sim', 2), ('Rescue 2', 'trainer sim', 1),
    ('Rescue 1', 'Residential 3D', 2);

INSERT INTO registration (id, name, fname) VALUES (1, 'Doe', 'Jane'), (2, 'Roe', 'Rick');
-- type_id picks the avatar: 1 and 4 PoliceSWAT, 2, 3 and 5 Fireman3.
INSERT INTO registration_unit (id, unit, vehicle_type, type_id) VALUES (1, 'Rescue 1', 0, 2), (2, 'Rescue 2', 0, 1);
INSERT INTO registration_log (id, Scenario, `start`) VALUES (1, 'trainer sim', NOW());
-- An arrival in the past makes the unit pickable.
INSERT INTO registration_assignments (log_id, unit_id, name_id, arrival) VALUES
    (1, 1, 1, NOW() - INTERVAL 1 HOUR), (1, 2, 2, NOW() - INTERVAL 1 HOUR);
