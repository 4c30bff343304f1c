/*
 * Lists registered players fetched from the server and lets one of them be picked for a quick
 * login. While the screen is active, a TimerUpdate calls GetPlayersFast at FastPlayerRefreshRate.
 * GetPlayersFast sends a database query, OnGetPlayersFast rebuilds the list dictionary from the
 * returned rows and then asks for the zone users, and OnGetPlayersEnteredFast fills currentUsers
 * with the strings returned. Draw reads both collections each frame and offers a button only for
 * entries that are not in currentUsers and whose arrived value is not 0. It hands the chosen entry
 * to the callback as "FastLogin".
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities.Managers;


public class FastPlayerLoginScreen : IScreen
{
    /// <summary>
    /// Receives a command string, the registration-assignment key and that entry's field list. For
    /// "OLDconnect" the key is 0 and the list is null.
    /// </summary>
    Action<string, int, List<string>> callback;

    Texture buttonNormal;
    Texture buttonOver;
    Rect buttonRect = new Rect(0, 0, 0, 0);
    GUIStyle buttonStyle = new GUIStyle();

    Texture scrollTrack;
    Texture scrollThumb;
    GUIStyle scrollStyle = new GUIStyle();
    GUIStyle thumbStyle = new GUIStyle();

    Rect titleRect = new Rect(0, 0, 0, 0);

    Texture title;

    /// <summary>
    /// Keyed by registration_assignments.id. Each value is a ten-string list built by AddIdAndName
    /// in a fixed order that Draw reads by index: 1 unit, 2 name, 3 arrived, 6 scenario, 8
    /// registration id.
    /// </summary>
    Dictionary<int, List<string>> list = new Dictionary<int, List<string>>();
    /// <summary>
    /// Holds the strings from the zone-users reply. Draw matches them against index 8, the
    /// registration id, of each entry.
    /// </summary>
    List<String> currentUsers = new List<String>();
    private SFSUserManager userManager;
    Vector2 scroll = Vector2.zero;
    Rect areaRect = new Rect(0, 0, 300, 180);
    Vector2 center = Vector2.zero;
    Color color = Color.clear;

    public TimerUpdate RequestUsersOnTimer;
    SFSDBQueries dbQueries = new SFSDBQueries();
    /// <summary>
    /// Static, and read only when OnScreenActivate builds a new timer. It must therefore be set
    /// before activation for a change to take effect.
    /// </summary>
    public static float FastPlayerRefreshRate;
    /// <summary>
    /// Per-row scratch flags that Draw overwrites for every entry.
    /// </summary>
    bool isPlayerActive;
    bool isPlayerArrived;

    public FastPlayerLoginScreen()
    {
        title = (Texture)Resources.Load("UI/TitlePlayer");
        titleRect.width = (float)title.width;
        titleRect.height = (float)title.height;

        buttonNormal = (Texture)Resources.Load("UI/Label");
        buttonOver = (Texture)Resources.Load("UI/LabelOver");

        buttonRect.width = (float)buttonNormal.width;
        buttonRect.height = (float)buttonNormal.height;

        buttonStyle.padding = new RectOffset(20, 10, 5, 5);
        buttonStyle.margin = new RectOffset(0, 5, 4, 4);
        buttonStyle.alignment = TextAnchor.MiddleLeft;
        buttonStyle.normal.background = (Texture2D)buttonNormal;
        buttonStyle.hover.background = (Texture2D)buttonOver;
        buttonStyle.fixedWidth = buttonRect.width;
        buttonStyle.fixedHeight = buttonRect.height;

        scrollTrack = (Texture)Resources.Load("UI/ScrollbarTrack");
        scrollThumb = (Texture)Resources.Load("UI/ScrollbarThumb");

        scrollStyle.normal.background = (Texture2D)scrollTrack;
        scrollStyle.hover.background = (Texture2D)scrollTrack;
        scrollStyle.fixedWidth = 15;

        thumbStyle.normal.background = (Texture2D)scrollThumb;
        thumbStyle.hover.background = (Texture2D)scrollThumb;
        thumbStyle.fixedWidth = 15;

        areaRect.width = buttonRect.width + 30;
        // The height follows the screen height at construction time only. Draw recentres the area
        // but never resizes it.
        areaRect.height = Screen.height - 100;
    }
    /// <summary>
    /// Packs one row into ten strings in the index order Draw depends on and stores them under
    /// regasid. A repeated regasid replaces the earlier row instead of adding a second one.
    /// </summary>
    public void AddIdAndName(int rid, int regasid, int id, string unit, string name, int arrived, int vehicleType, string avatar, string scenario, string Spawn_Point, int playerType)
    {
        List<string> sub = new List<string>();

        sub.Add(id.ToString());
        sub.Add(unit);
        sub.Add(name);
        sub.Add(arrived.ToString());
        sub.Add(vehicleType.ToString());
        sub.Add(avatar);
        sub.Add(scenario);
        sub.Add(Spawn_Point);
        sub.Add(rid.ToString());
        sub.Add(playerType.ToString());

        if (!list.ContainsKey(regasid))
        {
            list.Add(regasid, sub);
        }
        else
        {
            list[regasid] = sub;
        }
    }

    public void AddCallback(Action<string, int, List<string>> a)
    {
        callback = a;
    }

    /// <summary>
    /// Stops any previous timer before creating a new one, so repeated activations do not leave two
    /// timers polling.
    /// </summary>
    public void OnScreenActivate()
    {
        if (RequestUsersOnTimer != null)
        {
            RequestUsersOnTimer.StopTimer();
        }

        RequestUsersOnTimer = new TimerUpdate(FastPlayerRefreshRate, GetPlayersFast);
        RequestUsersOnTimer.StartTimer();
    }

    public void OnScreenDeactivate()
    {
        if (RequestUsersOnTimer != null)
        {
            RequestUsersOnTimer.StopTimer();
        }
    }

    public void Draw()
    {
        GUI.DrawTexture(titleRect, title);

        // Uses the skin's "Label" style so the button looks like plain text. There is no selected
        // entry here, so the callback gets 0 and null.
        if (GUI.Button(new Rect(Screen.width - 150, Screen.height - 40, buttonRect.width, 20), "Return to Log In", "Label"))
        {
            callback("OLDconnect", 0, null);
        }

        GUI.contentColor = Color.white;
        // These assignments change the shared GUI.skin, so any GUI drawn later with that skin gets
        // the same scrollbar styles.
        GUI.skin.verticalScrollbar = scrollStyle;
        GUI.skin.verticalScrollbarThumb = thumbStyle;

        center.x = Screen.width * 0.5f;
        center.y = Screen.height * 0.5f;

        areaRect.x = center.x - (areaRect.width * 0.5f);
        areaRect.y = center.y - (areaRect.height * 0.5f);

        GUILayout.BeginArea(areaRect);
        // The vertical scrollbar is always shown. The scroll field carries the position from frame
        // to frame.
        scroll = GUILayout.BeginScrollView(scroll, false, true);

        GUILayout.BeginVertical();
        try
        {
            foreach (KeyValuePair<int, List<string>> entry in list)
            {
                

                int lKey = entry.Key;
                string label = entry.Value[1];
                // Example: an arrived value of "0" makes isPlayerArrived true and the row gets no
                // button. A value of "1" leaves it false. A non-numeric value throws and lands in
                // the catch below.
                isPlayerArrived = (int.Parse(entry.Value[3]) == 0 ? true : false);

                // A player counts as active when the zone-users reply contains the exact
                // registration id string.
                if (currentUsers.Contains(entry.Value[8]))
                {
                    isPlayerActive = true;
                }
                else
                {
                    isPlayerActive = false;
                }

                // Black text is used for rows that can be picked and light grey for the rest.
                if (!isPlayerActive && !isPlayerArrived)
                {
                    color = Color.black;
                }
                else
                {
                    color = new Color(.8f, .8f, .8f, .8f);
                }

                buttonStyle.normal.textColor = color;
                buttonStyle.hover.textColor = color;
                if (!isPlayerActive && !isPlayerArrived)
                {
                    // The label is name, newline, unit, " | ", scenario. The conditions repeated
                    // after the button call are already true inside this branch.
                    if (GUILayout.Button(entry.Value[2] + "\n" + label + " | " + entry.Value[6] ?? "", buttonStyle) && !isPlayerActive && !isPlayerArrived)
                    {
                        callback("FastLogin", lKey, entry.Value);
                        // Clearing the dictionary invalidates the foreach enumerator, so the loop
                        // must break straight away. The screen then stays empty until the next
                        // poll refills the list.
                        list.Clear();
                        break;
                    }
                }
            }

            // These End calls sit inside the try. If the loop throws, they are skipped and the
            // layout groups begun above stay open for this frame.
            GUILayout.EndVertical();

            GUILayout.EndScrollView();
            GUILayout.EndArea();

            GUI.contentColor = Color.white;
        }
        catch
        {
            // Any exception while reading the entries is caught here, for example a short list or
            // a non-numeric arrived value. The exception is logged and the rest of this frame's
            // list drawing is dropped.
            Debug.Log("failed fast login dictionary");
        }
        
    }
    /// <summary>
    /// Returns at once while Global.SFS is disconnected, so timer ticks before a connection are
    /// ignored. The response handler is registered before the request is sent so that the reply has
    /// a handler.
    /// </summary>
    public void GetPlayersFast()
    {
        if (!Global.SFS.IsConnected)
        {
            return;
        }
        string queryString = dbQueries.GetFastLoginInfo();
        ISFSObject data = new SFSObject();
        data.PutUtfString("command", SFSCommand.GET_DATA);
        data.PutUtfString("query", queryString);
        data.PutUtfString("response", "NOTNEEDED");

        Global.Loading.AddModifyExtensionResponse(OnGetPlayersFast, "OnGetPlayersFast", "From Function FastPlayerLoginScreen.cs _ GetPlayersFast()");

        Global.SendExtensionRequest(SFSCommand.QUERY, data);
    }
    /// <summary>
    /// Unregisters itself first so that each request is handled once. Replies whose cmd is not
    /// QUERY are ignored.
    /// </summary>
    private void OnGetPlayersFast(BaseEvent e)
    {
        Global.Loading.RemoveModifyExtensionResponse(OnGetPlayersFast, "OnGetPlayersFast", "From Function FastPlayerLoginScreen.cs _ GetPlayersFast()");

        Global.SFS.ProcessEvents();

        string cmd = (string)e.Params["cmd"];
        ISFSObject returnData = (SFSObject)e.Params["params"];

        if (cmd == SFSCommand.QUERY)
        {
            SFSArray results = (SFSArray)returnData.GetSFSArray("results");
            string command = returnData.GetUtfString("command").Trim();
            if (command == SFSCommand.GET_DATA)
            {

                int size = results.Size();
                // The dictionary is cleared before refilling, so rows the query no longer returns
                // disappear from the list.
                list.Clear();
                for (int i = 0; i < size; i++)
                {
                    // A row that lacks a field or has a different type is skipped by the empty
                    // catch. The other rows are still added.
                    try
                    {
                        SFSObject currentrow = (SFSObject)results.GetSFSObject(i);

                        int regId = currentrow.GetInt("registration_id");
                        int regAs_id = currentrow.GetInt("registration_assignments.id");
                        int player_id = currentrow.GetInt("player_id");
                        string player_name = currentrow.GetUtfString("player_name");
                        int player_type = currentrow.GetInt("player_type");
                        string name = currentrow.GetUtfString("name");
                        int arrived = currentrow.GetInt("arrived");
                        int vehicleType = currentrow.GetInt("vehicle_type");
                        string avatar = currentrow.GetUtfString("avatar");
                        string scenario = currentrow.GetUtfString("scenario");
                        // Every row gets the fixed spawn point "Staging". Nothing from the query
                        // result is read for it.
                        string spawn_Point = "Staging";

                        AddIdAndName(regId, regAs_id, player_id, player_name, name, arrived, vehicleType, avatar, scenario, spawn_Point, player_type);
                    }
                    catch { }
                }
                // Chained here so that currentUsers is refreshed after every list refresh.
                GetPlayersEnteredFast();
            }
            else if (command == "error")
            {

                // Shows the server's trimmed status text as an error. The list is left unchanged.
                Global.ShowError(returnData.GetUtfString("status").Trim());


            }
        }
    }

    /// <summary>
    /// Sends only the ZONE_USERS command and the response field. Unlike GetPlayersFast, there is no
    /// query string and no connection check.
    /// </summary>
    public void GetPlayersEnteredFast()
    {
        ISFSObject data = new SFSObject();
        data.PutUtfString("command", SFSCommand.ZONE_USERS);
        data.PutUtfString("response", "NOTNEEDED");

        Global.Loading.AddModifyExtensionResponse(OnGetPlayersEnteredFast, "OnGetPlayersEnteredFast", "From Function FastPlayerLoginScreen.cs _ GetPlayersEnteredFast()");

        Global.SendExtensionRequest(SFSCommand.QUERY, data);
    }

    /// <summary>
    /// On any failure, including a missing results array, this logs the error and sends the request
    /// again immediately. A reply that keeps failing therefore keeps triggering new requests.
    /// </summary>
    private void OnGetPlayersEnteredFast(BaseEvent e)
    {
        try
        {

            Global.Loading.RemoveModifyExtensionResponse(OnGetPlayersEnteredFast, "OnGetPlayersEnteredFast", "From Function FastPlayerLoginScreen.cs _ OnGetPlayersEnteredFast()");

            Global.SFS.ProcessEvents();
            string cmd = (string)e.Params["cmd"];
            ISFSObject returnData = (SFSObject)e.Params["params"];
            if (cmd == SFSCommand.QUERY)
            {
                SFSArray results = (SFSArray)returnData.GetSFSArray("results");

                // Replaced wholesale on each reply. Draw then treats every listed registration id
                // as active.
                currentUsers.Clear();
                int size = results.Size();
                for (int i = 0; i < size; i++)
                {
                    currentUsers.Add(results.GetUtfString(i));
                }


            }
        }
        catch (Exception error)
        {
            Debug.Log("failed to fast log in due to missing results from server. FASTPLAYERLOGINSCREEN, trying again");
            Debug.Log("Error: " + error);

            GetPlayersEnteredFast();
        }
    }
}
