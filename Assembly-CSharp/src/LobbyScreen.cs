/*
 * Shows a lobby panel with a list of joinable rooms from the room manager and a button for
 * starting a new simulation. SetupRoomList builds a sorted array of room names in the constructor,
 * or again whenever it is called. Draw renders that array as a single-column selection grid. Once
 * a room other than the last joined one is picked, Draw stores its name in roomSelected and fires
 * the callback. The new simulation button instead builds a room name from the local user and sets
 * Global.NewSimSelected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;


public class LobbyScreen : IScreen
{
    Action callback;

    /// <summary>
    /// -1 means nothing is chosen. SelectionGrid returns the clicked index, or the value passed in
    /// when nothing is clicked.
    /// </summary>
    public int roomSelection = -1;
    public string roomSelected = "";

    Texture buttonNormal;
    Texture buttonOver;
    Rect buttonRect = new Rect(0, 0, 0, 0);
    GUIStyle buttonStyle = new GUIStyle();
    GUIStyle buttonListStyle = new GUIStyle();

    Vector2 gameScrollPosition;
    Vector2 userScrollPosition;

    Rect titleRect = new Rect(0, 0, 0, 0);

    Texture title;

    public string[] roomStrings;

    public LobbyScreen()
     {
        title = (Texture)Resources.Load("UI/TitleConnect");
        titleRect.width = (float)title.width;
        titleRect.height = (float)title.height;

        buttonNormal = (Texture)Resources.Load("UI/ButtonNormal");
        buttonOver = (Texture)Resources.Load("UI/ButtonOver");

        buttonRect.width = (float)buttonNormal.width;
        buttonRect.height = (float)buttonNormal.height;

        //Style the buttons
        buttonStyle.padding = new RectOffset(20, 10, 5, 5);
        buttonStyle.alignment = TextAnchor.MiddleLeft;
        buttonStyle.normal.background = (Texture2D)buttonNormal;
        buttonStyle.hover.background = (Texture2D)buttonOver;
        buttonStyle.margin = new RectOffset(0, 0, 12, 12);

        //Style the buttons
        buttonListStyle.padding = new RectOffset(5, 5, 5, 2);
        buttonListStyle.alignment = TextAnchor.MiddleLeft;
        buttonListStyle.normal.background = (Texture2D)buttonNormal;
        buttonListStyle.hover.background = (Texture2D)buttonOver;
        buttonListStyle.margin = new RectOffset(0, 0, 2, 2);

        SetupRoomList();
    }

    public void AddCallback(Action a)
    {
        callback = a;
    }

    public void SetupRoomList()
    {
        // A room is listed when it is a visible game room without a password. When
        // Global.showRooms is set, any room not named "The Lobby" is listed as well. Example: a
        // hidden game room appears only when showRooms is true.
        List<Room> list = Global.SFS.RoomManager.GetRoomList();
        List<string> stringList = new List<string>();

        foreach (Room room in list)
        {
            if((room.IsGame == true && room.IsHidden == false && room.IsPasswordProtected == false) || (Global.showRooms == true && room.Name != "The Lobby"))
                stringList.Add(room.Name);
        }

        roomStrings = stringList.ToArray();
        // Sorted so that the index returned by SelectionGrid refers to this sorted order, not to
        // the room manager's order.
        Array.Sort(roomStrings);
    }

    public void OnScreenActivate()
    {
        
    }

    public void OnScreenDeactivate()
    {
        
    }

    public void Draw()
    {
        // Nothing is drawn until a room has been joined. The room's name is needed below to ignore
        // a pick of the current room.
        Room room = Global.SFS.LastJoinedRoom;

        if (room == null)
        {
            return;
        }

        // The panel is a third of the screen wide and half as high, in the middle third and a
        // quarter down. Integer division applies before the subtraction. Example: 1200x800 gives a
        // 390x400 box at (410, 200).
        float boxWidth = (Screen.width/3)-10;
        float boxHeight = Screen.height/2;
        float boxLeft = (Screen.width / 3) + 10;
        float boxTop = (Screen.height/4);

        GUILayout.BeginArea(new Rect(boxLeft, boxTop, boxWidth, boxHeight));
        GUILayout.Box("JOIN A SIMULATION", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
        if (roomStrings.Length > 0)
        {
            GUILayout.BeginVertical();
            // Modifies customStyles[0] of the current skin, so the skin must have at least one
            // custom style or this line throws.
            GUI.skin.customStyles[0].border = new RectOffset(2, 2, 2, 2);
            GUILayout.BeginArea(new Rect(20, 25, boxWidth-40, boxHeight-80), GUI.skin.customStyles[0]);

            GUIStyle GameListStyle = new GUIStyle(GUI.skin.button);
            GameListStyle.normal.textColor = Color.white;
            GameListStyle.margin = new RectOffset(4, 4, 4, 4);

            gameScrollPosition = GUILayout.BeginScrollView(gameScrollPosition);
            roomSelection = GUILayout.SelectionGrid(roomSelection, roomStrings, 1, buttonListStyle);

           

            // Picking the joined room does nothing. The selection persists between frames, so
            // after a pick the callback fires again on every Draw until LastJoinedRoom becomes
            // that room.
            if (roomSelection >= 0 && roomStrings[roomSelection] != room.Name)
            {
                
                roomSelected = roomStrings[roomSelection];
                callback();


            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
            GUILayout.EndVertical();
        }
        else
        {
            GUILayout.BeginVertical();
            GUILayout.BeginArea(new Rect(20, 25, boxWidth-40, boxHeight-80), GUI.skin.customStyles[0]);
            GUILayout.Label ("No sims available to join");
            GUILayout.EndArea ();
            GUILayout.EndVertical();
        }

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        // Sized to the normal button texture and centred between the two flexible spaces.
        if (GUILayout.Button("new simulation", buttonStyle, GUILayout.Width(buttonNormal.width), GUILayout.Height(buttonNormal.height)))
        {
            // The room name comes from the local user's name. Example: the user "alpha" gives
            // "alpha sim".
            roomSelected = Global.SFS.MySelf.Name + " sim";
            Global.NewSimSelected = 1;
            callback();
        }

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
