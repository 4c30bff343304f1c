/*
 * Draws a login form with the immediate-mode GUI. It shows a title texture, a username field and a
 * password field, a version label and a Connect button. The two fields read from and write back to
 * the static StartMenu.UserName and StartMenu.Password on every frame. The button reports
 * "connect" through the callback set by AddCallback. All positions are recomputed from the current
 * screen size on each Draw, so a resize needs no extra handling.
 */
using UnityEngine;

using System;

public class ConnectScreen : IScreen
{
    Action<string> callback;

    Texture buttonNormal;
    Texture buttonOver;
    /// <summary>
    /// The size comes from the normal button texture in the constructor. Draw rewrites x and y on
    /// every call.
    /// </summary>
    Rect buttonRect = new Rect(0, 0, 0, 0);
    GUIStyle buttonStyle = new GUIStyle();

    Rect titleRect = new Rect(0, 0, 0, 0);

    Texture title;

    public ConnectScreen()
    {
        title = (Texture)Resources.Load("UI/TitleConnect");
        titleRect.width = (float)title.width;
        titleRect.height = (float)title.height;

        buttonNormal = (Texture)Resources.Load("UI/ButtonNormal");
        buttonOver = (Texture)Resources.Load("UI/ButtonOver");

        buttonRect.width = (float)buttonNormal.width;
        buttonRect.height = (float)buttonNormal.height;

        buttonStyle.padding = new RectOffset(20, 10, 5, 5);
        buttonStyle.alignment = TextAnchor.MiddleLeft;
        buttonStyle.normal.background = (Texture2D)buttonNormal;
        buttonStyle.hover.background = (Texture2D)buttonOver;
    }

    public void AddCallback(Action<string> a)
    {
        callback = a;
    }

    public void OnScreenActivate()
    {
        
    }

    public void OnScreenDeactivate()
    {
        
    }

    public void Draw()
    {
        GUI.DrawTexture(titleRect, title);

        // Centres the button rect on screen. The labels and fields below are placed relative to
        // this point, and then y is moved 40 pixels down for the Connect button itself.
        buttonRect.x = (Screen.width * 0.5f) - (buttonRect.width * 0.5f);
        buttonRect.y = (Screen.height * 0.5f) - (buttonRect.height * 0.5f);

        GUI.Label(new Rect(buttonRect.x - 111, buttonRect.y - 30, buttonRect.width, 20), "Username (email): ");
        GUI.Label(new Rect(buttonRect.x - 65, buttonRect.y, buttonRect.width, 20), "Password: ");

        StartMenu.UserName = GUI.TextField(new Rect(buttonRect.x, buttonRect.y - 32, buttonRect.width, 24), StartMenu.UserName, 256); // 256 = max char count
        StartMenu.Password = GUI.PasswordField(new Rect(buttonRect.x, buttonRect.y - 2, buttonRect.width, 24), StartMenu.Password, '*', 256); // 256 = max char count

        buttonRect.y = (Screen.height * 0.5f) - (buttonRect.height * 0.5f) + 40;
        GUI.Label(new Rect(Screen.width - 150, Screen.height - 40, buttonRect.width, 20), "NIMSPro3" + "   v" + Global.VersionMajor + "." + Global.VersionMinor + "." + Global.VersionPatch);

        // AddCallback must have been called before the first click, because callback is invoked
        // without a null check.
        if (GUI.Button(buttonRect, "Connect", buttonStyle))
        {
            callback("connect");
        }
    }
}
