// Stand-in for SmartFoxServer 2X (the game's server): the zone with its users, rooms, room and
// user variables and object messages. Every change of this state happens under Zone.Gate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace SmartFoxServer
{
    public class Session
    {
        private readonly TcpClient tcp;
        private readonly object sendLock = new object();

        public Session(TcpClient tcp, int id)
        {
            this.tcp = tcp;
            Id = id;
        }

        public int Id { get; }
        public string Name { get; set; }
        public SFSObject Vars { get; } = new SFSObject();
        public List<Room> Rooms { get; } = new List<Room>();
        public Room GameRoom => Rooms.LastOrDefault(r => r.IsGame);

        public void Send(string command, ISFSObject parameters)
        {
            lock (sendLock)
            {
                try
                {
                    Wire.WriteFrame(tcp.GetStream(), Wire.Message(command, parameters));
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                }
            }
        }

        public SFSObject ToWire()
        {
            SFSObject u = new SFSObject();
            u.PutInt("i", Id);
            u.PutUtfString("n", Name);
            u.PutSFSObject("v", Vars);
            return u;
        }
    }

    public class Room
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsGame { get; set; }
        public int MaxUsers { get; set; }
        public SFSObject Vars { get; } = new SFSObject();
        public List<Session> Users { get; } = new List<Session>();
        // The last transform per "type:id", for the "transform" extension's "list".
        public Dictionary<string, ISFSObject> Transforms { get; } = new Dictionary<string, ISFSObject>();

        public void Send(string command, ISFSObject parameters, Session except = null)
        {
            foreach (Session s in Users.Where(u => u != except).ToList()) s.Send(command, parameters);
        }

        public SFSObject ToWire(bool withUsers)
        {
            SFSObject r = new SFSObject();
            r.PutInt("i", Id);
            r.PutUtfString("n", Name);
            r.PutBool("gm", IsGame);
            r.PutSFSObject("v", Vars);
            if (withUsers)
            {
                SFSArray users = new SFSArray();
                foreach (Session s in Users) users.AddSFSObject(s.ToWire());
                r.PutSFSArray("u", users);
            }
            return r;
        }
    }

    public class Zone
    {
        public const string Name = "NIMSPro3.2";
        public readonly object Gate = new object();
        private readonly string[] admins;
        private readonly ZoneExtension extension;
        private readonly List<Session> users = new List<Session>();
        private readonly List<Room> rooms = new List<Room>();
        private int nextUserId = 1;
        private int nextRoomId = 1;

        public Zone(string[] admins, ZoneExtension extension)
        {
            this.admins = admins;
            this.extension = extension;
            extension.Zone = this;
            Add(new Room { Name = "The Lobby", MaxUsers = int.MaxValue });
        }

        public List<string> UserNames()
        {
            lock (Gate) return users.Select(u => u.Name).ToList();
        }

        // Reads one client's requests in order until it disconnects.
        public void Serve(TcpClient tcp)
        {
            Session session;
            lock (Gate) session = new Session(tcp, nextUserId++);
            try
            {
                SFSObject msg;
                while ((msg = Wire.ReadFrame(tcp.GetStream())) != null)
                {
                    string command = msg.GetUtfString("c");
                    ISFSObject p = msg.GetSFSObject("p");
                    if (command == "ext")
                    {
                        if (session.Name != null) extension.Handle(session, p.GetUtfString("cmd"), p.GetSFSObject("p"));
                        continue;
                    }
                    lock (Gate) Handle(session, command, p);
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException)) Console.WriteLine("dropping " + session.Name + " (" + session.Id + "): " + ex);
            }
            lock (Gate)
            {
                foreach (Room r in session.Rooms.ToList()) Leave(session, r);
                users.Remove(session);
            }
            tcp.Close();
            if (session.Name != null) Console.WriteLine("user left: " + session.Name + " (" + session.Id + ")");
        }

        private void Handle(Session s, string command, ISFSObject p)
        {
            if (command == "login")
            {
                Login(s, p);
                return;
            }
            if (s.Name == null) return;
            switch (command)
            {
                case "join":
                    Room room = p.ContainsKey("n") ? rooms.FirstOrDefault(r => r.Name == p.GetUtfString("n")) : rooms.FirstOrDefault(r => r.Id == p.GetInt("i"));
                    Join(s, room, p.GetInt("l"));
                    break;
                case "create":
                    Create(s, p);
                    break;
                case "setRoomVars":
                    Room target = s.Rooms.FirstOrDefault(r => r.Id == p.GetInt("r"));
                    if (target != null) SetRoomVars(target, p.GetSFSObject("v"));
                    break;
                case "setUserVars":
                    SetUserVars(s, p.GetSFSObject("v"));
                    break;
                case "objMsg":
                    ObjectMessage(s, p);
                    break;
            }
        }

        private void Login(Session s, ISFSObject p)
        {
            string name = p.GetUtfString("un");
            if (string.IsNullOrEmpty(name)) name = "Guest#" + s.Id;
            string error = null;
            if (s.Name != null) error = "You are already logged in";
            else if (p.GetUtfString("zn") != Name) error = "Zone '" + p.GetUtfString("zn") + "' does not exist";
            else if (users.Any(u => u.Name == name)) error = "User name '" + name + "' is already logged in";
            if (error != null)
            {
                Refuse(s, SFSEvent.LOGIN_ERROR, error);
                return;
            }
            s.Name = name;
            int admin = admins.Contains(name) ? 1 : 0;
            s.Vars.PutInt("admin", admin);
            users.Add(s);

            SFSObject data = new SFSObject();
            data.PutInt("admin", admin);
            SFSArray list = new SFSArray();
            foreach (Room r in rooms) list.AddSFSObject(r.ToWire(false));
            SFSObject reply = new SFSObject();
            reply.PutSFSObject("user", s.ToWire());
            reply.PutSFSObject("data", data);
            reply.PutSFSArray("rooms", list);
            s.Send(SFSEvent.LOGIN, reply);
            Console.WriteLine("user logged in: " + name + " (" + s.Id + "), admin " + admin);
        }

        private void Join(Session s, Room room, int leaveId)
        {
            string error = room == null ? "The requested room does not exist"
                : s.Rooms.Contains(room) ? "You are already in the room " + room.Name
                : room.Users.Count >= room.MaxUsers ? "The room " + room.Name + " is full" : null;
            if (error != null)
            {
                Refuse(s, SFSEvent.ROOM_JOIN_ERROR, error);
                return;
            }
            Room old = s.Rooms.FirstOrDefault(r => r.Id == leaveId);
            if (old != null) Leave(s, old);
            room.Users.Add(s);
            s.Rooms.Add(room);
            SFSObject joined = new SFSObject();
            joined.PutSFSObject("room", room.ToWire(true));
            s.Send(SFSEvent.ROOM_JOIN, joined);
            SFSObject entered = new SFSObject();
            entered.PutInt("r", room.Id);
            entered.PutSFSObject("user", s.ToWire());
            room.Send(SFSEvent.USER_ENTER_ROOM, entered, s);
        }

        private void Leave(Session s, Room room)
        {
            SFSObject exit = new SFSObject();
            exit.PutInt("r", room.Id);
            exit.PutInt("u", s.Id);
            room.Send(SFSEvent.USER_EXIT_ROOM, exit);
            room.Users.Remove(s);
            s.Rooms.Remove(room);
        }

        // Game rooms live on after their users leave, with their variables.
        private void Create(Session s, ISFSObject p)
        {
            string name = p.GetUtfString("n");
            if (rooms.Any(r => r.Name == name))
            {
                Refuse(s, SFSEvent.ROOM_CREATION_ERROR, "A room named " + name + " already exists");
                return;
            }
            // Nothing in this stub ever removes a room, so a created game room stays after its
            // last user leaves, unlike SmartFoxServer 2X, whose default remove mode drops an empty
            // game room.
            Room room = new Room { Name = name, IsGame = p.GetBool("gm"), MaxUsers = p.GetInt("mu") };
            // The variables the scripts read without checking, made with the room.
            SFSObject admin = new SFSObject();
            admin.PutBool("firearms", false);
            admin.PutBool("invulnerability", false);
            admin.PutBool("printing", false);
            admin.PutInt("tagtype", 0);
            admin.PutInt("AI", 0);
            room.Vars.PutSFSObject("admin", admin);
            room.Vars.PutSFSObject("TestIEDs", new SFSObject());
            room.Vars.PutSFSObject("Vehicles", new SFSObject());
            room.Vars.PutSFSObject("patientsStatus", new SFSObject());
            extension.AddVehicles(room.Vars);
            Copy(room.Vars, p.GetSFSObject("v"));
            Add(room);
            Console.WriteLine("room created: " + name + " (" + room.Id + ") by " + s.Name);
            if (p.GetBool("aj")) Join(s, room, p.GetInt("l"));
        }

        // A game room the server keeps for the extension (a fire-sim simulation), made once with its variables.
        public Room GameRoom(string name, ISFSObject vars)
        {
            lock (Gate)
            {
                Room room = rooms.FirstOrDefault(r => r.Name == name);
                if (room != null) return room;
                room = new Room { Name = name, IsGame = true, MaxUsers = int.MaxValue };
                Copy(room.Vars, vars);
                Add(room);
                return room;
            }
        }

        // Gives the room its id and shows it to every user of the zone.
        private void Add(Room room)
        {
            room.Id = nextRoomId++;
            rooms.Add(room);
            SFSObject added = new SFSObject();
            added.PutSFSObject("room", room.ToWire(false));
            foreach (Session u in users) u.Send(SFSEvent.ROOM_ADD, added);
        }

        private static void Refuse(Session s, string error, string message)
        {
            // The error event in this stub carries only errorMessage, unlike SmartFoxServer 2X,
            // which also gives the client an errorCode.
            SFSObject err = new SFSObject();
            err.PutUtfString("errorMessage", message);
            s.Send(error, err);
        }

        // Stores the changes (a NULL value deletes) and sends them to everyone in the room.
        public void SetRoomVars(Room room, ISFSObject changes)
        {
            Copy(room.Vars, changes);
            SFSObject update = new SFSObject();
            update.PutInt("r", room.Id);
            update.PutSFSObject("v", changes);
            room.Send(SFSEvent.ROOM_VARIABLES_UPDATE, update);
        }

        public void SetUserVars(Session s, ISFSObject changes)
        {
            Copy(s.Vars, changes);
            SFSObject update = new SFSObject();
            update.PutInt("u", s.Id);
            update.PutSFSObject("v", changes);
            foreach (Session u in s.Rooms.SelectMany(r => r.Users).Append(s).Distinct().ToList()) u.Send(SFSEvent.USER_VARIABLES_UPDATE, update);
        }

        // Delivered to every listed recipient in the room, the sender included.
        private void ObjectMessage(Session s, ISFSObject p)
        {
            Room room = s.Rooms.FirstOrDefault(r => r.Id == p.GetInt("r"));
            if (room == null) return;
            int[] ids = p.GetIntArray("u");
            SFSObject msg = new SFSObject();
            msg.PutSFSObject("m", p.GetSFSObject("m"));
            foreach (Session u in room.Users.Where(u => ids.Contains(u.Id)).ToList()) u.Send(SFSEvent.OBJECT_MESSAGE, msg);
        }

        private static void Copy(SFSObject target, ISFSObject changes)
        {
            if (changes == null) return;
            foreach (string key in changes.GetKeys())
            {
                SFSDataWrapper value = changes.GetData(key);
                if (value.Data == null) target.RemoveElement(key);
                else target.Put(key, value);
            }
        }
    }
}
