// Stand-in for SmartFoxServer 2X (the game's server): the zone extension's "fire" command of the
// fire-sim client. It answers from the firesim_* tables, keeps per game room the current situation
// and each user's unit and location, stores placed overlays in firesim_overlay and pushes them to
// the users at the overlay's location; a unit is held by one user at a time. The reply's cmd is
// the sub-command. SCBA air: each wearer's cylinder (45 cu ft at 4500 psi) is full at first and
// after a refill ("sr"), and empties at 5 % a second of wear (from "son" to "soff"; a full one lasts
// 20 s, a training pace as the example's delays are); each "scba" reply gives what is left.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace SmartFoxServer
{
    public class FireExtension
    {
        private const int CeilingFire = 1; // the overlay type of a ceiling fire
        private const double AirPerSecond = 5.0; // percent of a full cylinder breathed a second
        private const string Location = "SELECT l.LocationID, COALESCE(pr.Visual_filename, l.Visual_filename) AS Visual_filename, Forward, Backward, `Left`, `Right`, Up, Down, Dir7, Dir8, Dir9, Dir10, Dir11, Dir12 "
            + "FROM firesim_location l LEFT JOIN firesim_preview pr ON pr.LocationID = l.LocationID AND pr.SituLevelID = @p1 WHERE l.LocationID = @p0";

        private class FireRoom
        {
            public int Situation;
            public readonly Dictionary<Session, int> Units = new Dictionary<Session, int>();
            public readonly Dictionary<Session, int> Locations = new Dictionary<Session, int>();
            public readonly Dictionary<Session, (double Used, DateTime? Since)> Air = new Dictionary<Session, (double Used, DateTime? Since)>();
        }

        private readonly Db db;
        private readonly ZoneExtension extension;
        private readonly Dictionary<Room, FireRoom> rooms = new Dictionary<Room, FireRoom>();

        public FireExtension(Db db, ZoneExtension extension)
        {
            this.db = db;
            this.extension = extension;
        }

        private Zone Zone => extension.Zone;

        public void Handle(Session s, ISFSObject p)
        {
            string command = p.GetUtfString("command");
            SFSObject reply = new SFSObject();
            if (command == "sims")
            {
                Sims(s, reply);
                return;
            }
            Room room;
            FireRoom state;
            lock (Zone.Gate)
            {
                room = s.GameRoom;
                if (room == null || !rooms.TryGetValue(room, out state)) throw new InvalidOperationException(s.Name + " is not in a fire-sim room");
            }
            switch (command)
            {
                case "units":
                    reply.PutSFSArray("units", db.Query("SELECT UnitID, Unit_Name, Unit_Callsign FROM firesim_unit ORDER BY UnitID"));
                    break;
                case "reqUnit":
                    RequestUnit(s, room, state, p.GetInt("reqUnitId"), reply);
                    break;
                case "move":
                    Move(s, room, state, p.GetInt("moveTo"));
                    return;
                case "situ":
                    lock (Zone.Gate) reply.PutInt("SituLevelID", state.Situation);
                    reply.PutSFSArray("results", db.Query("SELECT SituLevelID, SituLevel_short, SituLevel_desc FROM firesim_situation ORDER BY SituLevelID"));
                    break;
                case "set_situ":
                    lock (Zone.Gate) state.Situation = p.GetInt("SituLevelID");
                    return;
                case "loc":
                    reply.PutSFSArray("results", db.Query("SELECT LocationID, Location_ShortName, Location_LongName, scba FROM firesim_location ORDER BY LocationID"));
                    break;
                case "pre":
                    SFSArray previews = db.Query("SELECT p.LocationID, p.SituLevelID, p.Visual_filename, COALESCE((SELECT MAX(o.ii) FROM firesim_overlay o "
                        + "WHERE o.oi = @p0 AND o.ot = 'loc' AND o.loci = p.LocationID), 0) AS ceililng_overlay_ii FROM firesim_preview p", CeilingFire);
                    foreach (SFSObject row in previews) row.PutLong("ceililng_overlay_ii", row.GetInt("ceililng_overlay_ii"));
                    reply.PutSFSArray("results", previews);
                    break;
                case "play":
                    lock (Zone.Gate) reply.PutSFSArray("results", Users(At(room, state, p.GetInt("loci")), "SFSUserID"));
                    break;
                case "play_loc":
                    PlayerLocations(room, state, reply);
                    break;
                case "scba":
                    double left;
                    lock (Zone.Gate) left = Breathe(state, s, p.GetUtfString("st"));
                    reply.PutDouble("vol", 45.0 * left / 100);
                    reply.PutDouble("perc", left);
                    reply.PutDouble("pres", 4500.0 * left / 100);
                    break;
                case "over_com":
                    Overlay(s, room, state, p);
                    return;
                default:
                    throw new InvalidOperationException("Unknown fire command '" + command + "'");
            }
            ZoneExtension.Send(s, command, reply);
        }

        // Each simulation is played in a game room of its name, made with its delays.
        private void Sims(Session s, SFSObject reply)
        {
            List<Dictionary<string, object>> sims = db.RawRows("SELECT name, scbaDelay, hoseDelay FROM firesim_simulation");
            object first = db.Scalar("SELECT MIN(SituLevelID) FROM firesim_situation");
            foreach (Dictionary<string, object> sim in sims)
            {
                SFSObject vars = new SFSObject();
                vars.PutDouble("scbaDelay", Convert.ToDouble(sim["scbaDelay"]));
                vars.PutDouble("hoseDelay", Convert.ToDouble(sim["hoseDelay"]));
                Room room = Zone.GameRoom((string)sim["name"], vars);
                lock (Zone.Gate)
                {
                    if (!rooms.ContainsKey(room)) rooms[room] = new FireRoom { Situation = first is DBNull || first == null ? 0 : Convert.ToInt32(first) };
                }
            }
            reply.PutSFSArray("results", db.Query("SELECT name, type, path FROM firesim_simulation ORDER BY id"));
            ZoneExtension.Send(s, "sims", reply);
        }

        // A unit held by another user of the room is refused; the user gets the unit's admin variable.
        private void RequestUnit(Session s, Room room, FireRoom state, int unit, SFSObject reply)
        {
            object admin = db.Scalar("SELECT admin FROM firesim_unit WHERE UnitID = @p0", unit);
            lock (Zone.Gate)
            {
                bool free = admin != null && !state.Units.Any(u => u.Value == unit && u.Key != s && room.Users.Contains(u.Key));
                if (free)
                {
                    state.Units[s] = unit;
                    SFSObject vars = new SFSObject();
                    vars.PutInt("admin", Convert.ToInt32(admin));
                    Zone.SetUserVars(s, vars);
                }
                reply.PutBool("isSuccess", free);
            }
        }

        // The percent of air the wearer has left, after the worn time up to now; then the sub-command
        // starts ("son") or stops ("soff") the wear, or fills the cylinder ("sr").
        private static double Breathe(FireRoom state, Session s, string sub)
        {
            DateTime now = DateTime.UtcNow;
            (double used, DateTime? since) = state.Air.TryGetValue(s, out var air) ? air : (0.0, null);
            if (since.HasValue) used += (now - since.Value).TotalSeconds * AirPerSecond;
            bool worn = sub == "son" || sub != "soff" && since.HasValue;
            state.Air[s] = (sub == "sr" ? 0.0 : used, worn ? now : null);
            return Math.Max(0.0, 100.0 - state.Air[s].Used);
        }

        private static int LocationOf(FireRoom state, Session u) => state.Locations.TryGetValue(u, out int l) ? l : 0;

        private static List<Session> At(Room room, FireRoom state, int location) => room.Users.Where(u => LocationOf(state, u) == location).ToList();

        private static SFSArray Users(IEnumerable<Session> users, string key)
        {
            SFSArray list = new SFSArray();
            foreach (Session u in users)
            {
                SFSObject row = new SFSObject();
                row.PutInt(key, u.Id);
                list.AddSFSObject(row);
            }
            return list;
        }

        // The location's row (its video at the room's situation), then the movement notice "mn" to
        // the users at the location left and at the one reached.
        private void Move(Session s, Room room, FireRoom state, int to)
        {
            int situation;
            lock (Zone.Gate) situation = state.Situation;
            SFSArray row = db.Query(Location, to, situation);
            SFSObject reply = new SFSObject();
            reply.PutSFSArray("location", row);
            lock (Zone.Gate)
            {
                ZoneExtension.Send(s, "move", reply);
                if (row.Size() == 0) return;
                int from = LocationOf(state, s);
                state.Locations[s] = to;
                foreach (int location in new[] { from, to }.Where(l => l != 0).Distinct())
                {
                    SFSObject notice = new SFSObject();
                    List<Session> here = At(room, state, location);
                    notice.PutSFSArray("results", Users(here, "ui"));
                    foreach (Session u in here) ZoneExtension.Send(u, "mn", notice);
                }
            }
        }

        private void PlayerLocations(Room room, FireRoom state, SFSObject reply)
        {
            Dictionary<int, ISFSObject> units = db.Query("SELECT UnitID, Unit_Name, Unit_Callsign FROM firesim_unit").Cast<ISFSObject>().ToDictionary(u => u.GetInt("UnitID"));
            Dictionary<int, string> names = db.RawRows("SELECT LocationID, Location_ShortName FROM firesim_location").ToDictionary(l => Convert.ToInt32(l["LocationID"]), l => (string)l["Location_ShortName"]);
            SFSArray results = new SFSArray();
            lock (Zone.Gate)
            {
                foreach (Session u in room.Users.Where(u => state.Units.ContainsKey(u)))
                {
                    ISFSObject unit = units[state.Units[u]];
                    int location = LocationOf(state, u);
                    SFSObject row = new SFSObject();
                    row.PutInt("UnitID", unit.GetInt("UnitID"));
                    row.PutUtfString("Unit_Name", unit.GetUtfString("Unit_Name"));
                    row.PutUtfString("Unit_Callsign", unit.GetUtfString("Unit_Callsign"));
                    row.PutInt("SFSUserID", u.Id);
                    row.PutUtfString("Location_ShortName", names.TryGetValue(location, out string name) ? name : "");
                    row.PutInt("LocationID", location);
                    results.AddSFSObject(row);
                }
            }
            reply.PutSFSArray("results", results);
        }

        // Stores the overlay change, then sends every user of the room the overlays at their own
        // location: the ones placed there ("loc") and the ones held by users there ("ply").
        private void Overlay(Session s, Room room, FireRoom state, ISFSObject p)
        {
            string sub = p.GetUtfString("ovr_sub");
            int ii = p.GetInt("ii");
            ISFSArray a = p.GetSFSArray("p"), b = p.GetSFSArray("o");
            SFSObject reply = new SFSObject();
            switch (sub)
            {
                case "new":
                    int location;
                    lock (Zone.Gate) location = p.ContainsKey("loci") ? p.GetInt("loci") : LocationOf(state, s);
                    bool held = p.GetUtfString("ot") == "ply";
                    ii = (int)db.Insert("INSERT INTO firesim_overlay (oi, ot, px, py, pz, ox, oy, oz, loci, ui) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                        p.GetInt("oi"), p.GetUtfString("ot"), a.GetFloat(0), a.GetFloat(1), a.GetFloat(2), b.GetFloat(0), b.GetFloat(1), b.GetFloat(2), held ? 0 : location, held ? s.Id : 0);
                    break;
                case "upd":
                    db.Execute("UPDATE firesim_overlay SET px = @p1, py = @p2, pz = @p3, ox = @p4, oy = @p5, oz = @p6 WHERE ii = @p0",
                        ii, a.GetFloat(0), a.GetFloat(1), a.GetFloat(2), b.GetFloat(0), b.GetFloat(1), b.GetFloat(2));
                    break;
                case "loc_to_play":
                    db.Execute("UPDATE firesim_overlay SET ot = 'ply', ui = @p1, loci = 0 WHERE ii = @p0", ii, p.GetInt("ui"));
                    break;
                case "play_to_loc":
                    db.Execute("UPDATE firesim_overlay SET ot = 'loc', loci = @p1, ui = 0 WHERE ii = @p0", ii, p.GetInt("loci"));
                    break;
                case "term":
                    db.Execute("DELETE FROM firesim_overlay WHERE ii = @p0", ii);
                    break;
                case "over":
                    reply.PutSFSArray("results", db.Query("SELECT MessageID, Message_Name, Message_filename FROM firesim_message ORDER BY MessageID"));
                    ZoneExtension.Send(s, "over", reply);
                    return;
                case "list_active":
                    SendOverlays(room, state, sub, ii, new List<Session> { s });
                    reply.PutSFSArray("results", db.Query("SELECT o.ii AS Overlay_ii, COALESCE(m.Message_Name, '') AS Overlay_name, COALESCE(l.Location_ShortName, '') AS Location_ShortName, o.ot AS Overlay_type "
                        + "FROM firesim_overlay o LEFT JOIN firesim_message m ON m.MessageID = o.oi LEFT JOIN firesim_location l ON l.LocationID = o.loci ORDER BY o.ii"));
                    ZoneExtension.Send(s, "list_active", reply);
                    return;
                default:
                    throw new InvalidOperationException("Unknown over_com sub-command '" + sub + "'");
            }
            List<Session> users;
            lock (Zone.Gate) users = room.Users.ToList();
            SendOverlays(room, state, sub, ii, users);
        }

        private void SendOverlays(Room room, FireRoom state, string sub, int ii, List<Session> users)
        {
            SFSArray rows = db.Query("SELECT ii, oi, ot, px, py, pz, ox, oy, oz, loci, ui FROM firesim_overlay ORDER BY ii");
            lock (Zone.Gate)
            {
                foreach (Session u in users)
                {
                    int location = LocationOf(state, u);
                    HashSet<int> here = At(room, state, location).Select(h => h.Id).ToHashSet();
                    SFSArray results = new SFSArray();
                    foreach (ISFSObject row in rows)
                    {
                        bool held = row.GetUtfString("ot") == "ply";
                        if (held ? !here.Contains(row.GetInt("ui")) : row.GetInt("loci") != location) continue;
                        SFSObject overlay = new SFSObject();
                        overlay.PutInt("ii", row.GetInt("ii"));
                        overlay.PutInt("oi", row.GetInt("oi"));
                        overlay.PutUtfString("ot", row.GetUtfString("ot"));
                        overlay.PutSFSArray("p", Floats(row, "px", "py", "pz"));
                        overlay.PutSFSArray("o", Floats(row, "ox", "oy", "oz"));
                        results.AddSFSObject(overlay);
                    }
                    SFSObject push = new SFSObject();
                    push.PutUtfString("ovr_sub", sub);
                    push.PutInt("ii", ii);
                    push.PutSFSArray("results", results);
                    ZoneExtension.Send(u, "over_com", push);
                }
            }
        }

        private static SFSArray Floats(ISFSObject row, params string[] keys)
        {
            SFSArray list = new SFSArray();
            foreach (string key in keys) list.AddFloat((float)row.GetDouble(key));
            return list;
        }
    }
}
