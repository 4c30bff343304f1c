-- The level's vehicles (jobs J26-J31), as its scene holds them (example/Vehicles.cs): each gets a
-- room variable in every new simulation room, matched to the scene vehicle by index.
INSERT INTO vehicle (name, idx, passengers, patients) VALUES
    ('Amb_12', 1, 1, 2), ('Ptrl_5', 2, 3, 0), ('Eng_31', 3, 2, 2), ('XH_4', 4, 1, 2), ('X_5', 5, 4, 12);
