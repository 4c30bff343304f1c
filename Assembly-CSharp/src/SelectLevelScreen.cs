/*
 * Draws a centred, vertically scrolling list of level buttons under a title. Each level has its
 * own Global flag. When the flag is set, the button shows black text, and a click stores its
 * Global.LEVEL value in Global.LevelSelect and passes the same value to the callback set by
 * AddCallback. When the flag is not set, the button is drawn in translucent grey and clicks do
 * nothing. Draw assigns the scrollbar styles to the active skin, so they remain in place for any
 * GUI code drawn after it.
 */
using UnityEngine;

public class SelectLevelScreen : IScreen {

	/// <summary>
	/// Called with the chosen level's Global.LEVEL value; it must be set before any enabled level
	/// is clicked.
	/// </summary>
	private System.Action <int> callback = null;

	private Texture buttonNormal = null;
	private Texture buttonOver = null;
	private Texture scrollTrack = null;
	private Texture scrollThumb = null;

	private Texture title = null;
	private Rect titleRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Immediate-mode GUI keeps no scroll state of its own, so the position returned each frame is
	/// kept here and fed back on the next Draw.
	/// </summary>
	private Vector2 scroll = Vector2.zero;
	/// <summary>
	/// Only the 180 px height is kept; the constructor resets the width and Draw recomputes x and y
	/// every frame.
	/// </summary>
	private Rect areaRect = new Rect(0.0f, 0.0f, 300.0f, 180.0f);
	private Vector2 center = Vector2.zero;
	/// <summary>
	/// One colour is reused across the buttons; it is reassigned before each one.
	/// </summary>
	private Color color = Color.clear;

	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle scrollStyle = new GUIStyle();
	private GUIStyle thumbStyle = new GUIStyle();

	public SelectLevelScreen () {

		// assets
		Texture t = Resources.Load("UI/TitleLevel") as Texture;
		title = t;
		titleRect.width = (float)t.width;
		titleRect.height = (float)t.height;

		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		buttonRect.width = (float)buttonNormal.width;
		buttonRect.height = (float)buttonNormal.height;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.margin = new RectOffset(0, 5, 4, 4);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = (Texture2D)buttonNormal;
		buttonStyle.hover.background = (Texture2D)buttonOver;
		// Fixed sizes make every button match the label texture, whatever the length of its text.
		buttonStyle.fixedWidth = buttonRect.width;
		buttonStyle.fixedHeight = buttonRect.height;

		scrollTrack = Resources.Load("UI/ScrollbarTrack") as Texture;
		scrollThumb = Resources.Load("UI/ScrollbarThumb") as Texture;
		scrollStyle.normal.background = (Texture2D)scrollTrack;
                scrollStyle.hover.background = (Texture2D)scrollTrack;
                // The track is 15 px wide, and the thumb below uses the same width.
                scrollStyle.fixedWidth = 15.0f;
		thumbStyle.normal.background = (Texture2D)scrollThumb;
		thumbStyle.hover.background = (Texture2D)scrollThumb;
		thumbStyle.fixedWidth = 15.0f;

		// The extra 30 px leaves room for the 15 px scrollbar and the button margins beside the
		// label width.
		areaRect.width = buttonRect.width + 30.0f;
	}

	public void AddCallback (System.Action <int> a) {
		callback = a;
	}

	public void OnScreenActivate () {
	}

	public void OnScreenDeactivate () {
	}

