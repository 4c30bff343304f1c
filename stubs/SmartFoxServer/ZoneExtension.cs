// Stand-in for SmartFoxServer 2X (the game's server): the NIMSPro3.2 zone extension. It answers a
// client's requests in the order they came, runs the client's SQL, keeps the room variables the
// commands describe and pushes the results to the users of the game room. Beyond that it keeps only
// the few rules the client leaves to the server: a treatment completes after its bank length, a
// vehicle's seats and patient places are limited, and a converted player's patient row gets a
// default age, weight and sex.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace SmartFoxServer
{
    public class ZoneExtension
    {
        private readonly Db db;
        private readonly string templateSim;
        private readonly object createLock = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly FireExtension fire;

        public ZoneExtension(Db db, string templateSim)
        {
            this.db = db;
            this.templateSim = templateSim;
            fire = new FireExtension(db, this);
        }

        public Zone Zone { get; set; }

        public void Handle(Session s, string cmd, ISFSObject p)
        {
            try
            {
                switch (cmd)
                {
                    case "query": Query(s, p); break;
                    case "new": NewSim(s, p); break;
                    case "action_patient_panel": PatientPanel(s, p); break;
                    case "transform": Transform(s, p); break;
                    case "vehicle": Vehicle(s, p); break;
                    case "patient": Patient(s, p); break;
                    case "doors": Doors(s, p); break;
                    case "slots": Slots(s, p); break;
                    case "fire": fire.Handle(s, p); break;
                    default: throw new InvalidOperationException("Unknown extension command '" + cmd + "'");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("extension " + cmd + " from " + s.Name + ": " + ex.Message);
                SFSObject reply = Envelope("error", p);
                reply.PutUtfString("status", ex.Message);
                Send(s, "query", reply);
            }
        }

        private static SFSObject Envelope(string command, ISFSObject request)
        {
            SFSObject reply = new SFSObject();
            reply.PutUtfString("command", command);
            reply.PutUtfString("response", request.ContainsKey("response") ? request.GetUtfString("response") : "NOTNEEDED");
            return reply;
        }

        private static SFSObject Response(string cmd, ISFSObject p)
        {
            SFSObject msg = new SFSObject();
            msg.PutUtfString("cmd", cmd);
            msg.PutSFSObject("p", p);
            return msg;
        }

        internal static void Send(Session s, string cmd, ISFSObject p) => s.Send(SFSEvent.EXTENSION_RESPONSE, Response(cmd, p));

        private static void Push(Room room, string cmd, ISFSObject p, Session except = null) => room.Send(SFSEvent.EXTENSION_RESPONSE, Response(cmd, p), except);

        private void SetRoomVar(Room room, string name, ISFSObject value)
        {
            SFSObject change = new SFSObject();
            change.PutSFSObject(name, value);
            Zone.SetRoomVars(room, change);
        }

        private Room GameRoom(Session s)
        {
            lock (Zone.Gate) return s.GameRoom ?? throw new InvalidOperationException(s.Name + " is not in a game room");
        }

        private static int[] Ints(ISFSArray array)
        {
            int[] ids = new int[array?.Size() ?? 0];
            for (int i = 0; i < ids.Length; i++) ids[i] = array.GetInt(i);
            return ids;
        }

        // "(@p<first>, @p<first+1>, ...)" for an IN list of count parameters.
        private static string InList(int first, int count) => "(" + string.Join(", ", Enumerable.Range(first, count).Select(i => "@p" + i)) + ")";

        private void Query(Session s, ISFSObject p)
        {
            string command = p.GetUtfString("command");
            string sql = p.GetUtfString("query");
            SFSObject reply = Envelope(command, p);
            switch (command)
            {
                case "get":
                    reply.PutSFSArray("results", db.Query(sql));
                    break;
                case "send":
                case "convert_player_to_shot_patient":
                    // Some callers build an empty statement when nothing changed: nothing to run.
                    if (!string.IsNullOrWhiteSpace(sql)) db.Execute(sql);
                    break;
                case "insert_id":
                    SFSObject row = new SFSObject();
                    row.PutInt("id", (int)db.Insert(sql));
                    SFSArray results = new SFSArray();
                    results.AddSFSObject(row);
                    reply.PutSFSArray("results", results);
                    break;
                case "pickup_walking":
                    SetListed(p, "player_id", p.GetInt("id"));
                    break;
                case "ribbon_walking":
                    SetListed(p, "ribbon_color", "GREEN");
                    break;
                case "zone_users":
                    SFSArray names = new SFSArray();
                    foreach (string name in Zone.UserNames()) names.AddUtfString(name);
                    reply.PutSFSArray("results", names);
                    break;
                case "PingServer":
                    reply.PutFloat("servertime", (float)clock.Elapsed.TotalSeconds);
                    break;
                default:
                    throw new InvalidOperationException("Unknown query command '" + command + "'");
            }
            Send(s, "query", reply);
        }

        // Sets one column of the patients of simulation "sim" listed in "array".
        private void SetListed(ISFSObject p, string column, object value)
        {
            int[] ids = Ints(p.GetSFSArray("array"));
            if (ids.Length == 0) return;
            db.Execute("UPDATE patient SET " + column + " = @p0 WHERE simulation = @p1 AND id IN " + InList(2, ids.Length),
                new object[] { value, p.GetUtfString("sim") }.Concat(ids.Cast<object>()).ToArray());
        }

        // Gives the new simulation the template simulation's player, patient and tarp rows, unless
        // it has players (patients and tarps belong to a simulation by its name, as players do).
        private void NewSim(Session s, ISFSObject p)
        {
            string sim = p.GetUtfString("room");
            lock (createLock)
            {
                if (Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM player WHERE simulation = @p0", sim)) == 0)
                {
                    foreach (string table in new[] { "player", "patient", "tarp" })
                    {
                        List<Dictionary<string, object>> rows = db.RawRows("SELECT * FROM `" + table + "` WHERE simulation = @p0", templateSim);
                        if (rows.Count == 0 && table == "player") throw new InvalidOperationException("The template simulation '" + templateSim + "' has no players");
                        foreach (Dictionary<string, object> row in rows)
                        {
                            string[] columns = row.Keys.Where(c => c != "id" && c != "simulation").ToArray();
                            string sql = "INSERT INTO `" + table + "` (`simulation`" + string.Concat(columns.Select(c => ", `" + c + "`")) + ") VALUES " + InList(0, columns.Length + 1);
                            db.Execute(sql, new object[] { sim }.Concat(columns.Select(c => row[c])).ToArray());
                        }
                    }
                }
            }
            Send(s, "query", Envelope("create_sim", p));
        }

        private static SFSObject Child(SFSObject parent, string key)
        {
            SFSObject child = (SFSObject)parent.GetSFSObject(key);
            if (child == null)
            {
                child = new SFSObject();
                parent.PutSFSObject(key, child);
            }
            return child;
        }

        // Keeps the room variable patientsStatus: "<pid>" -> {panel, tag, injuries, treatments}.
        private void PatientPanel(Session s, ISFSObject p)
        {
            string command = p.GetUtfString("command");
            int pid = p.GetInt("patient_id");
            int player = p.GetInt("player_id");
            Room room = GameRoom(s);
            SFSObject push = new SFSObject();
            push.PutInt("patient_id", pid);
            push.PutInt("player_id", player);

            if (command == "convert_player")
            {
                ISFSArray pos = p.GetSFSArray("position");
                ISFSArray rot = p.GetSFSArray("rotation");
                const int age = 30, weight = 80;
                const string sex = "M";
                long id = db.Insert("INSERT INTO patient (simulation, name, sex, age, weight, pos_x, pos_y, pos_z, rot_x, rot_y, rot_z, avatar_id) VALUES " + InList(0, 12),
                    room.Name, p.GetUtfString("unit_name"), sex, age, weight, pos.GetFloat(0), pos.GetFloat(1), pos.GetFloat(2), rot.GetFloat(0), rot.GetFloat(1), rot.GetFloat(2), p.GetInt("avatar_id"));
                push.PutInt("patient_id", (int)id);
                push.PutUtfString("unit_name", p.GetUtfString("unit_name"));
                push.PutInt("avatar_id", p.GetInt("avatar_id"));
                push.PutInt("age", age);
                push.PutInt("weight", weight);
                push.PutUtfString("sex", sex);
                push.PutSFSArray("position", pos);
                push.PutSFSArray("rotation", rot);
                lock (Zone.Gate) Push(room, command, push);
                return;
            }

            int tid = p.GetInt("treatment_id");
            double length = command == "add_treatment" ? Convert.ToDouble(db.Scalar("SELECT length FROM med_treat_bank WHERE id = @p0", tid) ?? 0.0) : 0;
            // The patient's injuries are its med_injuries rows (loaded with the scene or added since).
            if (command == "add_injury")
            {
                db.Execute("INSERT INTO med_injuries (simulation, patient_id, player_id, inj_id) VALUES " + InList(0, 4), room.Name, pid, player, p.GetInt("injury_id"));
            }
            List<int> region = command == "reveal_injury"
                ? db.RawRows("SELECT DISTINCT mi.inj_id FROM med_injuries mi INNER JOIN med_inj_bank b ON b.id = mi.inj_id WHERE mi.simulation = @p0 AND mi.patient_id = @p1 AND b.body_id = @p2",
                    room.Name, pid, p.GetInt("body_region_id")).Select(r => Convert.ToInt32(r["inj_id"], CultureInfo.InvariantCulture)).ToList()
                : null;

            lock (Zone.Gate)
            {
                SFSObject status = Child(room.Vars, "patientsStatus");
                SFSObject patient = Child(status, pid.ToString(CultureInfo.InvariantCulture));
                if (!patient.ContainsKey("panel")) patient.PutBool("panel", false);
                SFSObject injuries = Child(patient, "injuries");
                SFSObject treatments = Child(patient, "treatments");
                string tkey = tid.ToString(CultureInfo.InvariantCulture);
                switch (command)
                {
                    case "change_panel_status":
                        patient.PutBool("panel", p.GetBool("panel"));
                        push.PutBool("panel", p.GetBool("panel"));
                        push.PutBool("is_assess", false);
                        break;
                    case "update_tag":
                        patient.PutUtfString("tag", p.GetUtfString("triage_level"));
                        push.PutUtfString("triage_level", p.GetUtfString("triage_level"));
                        break;
                    case "add_injury":
                        SFSObject injury = new SFSObject();
                        injury.PutBool("is_visible", false);
                        injuries.PutSFSObject(p.GetInt("injury_id").ToString(CultureInfo.InvariantCulture), injury);
                        push.PutInt("injury_id", p.GetInt("injury_id"));
                        push.PutInt("body_region_id", p.GetInt("body_region_id"));
                        break;
                    case "add_treatment":
                        SFSObject treatment = new SFSObject();
                        treatment.PutInt("player_id", player);
                        treatment.PutInt("treatment_state", 0);
                        treatment.PutUtfString("treat_starttime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                        treatments.PutSFSObject(tkey, treatment);
                        push.PutInt("treatment_id", tid);
                        push.PutUtfString("treat_starttime", treatment.GetUtfString("treat_starttime"));
                        push.PutSFSObject("treatments", treatments);
                        Task.Delay(TimeSpan.FromSeconds(Math.Max(0, length))).ContinueWith(_ => CompleteTreatment(room, pid, player, tid, treatment));
                        break;
                    case "abort_treatment":
                        ((SFSObject)treatments.GetSFSObject(tkey))?.PutInt("treatment_state", 2);
                        push.PutInt("treatment_id", tid);
                        push.PutSFSObject("treatments", treatments);
                        break;
                    case "reveal_injury":
                        foreach (int id in region)
                        {
                            SFSObject visible = new SFSObject();
                            visible.PutBool("is_visible", true);
                            injuries.PutSFSObject(id.ToString(CultureInfo.InvariantCulture), visible);
                        }
                        push.PutInt("body_region_id", p.GetInt("body_region_id"));
                        push.PutIntArray("revealed_Injuries_Ids", region.ToArray());
                        break;
                    default:
                        throw new InvalidOperationException("Unknown action_patient_panel command '" + command + "'");
                }
                SetRoomVar(room, "patientsStatus", status);
                Push(room, command, push);
            }
        }

        // After the treatment's length: done (state 1) and kept in med_treatments, unless it was
        // aborted or started again.
        private void CompleteTreatment(Room room, int pid, int player, int tid, SFSObject treatment)
        {
            lock (Zone.Gate)
            {
                SFSObject status = (SFSObject)room.Vars.GetSFSObject("patientsStatus");
                SFSObject treatments = (SFSObject)status?.GetSFSObject(pid.ToString(CultureInfo.InvariantCulture))?.GetSFSObject("treatments");
                if (treatments?.GetSFSObject(tid.ToString(CultureInfo.InvariantCulture)) != treatment || treatment.GetInt("treatment_state") != 0) return;
                treatment.PutInt("treatment_state", 1);
                SetRoomVar(room, "patientsStatus", status);
                SFSObject push = new SFSObject();
                push.PutInt("patient_id", pid);
                push.PutInt("player_id", player);
                push.PutInt("treatment_id", tid);
                push.PutSFSObject("treatments", treatments);
                Push(room, "update_treatment", push);
            }
            db.Execute("INSERT INTO med_treatments (simulation, patient_id, player_id, treat_id) VALUES " + InList(0, 4), room.Name, pid, player, tid);
        }

        private static SFSObject TransformOf(ISFSObject t)
        {
            SFSObject copy = new SFSObject();
            copy.PutInt("id", t.GetInt("id"));
            copy.PutUtfString("type", t.GetUtfString("type"));
            copy.PutSFSArray("position", t.GetSFSArray("position"));
            copy.PutSFSArray("rotation", t.GetSFSArray("rotation"));
            return copy;
        }

        // move/stop: keep the last transform per object and relay it to the others; list: all kept.
        private void Transform(Session s, ISFSObject p)
        {
            string command = p.GetUtfString("command");
            Room room = GameRoom(s);
            lock (Zone.Gate)
            {
                SFSArray list = new SFSArray();
                if (command == "list")
                {
                    foreach (ISFSObject kept in room.Transforms.Values) list.AddSFSObject(kept);
                    SFSObject reply = new SFSObject();
                    reply.PutSFSArray("transformations", list);
                    Send(s, "list", reply);
                    return;
                }
                if (command != "move" && command != "stop") throw new InvalidOperationException("Unknown transform command '" + command + "'");
                SFSObject t = TransformOf(command == "move" ? p.GetSFSObject("transform") : p);
                room.Transforms[t.GetUtfString("type") + ":" + t.GetInt("id")] = t;
                list.AddSFSObject(t);
                SFSObject push = new SFSObject();
                push.PutSFSArray("transformations", list);
                Push(room, "move", push, s);
            }
        }

        // Occupants are {m max, o ids}; a 0 in o is an empty seat.
        private static List<int> Occupants(ISFSObject vehicle, string key) => (vehicle.GetSFSObject(key)?.GetIntArray("o") ?? new int[0]).Where(id => id != 0).ToList();

        private static void SetOccupants(ISFSObject vehicle, string key, List<int> ids) => vehicle.GetSFSObject(key).PutIntArray("o", ids.ToArray());

        private static void AddOccupant(ISFSObject vehicle, string key, int id)
        {
            List<int> ids = Occupants(vehicle, key);
            if (ids.Contains(id) || ids.Count >= vehicle.GetSFSObject(key).GetInt("m")) return;
            ids.Add(id);
            SetOccupants(vehicle, key, ids);
        }

        private static void RemoveOccupant(ISFSObject vehicle, string key, int id)
        {
            List<int> ids = Occupants(vehicle, key);
            ids.Remove(id);
            SetOccupants(vehicle, key, ids);
        }

        private static SFSObject Seats(int max)
        {
            SFSObject seats = new SFSObject();
            seats.PutInt("m", max);
            seats.PutIntArray("o", new int[0]);
            return seats;
        }

        // The scene vehicles' room variables (table vehicle) a new simulation room starts with: no one
        // aboard, not evacuating, at home (so the first client to register one sends its pose).
        public void AddVehicles(SFSObject vars)
        {
            foreach (Dictionary<string, object> row in db.RawRows("SELECT name, idx, passengers, patients FROM vehicle"))
            {
                SFSObject vehicle = new SFSObject();
                vehicle.PutUtfString("n", (string)row["name"]);
                vehicle.PutInt("i", Convert.ToInt32(row["idx"]));
                foreach (string key in new[] { "p", "r", "t" })
                {
                    SFSArray zero = new SFSArray();
                    for (int i = 0; i < 3; i++) zero.AddFloat(0);
                    vehicle.PutSFSArray(key, zero);
                }
                vehicle.PutFloat("w", 0);
                vehicle.PutFloat("rp", 0);
                vehicle.PutBool("v", true);
                vehicle.PutBool("h", true);
                vehicle.PutBool("tx", false);
                vehicle.PutSFSObject("d", Seats(1));
                vehicle.PutSFSObject("pa", Seats(Convert.ToInt32(row["passengers"])));
                vehicle.PutSFSObject("pt", Seats(Convert.ToInt32(row["patients"])));
                SFSObject custom = new SFSObject();
                custom.PutBool("isEvac", false);
                vehicle.PutSFSObject("cu", custom);
                vars.PutSFSObject((string)row["name"], vehicle);
            }
        }

        // Keeps the per-vehicle room variable named n (key c is the command).
        private void Vehicle(Session s, ISFSObject p)
        {
            string c = p.GetUtfString("c");
            string name = p.GetUtfString("n");
            Room room = GameRoom(s);
            int player = p.GetInt("player_id");
            ISFSArray delivered = p.GetSFSArray("patientsArray");
            if (c == "th")
            {
                for (int i = 0; i < delivered.Size(); i++)
                {
                    db.Execute("UPDATE patient SET hospital_id = @p0, player_id = 0 WHERE id = @p1", p.GetInt("h"), delivered.GetSFSObject(i).GetInt("pID"));
                }
            }
            lock (Zone.Gate)
            {
                ISFSObject update = p.GetSFSObject("vehicle");
                if (c == "u") name = update.GetUtfString("n");
                SFSObject vehicle = (SFSObject)room.Vars.GetSFSObject(name) ?? throw new InvalidOperationException("No vehicle room variable '" + name + "'");
                SFSObject push = new SFSObject();
                push.PutInt("player_id", player);
                SFSArray pts = new SFSArray();
                switch (c)
                {
                    // The pose only: who is aboard stays as kept here. A vehicle with a pose is no longer home.
                    case "u": foreach (string key in new[] { "p", "r", "t", "w", "rp" }) vehicle.Put(key, update.GetData(key)); vehicle.PutBool("h", false); break;
                    case "ad": AddOccupant(vehicle, "d", p.GetInt("o")); break;
                    case "ap": AddOccupant(vehicle, "pa", p.GetInt("o")); break;
                    case "rd": RemoveOccupant(vehicle, "d", p.GetInt("o")); break;
                    case "rp": RemoveOccupant(vehicle, "pa", p.GetInt("o")); break;
                    case "custom": vehicle.PutSFSObject("cu", p.GetSFSObject("cu")); break;
                    case "apts":
                        // The patients taken aboard (not those beyond the places left).
                        foreach (int id in Ints(p.GetSFSArray("pts")))
                        {
                            AddOccupant(vehicle, "pt", id);
                            if (Occupants(vehicle, "pt").Contains(id)) pts.AddInt(id);
                        }
                        push.PutSFSArray("pts", pts);
                        break;
                    case "rpts":
                        // At most cpts patients leave, the first aboard first.
                        List<int> aboard = Occupants(vehicle, "pt");
                        foreach (int id in aboard.Take(p.GetInt("cpts"))) pts.AddInt(id);
                        SetOccupants(vehicle, "pt", aboard.Skip(pts.Size()).ToList());
                        push.PutSFSArray("pts", pts);
                        break;
                    case "th":
                        for (int i = 0; i < delivered.Size(); i++) RemoveOccupant(vehicle, "pt", delivered.GetSFSObject(i).GetInt("pID"));
                        break;
                    default:
                        throw new InvalidOperationException("Unknown vehicle command '" + c + "'");
                }
                SetRoomVar(room, name, vehicle);
                if (c == "apts" || c == "rpts") Push(room, c, push);
                for (int i = 0; c == "th" && i < delivered.Size(); i++)
                {
                    SFSObject delivery = new SFSObject();
                    delivery.PutInt("patient_id", delivered.GetSFSObject(i).GetInt("pID"));
                    delivery.PutInt("player_id", player);
                    delivery.PutInt("hospital_Id", p.GetInt("h"));
                    SFSObject broadcast = new SFSObject();
                    broadcast.PutUtfString("subcommand", "patient_to_hospital");
                    broadcast.PutSFSObject("patient_to_hospital", delivery);
                    SFSObject send = new SFSObject();
                    send.PutSFSObject("broadcast_obj", broadcast);
                    Push(room, "send", send);
                }
            }
        }

        // pickup/drop: the carrier's player id on the patient row (0 when dropped).
        private void Patient(Session s, ISFSObject p)
        {
            string command = p.GetUtfString("command");
            if (command != "pickup" && command != "drop") throw new InvalidOperationException("Unknown patient command '" + command + "'");
            db.Execute("UPDATE patient SET player_id = @p0 WHERE id = @p1", command == "pickup" ? p.GetInt("player_id") : 0, p.GetInt("patient_id"));
        }

        private void Doors(Session s, ISFSObject p)
        {
            Room room = GameRoom(s);
            lock (Zone.Gate)
            {
                SFSObject doors = Child(room.Vars, "doors");
                doors.PutBool(p.GetUtfString("d"), p.GetBool("o"));
                SetRoomVar(room, "doors", doors);
            }
        }

        private void Slots(Session s, ISFSObject p)
        {
            Room room = GameRoom(s);
            string name = p.GetUtfString("n");
            lock (Zone.Gate)
            {
                SFSObject slots = Child(room.Vars, "slots");
                slots.PutSFSObject(name, p.GetSFSObject(name));
                SetRoomVar(room, "slots", slots);
            }
        }
    }
}
