/*
 * Lets the player choose a spawn location from the PlayerStartPoint objects in the loaded scene.
 * GetStartPoints fills the list sorted by object name, and it must be called before Draw has
 * anything to show. Draw paints a full-screen background, the title and a scrolling column of
 * buttons. A click passes the chosen point's position and rotation to the callback and empties the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectStartPointScreen : IScreen
{
    /// <summary>
    /// Replaced by GetStartPoints and cleared after a pick, so a second pick needs another
    /// GetStartPoints call.
    /// </summary>
    List<PlayerStartPoint> list = new List<PlayerStartPoint>();
    Action<Vector3, Quaternion> callback;
    Vector2 scroll = Vector2.zero;
    Rect areaRect = new Rect(0, 0, 300, 180);
    Vector2 center = Vector2.zero;
    Color color = Color.black;

    Texture buttonNormal;
    Texture buttonOver;
    Rect buttonRect = new Rect(0, 0, 0, 0);
    GUIStyle buttonStyle = new GUIStyle();

    Texture scrollTrack;
    Texture scrollThumb;
    GUIStyle scrollStyle = new GUIStyle();
    GUIStyle thumbStyle = new GUIStyle();

    Rect bgRect = new Rect(0, 0, 0, 0);
    Rect titleRect = new Rect(0, 0, 0, 0);

    Texture background;
    Texture title;

    public SelectStartPointScreen()
    {
        title = (Texture)Resources.Load("UI/TitleStart");
        titleRect.width = (float)title.width;
        titleRect.height = (float)title.height;

        background = (Texture)Resources.Load("UI/Background");
        bgRect.width = (float)background.width;
        bgRect.height = (float)background.height;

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
        scrollStyle.fixedWidth = 8;

        thumbStyle.normal.background = (Texture2D)scrollThumb;
        thumbStyle.hover.background = (Texture2D)scrollThumb;
        thumbStyle.fixedWidth = 8;

        // Only the width is derived here. The height stays at the initial 180, so the list scrolls
        // once the buttons exceed it.
        areaRect.width = buttonRect.width + 30;
    }

    public List<PlayerStartPoint> GetStartPoints()
    {
        list.Clear();

        // In the scene at build index 0, the list is left empty and no search is made.
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            PlayerStartPoint[] temp = (PlayerStartPoint[])UnityEngine.Object.FindObjectsOfType(typeof(PlayerStartPoint));

            // Ordered by the GameObject name, while the buttons show the Name property. The
            // visible labels follow that object-name order.
            list = new List<PlayerStartPoint>(temp).OrderBy(PlayerStartPoint => PlayerStartPoint.name).ToList();
        }

        return list;
    }

    public void AddCallback(Action<Vector3, Quaternion> a)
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
        // The background is stretched to the whole screen each frame, which overrides the texture
        // size set in the constructor.
        bgRect.width = (float)Screen.width;
        bgRect.height = (float)Screen.height;

        GUI.DrawTexture(bgRect, background);

        GUI.contentColor = Color.white;
        GUI.DrawTexture(titleRect, title);

        // These assignments change the shared GUI.skin, so later GUI drawn with that skin also
        // uses these scrollbar styles.
        GUI.skin.verticalScrollbar = scrollStyle;
        GUI.skin.verticalScrollbarThumb = thumbStyle;

        center.x = Screen.width * 0.5f;
        center.y = Screen.height * 0.5f;

        areaRect.x = center.x - (areaRect.width * 0.5f);
        areaRect.y = center.y - (areaRect.height * 0.5f);

        GUILayout.BeginArea(areaRect);
        scroll = GUILayout.BeginScrollView(scroll, false, true);

        GUILayout.BeginVertical();

        for (int i = 0; i < list.Count; i++)
        {
            PlayerStartPoint point = list[i];

            string label = point.Name;

            // Each button's text is drawn in black, then the colour is reset so nothing after the
            // loop inherits it.
            GUI.contentColor = color;

            if (GUILayout.Button(label, buttonStyle))
            {
                callback(point.transform.position, point.transform.rotation);
                // Clearing inside the loop works only because the loop breaks immediately. No
                // buttons show until GetStartPoints is called again.
                list.Clear();
                break;
            }

            GUI.contentColor = Color.white;
        }

        GUILayout.EndVertical();

        GUILayout.EndScrollView();
        GUILayout.EndArea();

        GUI.contentColor = Color.white;
    }
}
