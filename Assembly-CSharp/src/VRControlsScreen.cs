/*
 * Draws a centered immediate-mode GUI panel with six VR control layouts and a Cancel button, and
 * reports the clicked choice to one callback as a VRControlsCommand string, or as an empty string
 * for Cancel. Textures and styles are loaded and built once in the constructor. Draw must be
 * called from an OnGUI pass each frame, and AddCallback must have been called before any button is
 * clicked. The activate and deactivate hooks do nothing.
 */
using UnityEngine;
using System;

public class VRControlsScreen : IScreen
{
    /// <summary>
    /// Holds only one callback; a later AddCallback replaces the earlier one.
    /// </summary>
    private Action<String> callback;

    private Texture bg;

    private Texture buttonNormal;
    private Texture buttonOver;

    private Rect bgRect = new Rect(0, 0, 255, 500);
    private Rect buttonRect = new Rect(0, 0, 0, 0);

    GUIStyle buttonStyle = new GUIStyle();
    GUIStyle buttonStyle2 = new GUIStyle();
    GUIStyle buttonStyle3 = new GUIStyle();

    public VRControlsScreen()
    {
        // These textures must exist under a Resources folder; if Label is missing, Resources.Load
        // yields null and the width read below throws.
        bg = (Texture) Resources.Load("UI/Background");

        buttonNormal = (Texture)Resources.Load("UI/Label");
        buttonOver = (Texture)Resources.Load("UI/LabelOver");

        // Every button takes its size from the label texture's pixel size.
        buttonRect.width = buttonNormal.width;
        buttonRect.height = buttonNormal.height;

        buttonStyle.padding = new RectOffset(20, 10, 5, 5);
        buttonStyle.alignment = TextAnchor.MiddleLeft;
        buttonStyle.normal.background = (Texture2D)buttonNormal;
        buttonStyle.hover.background = (Texture2D)buttonOver;
        buttonStyle.normal.textColor = Color.black;
        buttonStyle.hover.textColor = Color.black;

        // buttonStyle2 keeps the normal background on hover and uses gray text, so it shows no
        // hover change.
        buttonStyle2.padding = new RectOffset(20, 10, 5, 5);
        buttonStyle2.alignment = TextAnchor.MiddleLeft;
        buttonStyle2.normal.background = (Texture2D)buttonNormal;
        buttonStyle2.hover.background = (Texture2D)buttonNormal;
        buttonStyle2.normal.textColor = Color.gray;
        buttonStyle2.hover.textColor = Color.gray;

        buttonStyle3.padding = new RectOffset(20, 10, 5, 5);
        buttonStyle3.alignment = TextAnchor.MiddleLeft;
        buttonStyle3.normal.background = (Texture2D)buttonNormal;
        buttonStyle3.hover.background = (Texture2D)buttonOver;
        buttonStyle3.normal.textColor = Color.black;
        buttonStyle3.hover.textColor = Color.black;

    }

    #region IScreen implementation
    public void AddCallback(Action<String> a)
    {
        callback = a;
    }
    public void OnScreenActivate()
    {
    }
    public void OnScreenDeactivate()
    {
    }
    #endregion

    #region IUiIput implementation
    public void Draw()
    {
        // Centers the 255×500 panel: on a 1920×1080 screen x = 960 − 127.5 = 832.5 and y = 540 −
        // 250 = 290.
        bgRect.x = (Screen.width * 0.5f) - (bgRect.width * 0.5f);
        bgRect.y = (Screen.height * 0.5f) - (bgRect.height * 0.5f);
        GUI.DrawTexture(bgRect, bg);
        // Inside the group, button rectangles are relative to the panel's top-left corner, not to
        // the screen.
        GUI.BeginGroup(bgRect);

        // An empty TarpColor selects the normal style and any other value selects the grayed
        // style.
        if(Global.TarpColor == "")
        {
            buttonStyle3 = buttonStyle;
        }
        else
        {
            buttonStyle3 = buttonStyle2;
        }

        buttonRect.x = 20;
        // Rows stack without gaps from 20 px down: with a 40 px label texture the six buttons
        // start at y 20, 60, 100, 140, 180 and 220.
        buttonRect.y = (buttonRect.height * 0) + 20;
        if (GUI.Button(buttonRect, "Two Vive Controllers", buttonStyle))
        {
            // GUI.Button returns true only in the frame of the click, so the callback fires once
            // per click; a null callback throws here.
            callback(VRControlsCommand.TWO_CONTROLERS);
        }

        buttonRect.y = (buttonRect.height * 1) + 20;
        if (GUI.Button(buttonRect, "One Glove, One Controller", buttonStyle))
        {
            callback(VRControlsCommand.ONE_GLOVE_ONE_CONTROLLER);
        }

        buttonRect.y = (buttonRect.height * 2) + 20;
        if (GUI.Button(buttonRect, "Four Limb Trackers, One Gun", buttonStyle))
        {
            callback(VRControlsCommand.FOUR_LIMB_TRACKERS_ONE_GUN);
        }

        buttonRect.y = (buttonRect.height * 3) + 20;
        if (GUI.Button(buttonRect, "Two Gloves, One Gun", buttonStyle))
        {
            callback(VRControlsCommand.TWO_GLOVES_ONE_GUN);
        }

        buttonRect.y = (buttonRect.height * 4) + 20;
        if (GUI.Button(buttonRect, "One Glove, One Gun", buttonStyle))
        {
            callback(VRControlsCommand.ONE_GLOVE_ONE_GUN);
        }

        buttonRect.y = (buttonRect.height * 5) + 20;
        if (GUI.Button(buttonRect, "One Controler, One Gun", buttonStyle))
        {
            callback(VRControlsCommand.ONE_CONTROLLER_ONE_GUN);
        }

        buttonStyle.normal.textColor = Color.black;
        // Cancel sits 11 px above the panel's bottom edge: with 40 px buttons its y is 500 − 51 =
        // 449.
        buttonRect.y = bgRect.height - (buttonRect.height  + 11);
        if (GUI.Button(buttonRect, "Cancel", buttonStyle))
        {
            callback("");
        }

        GUI.EndGroup();
    }
    #endregion
}