	public void Draw () {


		// The title is drawn at the screen's top-left corner, because titleRect keeps x and y at
		// 0.
		GUI.DrawTexture(titleRect, title);
		GUI.contentColor = Color.white;
		GUI.skin.verticalScrollbar = scrollStyle;
		GUI.skin.verticalScrollbarThumb = thumbStyle;

		center.x = (float)Screen.width * 0.5f;
		center.y = (float)Screen.height * 0.5f;
		areaRect.x = center.x - (areaRect.width * 0.5f);
		areaRect.y = center.y - (areaRect.height * 0.5f);
		GUILayout.BeginArea(areaRect);
		// The arguments keep the horizontal scrollbar hidden unless needed and always show the
		// vertical one.
		scroll = GUILayout.BeginScrollView(scroll, false, true);

		GUILayout.BeginVertical();

		// metra
		if (Global.Metra) {
			// Black marks an enabled level, and translucent grey a disabled one.
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		// The button is drawn before the flag is tested, so a disabled level still appears and
		// reacts to hover, but its click is ignored.
		if (GUILayout.Button("Metra", buttonStyle) && Global.Metra) {

			// The global is written before the callback runs, so the callback can already read the
			// new level.
			Global.LevelSelect = (int)Global.LEVEL.METRA;
			callback((int)Global.LEVEL.METRA);
		}

		// unf campus
		if (Global.UNF_Campus) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("UNF Campus", buttonStyle) && Global.UNF_Campus) {

			Global.LevelSelect = (int)Global.LEVEL.UNF_CAMPUS;
			callback((int)Global.LEVEL.UNF_CAMPUS);
		}

		// cruiseship
		if (Global.CruiseShip) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Cruiseship", buttonStyle) && Global.CruiseShip) {

			Global.LevelSelect = (int)Global.LEVEL.CRUISE_SHIP;
			callback((int)Global.LEVEL.CRUISE_SHIP);
		}

		// wildwood
		if (Global.Wildwood) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Wildwood", buttonStyle) && Global.Wildwood) {

			Global.LevelSelect = (int)Global.LEVEL.WILDWOOD;
			callback((int)Global.LEVEL.WILDWOOD);
		}

		// villages
		if (Global.Villages) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("The Villages", buttonStyle) && Global.Villages) {

			Global.LevelSelect = (int)Global.LEVEL.VILLAGES;
			callback((int)Global.LEVEL.VILLAGES);
		}

		// airport
		if (Global.Airport) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Airport", buttonStyle) && Global.Airport) {

			Global.LevelSelect = (int)Global.LEVEL.AIRPORT;
			callback((int)Global.LEVEL.AIRPORT);
		}

		// mall
		if (Global.Mall) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Mall", buttonStyle) && Global.Mall) {

			Global.LevelSelect = (int)Global.LEVEL.MALL;
			callback((int)Global.LEVEL.MALL);
		}

		// Jewish Community Ctr
		if (Global.JewishCommunityCtr) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Jewish Community Ctr", buttonStyle) && Global.JewishCommunityCtr) {

			Global.LevelSelect = (int)Global.LEVEL.JEWISH_COMMUNITY_CENTER;
			callback((int)Global.LEVEL.JEWISH_COMMUNITY_CENTER);
		}

		// commuter rail
		if (Global.CommuterRail) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Commuter Rail", buttonStyle) && Global.CommuterRail) {
			// This button repeats the same pattern: flag, colour, button, then the global is
			// stored and the callback is called.
			Global.LevelSelect = (int)Global.LEVEL.COMMUTER_RAIL;
			callback((int)Global.LEVEL.COMMUTER_RAIL);
		}

		// courthouse
		if (Global.Courthouse) {
			color = Color.black;
		}
		else {
			color = new Color(.8f, .8f, .8f, .8f);
		}
		buttonStyle.normal.textColor = color;
		buttonStyle.hover.textColor = color;
		if (GUILayout.Button("Courthouse", buttonStyle) && Global.Courthouse) {

			Global.LevelSelect = (int)Global.LEVEL.COURTHOUSE;
			callback((int)Global.LEVEL.COURTHOUSE);
		}

		// The End calls close the vertical group, scroll view and area in reverse order of the
		// Begin calls; a mismatch breaks the GUI layout.
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		// The content colour is reset so that GUI code drawn later starts from white.
		GUI.contentColor = Color.white;
	}
}
