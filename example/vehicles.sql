-- The level's vehicles, as its scene holds them (example/Vehicles.cs): each gets a
-- room variable in every new simulation room, matched to the scene vehicle by index.
INSERT INTO vehicle (name, idx, passengers, patients) VALUES
    ('Amb_12', 1, 1, 2), ('Ptrl_5', 2, 3, 0), ('Eng_31', 3, 2, 2), ('XH_4', 4, 1, 2), ('X_5', 5, 4, 12);
-- A crew for each vehicle in the template simulation: a player named after a vehicle ("Amb 12" for
-- Amb_12) starts beside it.
INSERT INTO player (name, simulation, player_type) VALUES
    ('Amb 12', 'template', 3), ('Ptrl 5', 'template', 1), ('Eng 31', 'template', 2), ('XH 4', 'template', 4), ('X 5', 'template', 6);
