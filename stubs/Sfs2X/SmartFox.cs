// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the SmartFox client. It talks to the
// server stand-in over TCP (Protocol/Wire.cs); what arrives on the socket thread is queued and
// applied and dispatched on the caller's thread by ProcessEvents.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Logging;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly bool debug;
        private readonly Hashtable listeners = new Hashtable();
        private readonly ConcurrentQueue<SFSObject> inbox = new ConcurrentQueue<SFSObject>();
        private readonly object sendLock = new object();
        private TcpClient socket;
        private volatile bool connected;
        private volatile bool connecting;
        private int generation;

        public SmartFox(bool debug)
        {
            this.debug = debug;
        }

        internal ConfigData Config { get; private set; }
        public bool IsConnected => connected;
        public bool IsConnecting => connecting;
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; private set; }
        public SFSUserManager UserManager { get; private set; } = new SFSUserManager();
        public SFSRoomManager RoomManager { get; private set; } = new SFSRoomManager();

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            listeners[eventType] = (EventListenerDelegate)listeners[eventType] + listener;
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            listeners[eventType] = (EventListenerDelegate)listeners[eventType] - listener;
        }

        public void Connect(ConfigData cfg)
        {
            Config = cfg;
            Connect(cfg.Host, cfg.Port);
        }

        public void Connect(string host, int port)
        {
            if (connected || connecting) return;
            connecting = true;
            int gen;
            lock (sendLock) gen = ++generation;
            new Thread(() => Run(host, port, gen)) { IsBackground = true, Name = "Sfs2X socket" }.Start();
        }

        private void Run(string host, int port, int gen)
        {
            TcpClient client = new TcpClient { NoDelay = true };
            try
            {
                client.Connect(host, port);
            }
            catch (SocketException ex)
            {
                connecting = false;
                Local(SFSEvent.CONNECTION, "success", false, "errorMessage", ex.Message);
                return;
            }
            lock (sendLock)
            {
                socket = client;
                connected = true;
                connecting = false;
            }
            Local(SFSEvent.CONNECTION, "success", true);
            try
            {
                SFSObject msg;
                while ((msg = Wire.ReadFrame(client.GetStream())) != null) inbox.Enqueue(msg);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (sendLock)
            {
                if (gen != generation || !connected) return;
                Close();
            }
            Local(SFSEvent.CONNECTION_LOST, "reason", "unknown");
        }

        public void Disconnect()
        {
            lock (sendLock)
            {
                if (!connected) return;
                generation++;
                Close();
            }
            Local(SFSEvent.CONNECTION_LOST, "reason", "manual");
        }

        private void Close()
        {
            connected = false;
            socket.Close();
            socket = null;
        }

        // Crypto (an HTTPS key exchange in SmartFox) is not available on the loopback stand-in.
        public void InitCrypto()
        {
            Local(SFSEvent.CRYPTO_INIT, "success", false, "errorMessage", "Crypto is not supported by the server stand-in");
        }

        public void Send(BaseRequest request)
        {
            request.Prepare(this);
            Log(LogLevel.DEBUG, "send " + request.Command + " " + request.Data.ToJson());
            lock (sendLock)
            {
                if (!connected)
                {
                    Log(LogLevel.WARN, "not connected, request dropped: " + request.Command);
                    return;
                }
                try
                {
                    Wire.WriteFrame(socket.GetStream(), Wire.Message(request.Command, request.Data));
                }
                catch (IOException ex)
                {
                    Log(LogLevel.WARN, "send failed: " + ex.Message);
                }
            }
        }

        // Applies the queued messages to the client's state and dispatches their events here.
        public void ProcessEvents()
        {
            while (inbox.TryDequeue(out SFSObject msg))
            {
                string type = msg.GetUtfString("c");
                ISFSObject p = msg.GetSFSObject("p");
                Log(LogLevel.DEBUG, "event " + type + " " + p.ToJson());
                Hashtable args = Apply(type, p);
                if (args == null) continue;
                EventListenerDelegate listener = (EventListenerDelegate)listeners[type];
                listener?.Invoke(new SFSEvent(type, args) { Target = this });
            }
        }

        private void Local(string type, params object[] keyValues)
        {
            SFSObject p = new SFSObject();
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                if (keyValues[i + 1] is bool b) p.PutBool((string)keyValues[i], b);
                else p.PutUtfString((string)keyValues[i], (string)keyValues[i + 1]);
            }
            inbox.Enqueue(Wire.Message(type, p));
        }

        // Updates users, rooms and variables for one server message; gives the event's params.
        private Hashtable Apply(string type, ISFSObject p)
        {
            Hashtable args = new Hashtable();
            switch (type)
            {
                case SFSEvent.CONNECTION:
                case SFSEvent.CRYPTO_INIT:
                    args["success"] = p.GetBool("success");
                    if (p.ContainsKey("errorMessage")) args["errorMessage"] = p.GetUtfString("errorMessage");
                    break;
                case SFSEvent.CONNECTION_LOST:
                    MySelf = null;
                    LastJoinedRoom = null;
                    UserManager = new SFSUserManager();
                    RoomManager = new SFSRoomManager();
                    args["reason"] = p.GetUtfString("reason");
                    break;
                case SFSEvent.LOGIN:
                    MySelf = new SFSUser(p.GetSFSObject("user"), true);
                    UserManager.users[MySelf.Id] = MySelf;
                    foreach (ISFSObject r in p.GetSFSArray("rooms")) UpdateRoom(r);
                    args["user"] = MySelf;
                    args["data"] = p.GetSFSObject("data");
                    break;
                case SFSEvent.LOGIN_ERROR:
                case SFSEvent.ROOM_JOIN_ERROR:
                case SFSEvent.ROOM_CREATION_ERROR:
                    args["errorMessage"] = p.GetUtfString("errorMessage");
                    break;
                case SFSEvent.ROOM_ADD:
                    args["room"] = UpdateRoom(p.GetSFSObject("room"));
                    break;
                case SFSEvent.ROOM_JOIN:
                    SFSRoom joined = UpdateRoom(p.GetSFSObject("room"));
                    joined.IsJoined = true;
                    joined.users.Clear();
                    foreach (ISFSObject u in p.GetSFSObject("room").GetSFSArray("u")) joined.users.Add(UpdateUser(u));
                    LastJoinedRoom = joined;
                    args["room"] = joined;
                    break;
                case SFSEvent.USER_ENTER_ROOM:
                    SFSRoom entered = RoomManager.rooms[p.GetInt("r")];
                    User newcomer = UpdateUser(p.GetSFSObject("user"));
                    if (!entered.users.Contains(newcomer)) entered.users.Add(newcomer);
                    args["room"] = entered;
                    args["user"] = newcomer;
                    break;
                case SFSEvent.USER_EXIT_ROOM:
                    SFSRoom left = RoomManager.rooms[p.GetInt("r")];
                    User leaver = UserManager.GetUserById(p.GetInt("u"));
                    left.users.Remove(leaver);
                    if (leaver == MySelf)
                    {
                        left.IsJoined = false;
                        left.users.Clear();
                        if (LastJoinedRoom == left) LastJoinedRoom = RoomManager.rooms.Values.LastOrDefault(r => r.IsJoined);
                    }
                    foreach (User gone in UserManager.users.Values.Where(u => u != MySelf && !RoomManager.rooms.Values.Any(r => r.users.Contains(u))).ToList())
                    {
                        UserManager.users.Remove(gone.Id);
                    }
                    args["room"] = left;
                    args["user"] = leaver;
                    break;
                case SFSEvent.ROOM_VARIABLES_UPDATE:
                    SFSRoom room = RoomManager.rooms[p.GetInt("r")];
                    args["room"] = room;
                    args["changedVars"] = room.SetVariables(p.GetSFSObject("v"));
                    break;
                case SFSEvent.USER_VARIABLES_UPDATE:
                    SFSUser user = (SFSUser)UserManager.GetUserById(p.GetInt("u"));
                    if (user == null) return null;
                    args["user"] = user;
                    args["changedVars"] = user.SetVariables(p.GetSFSObject("v"));
                    break;
                case SFSEvent.EXTENSION_RESPONSE:
                    args["cmd"] = p.GetUtfString("cmd");
                    args["params"] = p.GetSFSObject("p");
                    break;
                case SFSEvent.OBJECT_MESSAGE:
                    args["message"] = p.GetSFSObject("m");
                    break;
                default:
                    Log(LogLevel.WARN, "unknown message " + type);
                    return null;
            }
            return args;
        }

        private SFSRoom UpdateRoom(ISFSObject wire)
        {
            int id = wire.GetInt("i");
            if (RoomManager.rooms.TryGetValue(id, out SFSRoom room)) room.Update(wire);
            else RoomManager.rooms[id] = room = new SFSRoom(wire);
            return room;
        }

        private User UpdateUser(ISFSObject wire)
        {
            int id = wire.GetInt("i");
            if (UserManager.users.TryGetValue(id, out User known))
            {
                ((SFSUser)known).SetVariables(wire.GetSFSObject("v"));
                return known;
            }
            SFSUser user = new SFSUser(wire, false);
            UserManager.users[id] = user;
            return user;
        }

        private void Log(LogLevel level, string text)
        {
            // Writes straight to the console, whereas SmartFox sends its output through its Logger
            // and log events.
            if (debug || Config?.Debug == true || level >= LogLevel.WARN) Console.WriteLine("[Sfs2X " + level + "] " + text);
        }
    }
}
