using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Sfs2X.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

// Fire-sim tests start in the MainMenu scene on a fresh SmartFox client. Videos come from a video
// file server on loopback (blank placeholder files; each holds its own name). Jobs after login
// begin behind the subscription check: Init and the SFS login, as a successful check would go on.
public abstract class FireSimTest : GameTest
{
    protected static readonly string Root = Directory.CreateTempSubdirectory("firesim").FullName;
    static readonly LoopbackHttp VideoServer = new LoopbackHttp(path =>
    {
        string file = Path.Combine(Root, "videos", path.TrimStart('/'));
        return File.Exists(file) ? (200, File.ReadAllBytes(file)) : (404, new byte[0]);
    });

    protected FireSimTest()
    {
        foreach (string name in new[] { "A_smoke", "A_fire", "B", "C", "C_fire" })
        {
            string file = Path.Combine(Root, "videos", "sims", "faust3", name + ".mp4");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, name);
        }
        File.Delete(Path.Combine(Root, "_scene.mp4"));
        File.Delete(Path.Combine(Root, "_preview.mp4"));
        Host.StreamingAssetsPath = Root;
        Scenes.VideoServerUrl = VideoServer.Url;
        SceneManager.LoadScene(Scenes.FireSimMainMenu);
        Until(() => SFSManager.main != null, "main menu");
    }

    protected static T Find<T>(Func<T, bool> match = null) where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault(match ?? (_ => true));

    protected static GameObject Active(string name) => GameObject.Find(name);

    protected static string Video(string name) => File.ReadAllText(Path.Combine(Root, name));

    // Behind the subscription check: the form left as OnLogin leaves it, then what a successful
    // check goes on to: SFSManager.Init and MainMenuManager.IValidateSFS (login, timeout check).
    protected static void LogInBehindCheck(string user)
    {
        var menu = Find<MainMenuManager>();
        menu.loginMenu.transform.Find("LoginContent").gameObject.SetActive(false);
        menu.loginMenu.transform.Find("LoadingContent").gameObject.SetActive(true);
        SFSManager.main.Init();
        menu.StartCoroutine((IEnumerator)typeof(MainMenuManager).GetMethod("IValidateSFS", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { user, "" }));
    }

    // The simulation option's press, then the unit option's (their buttons' clicks).
    protected static void PickSimulation(string user)
    {
        LogInBehindCheck(user);
        Until(() => Find<SimulationRoomOptionHandler>() != null, "simulation list");
        Find<SimulationRoomOptionHandler>().OnButtonClicked();
        Until(() => Find<UnitOptionHandler>() != null, "unit list");
    }

    protected static void Take(int unit) => Find<UnitOptionHandler>(u => u.data.id == unit).OnButtonClicked();

    protected static void StartAs(string user, int unit)
    {
        PickSimulation(user);
        Take(unit);
        Until(() => GameManager.main.isSimInProgress, "simulation started");
    }

    protected static void MoveTo(string direction, int location)
    {
        Press("Button_" + direction);
        Until(() => SimulationManager.main.currentLocationId == location, "at location " + location);
    }

    // Another player on its own connection (a second machine), in room Faust with the unit (and its
    // callsign, as the client sets it).
    protected Peer Crew(string name, int unit, string callsign)
    {
        var peer = new Peer(OtherClient(name), "Faust");
        peer.Send("fire", "command", "reqUnit", "reqUnitId", unit);
        peer.Set(SFSUserVariables.CALLSIGN, callsign);
        peer.Wait(SFSEvent.EXTENSION_RESPONSE, "reqUnit");
        return peer;
    }
}
