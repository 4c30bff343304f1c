using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using UnityEngine.StandIn;
using Xunit;

// Another player: a plain Sfs2X client on the same server that joins the simulation room and sets
// user variables as a player's client would (the game's own statics allow one game per process).
public sealed class Peer : IDisposable
{
    public readonly SmartFox Sfs;
    public readonly List<BaseEvent> Events = new List<BaseEvent>();

    // A logged-in client (GameTest.OtherClient) that joins the room.
    public Peer(SmartFox sfs, string room)
    {
        Sfs = sfs;
        foreach (string t in new[] { SFSEvent.ROOM_JOIN, SFSEvent.EXTENSION_RESPONSE })
        {
            Sfs.AddEventListener(t, e => Events.Add(e));
        }
        Sfs.Send(new JoinRoomRequest(room));
        Wait(SFSEvent.ROOM_JOIN);
    }

    // Steps the game's frames until the event came here; returns its params.
    public ISFSObject Wait(string type, string cmd = null)
    {
        BaseEvent found = null;
        Assert.True(Host.RunUntil(() =>
        {
            Sfs.ProcessEvents();
            found = Events.FirstOrDefault(e => e.Type == type && (cmd == null || (string)e.Params["cmd"] == cmd));
            return found != null;
        }, 15f), "peer waited for " + type + " " + cmd);
        Events.Remove(found);
        return found.Params["params"] as ISFSObject;
    }

    // Sets user variables: name/value pairs.
    public void Set(params object[] pairs)
    {
        var vars = new List<UserVariable>();
        for (int i = 0; i < pairs.Length; i += 2) vars.Add(new SFSUserVariable((string)pairs[i], pairs[i + 1]));
        Sfs.Send(new SetUserVariablesRequest(vars));
    }

    // Sends name/value pairs (Obj) to the server's extension cmd or, for cmd "message", as an object
    // message to the room's users.
    public void Send(string cmd, params object[] pairs)
    {
        if (cmd == "message") Sfs.Send(new ObjectMessageRequest(Obj(pairs), Sfs.LastJoinedRoom, Sfs.UserManager.GetUserList()));
        else Sfs.Send(new ExtensionRequest(cmd, Obj(pairs)));
    }

    // Sets a room variable of the room.
    public void SetRoom(string name, object value) =>
        Sfs.Send(new SetRoomVariablesRequest(new List<RoomVariable> { new SFSRoomVariable(name, value) }, Sfs.LastJoinedRoom));

    // An SFSObject of name/value pairs (bool, int, float, string, array or object values).
    public static SFSObject Obj(params object[] pairs)
    {
        var o = new SFSObject();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            string key = (string)pairs[i];
            if (pairs[i + 1] is bool b) o.PutBool(key, b);
            else if (pairs[i + 1] is int n) o.PutInt(key, n);
            else if (pairs[i + 1] is float f) o.PutFloat(key, f);
            else if (pairs[i + 1] is string s) o.PutUtfString(key, s);
            else if (pairs[i + 1] is ISFSArray a) o.PutSFSArray(key, a);
            else o.PutSFSObject(key, (ISFSObject)pairs[i + 1]);
        }
        return o;
    }

    public static SFSArray Floats(params float[] values)
    {
        var a = new SFSArray();
        foreach (float v in values) a.AddFloat(v);
        return a;
    }

    // What a player's client publishes once in the simulation (PlayerBase.SendData), at a position.
    public void InSim(string playerName, int id, float x, float z, int avatar = 0) =>
        Set("in_sim", true, "id", id, "name", playerName, "last", "", "avatar", avatar, "currenthealth", 4, "visible", true,
            "px", (double)x, "py", 0.0, "pz", (double)z, "rx", 0.0, "ry", 0.0, "rz", 0.0);

    public void Dispose() => Sfs.Disconnect();
}
