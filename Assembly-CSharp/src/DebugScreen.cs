/*
 * Shows a scrolling list of coloured text lines in the bottom-right corner of the screen. AddItem
 * appends to two parallel lists, one of text and one of colour, that stay index-aligned. It also
 * pushes the scroll offset down so the newest line comes into view. Draw lays the lines out with
 * GUILayout inside a fixed 300x160 area. AddCallback invokes the given action as soon as it is
 * stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugScreen : IScreen
{
	private Action callback;
	private List<string> list = new List<string>();
	private List<Color> colors = new List<Color>();
	private Vector2 scroll = Vector2.zero;
	private Font regularFont;
	private GUIStyle regularStyle;
	private Texture scrollTrack;
	private Texture scrollThumb;
	
	private Rect areaRect = new Rect(0, 0, 300, 160);
	private Vector2 pos = Vector2.zero;
	
	private GUIStyle scrollStyle = new GUIStyle();
	private GUIStyle thumbStyle = new GUIStyle();
	
	public DebugScreen()
	{
		regularFont = Resources.Load("Fonts/corbel") as Font;
		regularStyle = new GUIStyle();
		regularStyle.font = regularFont;
		regularStyle.alignment = TextAnchor.UpperLeft;
		regularStyle.normal.textColor = Color.white;
regularStyle.wordWrap = true;
regularStyle.margin = new RectOffset(5, 5, 0, 5);
		
		scrollTrack = Resources.Load("UI/ScrollbarTrack") as Texture;
		scrollThumb = Resources.Load("UI/ScrollbarThumb") as Texture;
		scrollStyle.normal.background = scrollTrack as Texture2D;
		scrollStyle.hover.background = scrollTrack as Texture2D;
		scrollStyle.fixedWidth = 8;
		thumbStyle.normal.background = scrollThumb as Texture2D;
		thumbStyle.hover.background = scrollThumb as Texture2D;
		thumbStyle.fixedWidth = 8;
	}
	
	public void AddCallback(Action a)
	{
		this.callback = a;
		callback();
	}
	
	/// <summary>
	/// Text and colour must be added together, because Draw indexes both lists by the same
	/// position.
	/// </summary>
	public void AddItem(string str, Color c)
	{
list.Add(str);
colors.Add (c);
scroll.y += 999f;
	}
	
	public void OnScreenActivate()
	{
	}
	
	public void OnScreenDeactivate()
	{
	}
	
	public void Draw()
	{
		GUI.contentColor = Color.white;
		
		// Assigns the scrollbar styles on the shared GUI.skin, so they stay in effect for later
		// GUI drawing as well.
		GUI.skin.verticalScrollbar = scrollStyle;
		GUI.skin.verticalScrollbarThumb = thumbStyle;
		pos.x = Screen.width;
		pos.y = Screen.height;
		// Keeps a 20 px margin from the right and bottom edges, whatever the screen size.
		areaRect.x = pos.x - (areaRect.width + 20);
		areaRect.y = pos.y - (areaRect.height + 20);
		
		GUILayout.BeginArea(areaRect);
		scroll = GUILayout.BeginScrollView(scroll, false, true);
		GUILayout.BeginVertical();
		for (int i = list.Count, j = 0; j < i; j++) {
			// Each label gets its own colour. contentColor is reset to white afterwards so later
			// GUI drawing is not tinted.
			GUI.contentColor = colors[j];	
			GUILayout.Label(list[j], regularStyle);
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		GUI.contentColor = Color.white;
	}
}
