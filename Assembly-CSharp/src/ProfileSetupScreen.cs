/*
 * Draws a profile form with four text fields that edit the static StartMenu Name, UserName, Dept
 * and Rank values directly on every frame. Two buttons below the fields report through the
 * callback set by AddCallback. All positions are rebuilt from the screen centre on each Draw, so
 * the layout follows resizes.
 */
using System;

using UnityEngine;

using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;

public class ProfileSetupScreen : IScreen
{
    Action<string> callback;

    Texture buttonNormal;
    Texture buttonOver;
    Rect buttonRect = new Rect(0, 0, 0, 0);
    GUIStyle buttonStyle = new GUIStyle();

    Rect titleRect = new Rect(0, 0, 0, 0);

    Texture title;

    public ProfileSetupScreen()
    {
        title = (Texture)Resources.Load("UI/TitleUserProfile");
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
    /// <summary>
    /// The callback must be set before any button is pressed, because it is invoked without a null
    /// check.
    /// </summary>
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

        // This centre point anchors the field column. Each label sits to its left at an offset
        // chosen for its text, and the fields stack 30 pixels apart from y-32 to y+58.
        buttonRect.x = (Screen.width * 0.5f) - (buttonRect.width * 0.5f);
        buttonRect.y = (Screen.height * 0.5f) - (buttonRect.height * 0.5f);

        GUI.Label(new Rect(buttonRect.x - 45, buttonRect.y - 30, buttonRect.width, 20), "Name: ");
        // Assigning the returned text back to the static field is what keeps the typing from one
        // frame to the next.
        StartMenu.Name = GUI.TextField(new Rect(buttonRect.x, buttonRect.y - 32, buttonRect.width, 24), StartMenu.Name, 256); // 256 = max char count

        GUI.Label(new Rect(buttonRect.x - 42, buttonRect.y, buttonRect.width, 20), "Email: ");
        StartMenu.UserName = GUI.TextField(new Rect(buttonRect.x, buttonRect.y - 2, buttonRect.width, 24), StartMenu.UserName, 256); // 256 = max char count

        GUI.Label(new Rect(buttonRect.x - 80, buttonRect.y + 30, buttonRect.width, 20), "Department: ");
        StartMenu.Dept = GUI.TextField(new Rect(buttonRect.x, buttonRect.y + 28, buttonRect.width, 24), StartMenu.Dept, 256); // 256 = max char count

        GUI.Label(new Rect(buttonRect.x - 68, buttonRect.y + 60, buttonRect.width, 20), "Rank/Title: ");
        StartMenu.Rank = GUI.TextField(new Rect(buttonRect.x, buttonRect.y + 58, buttonRect.width, 24), StartMenu.Rank, 256); // 256 = max char count

        // Moves the shared rect 150 pixels below centre for the first button.
        buttonRect.y = (Screen.height * 0.5f) - (buttonRect.height * 0.5f) + 150;
        if (GUI.Button(buttonRect, "Register", buttonStyle))
        {
            callback("cancel");
        }

        // The second button reuses the same rect, shifted 50 pixels lower.
        buttonRect.y = buttonRect.y + 50;
        if (GUI.Button(buttonRect, "Cancel", buttonStyle))
        {
            callback("cancel");
        }
    }
}
