using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using UnityEngine.StandIn;
using Xunit;

// The game's tests share the one Unity host and the game's static state, so they run one at a
// time. Each starts from a clean host with the example's scenes registered, as the program does.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }

[Collection("Game")]
public abstract class GameTest : IDisposable
{
    // The server stand-in's port, as the example's scene 0 reads it.
    protected static int Port => int.Parse(Environment.GetEnvironmentVariable("SFS_PORT") ?? "9933");

    readonly List<SmartFox> others = new List<SmartFox>();

    protected GameTest()
    {
        Host.Reset(true);
        Global.ResetAllVariables();
        Scenes.FastLogin = false;
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        if (Global.SFS != null && Global.SFS.IsConnected) Global.SFS.Disconnect();
        foreach (var sfs in others) sfs.Disconnect();
        Host.Reset(true);
    }

    // Steps frames until the condition holds; fails the test with the screen text otherwise.
    protected static void Until(Func<bool> condition, string what, float seconds = 15f)
    {
        Assert.True(Host.RunUntil(condition, seconds), what + "; screen: " + string.Join(" | ", Host.ScreenText));
    }

    // A button or line drawn with exactly this text; a line containing this text.
    protected static bool Drawn(string label) => Host.ScreenText.Contains(label);
    protected static bool Says(string text) => Host.ScreenText.Any(l => l.Contains(text));

    // The uGUI (and NGUI) screen: a line with exactly this text; a press on a button of that name.
    protected static bool Shows(string text) => Scenes.UIText().Contains(text);
    protected static void Press(string name) => Assert.True(Scenes.Press(name), "pressed " + name);

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Step();
    }

    // A name no earlier run has used on the (long-lived) server.
    protected static string Unique(string name) => name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);

    // A loopback port nothing listens on.
    protected static int FreePort()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    // Scene 0 up to the lobby, as a user types a name and clicks Connect.
    protected static void LogIn(string user)
    {
        Until(() => Drawn("Connect"), "the connect screen");
        Host.TypeGUI(0, user);
        Host.ClickGUI("Connect");
        Until(() => Drawn("new simulation"), "the lobby");
    }

    // Another user of the server (e.g. an instructor's tool), logged in.
    protected SmartFox OtherClient(string user)
    {
        var sfs = new SmartFox(false);
        others.Add(sfs);
        sfs.AddEventListener(SFSEvent.CONNECTION, e => sfs.Send(new LoginRequest(user, "", Global.Zone)));
        sfs.Connect("127.0.0.1", Port);
        Wait(sfs, SFSEvent.LOGIN);
        return sfs;
    }

    // A simulation room made by another user, with a level picked (Metra); it lives on the server
    // after it is made (an existing one is kept).
    protected SmartFox OtherSim(string room, int maxUsers = 20)
    {
        var sfs = OtherClient(Unique("instructor"));
        var settings = new RoomSettings(room) { IsGame = true, MaxUsers = maxUsers };
        settings.Variables.Add(new SFSRoomVariable("levelselect", (int)Global.LEVEL.METRA));
        sfs.Send(new CreateRoomRequest(settings, true));
        Wait(sfs, SFSEvent.ROOM_JOIN, SFSEvent.ROOM_CREATION_ERROR);
        return sfs;
    }

    static void Wait(SmartFox sfs, params string[] types)
    {
        bool seen = false;
        EventListenerDelegate mark = e => seen = true;
        foreach (var t in types) sfs.AddEventListener(t, mark);
        Assert.True(SpinWait.SpinUntil(() => { sfs.ProcessEvents(); return seen; }, 10000), "no " + string.Join("/", types));
    }
}
