/*
 * Lists player names with their ids as buttons in a centred scroll area and lets the user claim a
 * name no connected user already holds. For each entry, Draw asks GetIsPlayerActive, which scans
 * the SmartFoxServer user manager for a user whose "name" variable matches after trimming.
 * Matching names are greyed and cannot be picked. Picking a free name passes the name and id to
 * the callback and then empties the list, so AddIdAndName must refill it before the screen offers
 * choices again.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using System.Collections.Generic;

public class SelectPlayerScreen : IScreen {

	private System.Action <string, int> callback = null;

	/// <summary>
	/// Maps each id to its player name; iteration order decides the order of the buttons.
	/// </summary>
	private Dictionary<int, string> list = new Dictionary<int, string>();
	private SFSUserManager userManager = null;
	private bool isPlayerActive = false;

	private Texture buttonNormal = null;
	private Texture buttonOver = null;
	private Texture scrollTrack = null;
	private Texture scrollThumb = null;

	private Texture title = null;
	private Rect titleRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);

	private Vector2 scroll = Vector2.zero;
	private Rect areaRect = new Rect(0.0f, 0.0f, 300.0f, 180.0f);
	private Vector2 center = Vector2.zero;
	private Color color = Color.clear;

	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle scrollStyle = new GUIStyle();
	private GUIStyle thumbStyle = new GUIStyle();

	public SelectPlayerScreen () {

		// assets
		Texture t = Resources.Load("UI/TitlePlayer") as Texture;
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
		buttonStyle.fixedWidth = buttonRect.width;
		buttonStyle.fixedHeight = buttonRect.height;

		scrollTrack = Resources.Load("UI/ScrollbarTrack") as Texture;
		scrollThumb = Resources.Load("UI/ScrollbarThumb") as Texture;
		scrollStyle.normal.background = (Texture2D)scrollTrack;
		scrollStyle.hover.background = (Texture2D)scrollTrack;
		// This screen uses a wider 26 px track with a 24 by 60 px thumb.
		scrollStyle.fixedWidth = 26.0f;
		thumbStyle.normal.background = (Texture2D)scrollThumb;
		thumbStyle.hover.background = (Texture2D)scrollThumb;
		thumbStyle.fixedWidth = 24.0f;
		thumbStyle.fixedHeight = 60.0f;

		areaRect.width = buttonRect.width + 30.0f;
	}

	public void AddIdAndName (int id, string name) {

		// Dictionary.Add throws if the id is already present, so each id may be added only once.
		list.Add(id, name);
	}

	public void AddCallback (System.Action <string, int> a) {
		callback = a;
	}

	public void OnScreenActivate () {
	}

	public void OnScreenDeactivate () {
	}

	public void Draw () {

		GUI.DrawTexture(titleRect, title);
		GUI.contentColor = Color.white;
		GUI.skin.verticalScrollbar = scrollStyle;
		GUI.skin.verticalScrollbarThumb = thumbStyle;

		center.x = (float)Screen.width * 0.5f;
		center.y = (float)Screen.height * 0.5f;
		areaRect.x = center.x - (areaRect.width * 0.5f);
		areaRect.y = center.y - (areaRect.height * 0.5f);
		GUILayout.BeginArea(areaRect);
		scroll = GUILayout.BeginScrollView(scroll, false, true);

		GUILayout.BeginVertical();
		foreach (KeyValuePair<int, string> kvp in list) {

			int id = kvp.Key;
			string name = kvp.Value;

			// The check runs for every entry on every frame, so its cost grows with entries times
			// connected users.
			isPlayerActive = GetIsPlayerActive(name);

			if (!isPlayerActive) {
				color = Color.black;
			}
			else {
				color = new Color(.8f, .8f, .8f, .8f);
			}
			buttonStyle.normal.textColor = color;
			buttonStyle.hover.textColor = color;
			// Taken names are still drawn and show hover, but the trailing test blocks the click.
			if (GUILayout.Button(name, buttonStyle) && !isPlayerActive) {

				callback(name, id);
				// The break is needed because clearing the dictionary during foreach would make
				// the next step of the loop throw.
				list.Clear();
				break;
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		GUI.contentColor = Color.white;
	}

	private bool GetIsPlayerActive (string playerName) {

		userManager = (SFSUserManager)Global.SFS.UserManager;
		List <User> users = userManager.GetUserList();
		bool active = false;
		for (int i = 0, len = users.Count; i < len; i++) {

			SFSUserVariable name = (SFSUserVariable)users[i].GetVariable("name");
			// Users without a "name" variable are skipped, and both sides are trimmed, so "Alpha "
			// matches "Alpha".
			if (name != null && name.GetStringValue().Trim() == playerName.Trim()) {
				active = true;
				break;
			}
		}
		return active;
	}
}
