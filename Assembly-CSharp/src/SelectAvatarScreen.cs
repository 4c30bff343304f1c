/*
 * Shows a row of 3D avatar models in the scene and an immediate-mode GUI strip with left and right
 * arrows and a Select button for choosing one. SetAvatars spawns the prefabs spaced along x.
 * Update eases each model toward its start position plus one shared offset. Draw shifts that
 * offset by one spacing step per arrow click, so the chosen model slides into the place the first
 * one started in. Select maps the index to a player type and hands both to the character-select
 * callback. RemoveAvatars destroys the models and clears their positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectAvatarScreen : IScreen {

	private System.Action <int> callback = null;
	/// <summary>
	/// Receives the avatar index and the mapped player type when Select is pressed; it must be set
	/// through AddCharacterSelectCallback before then, because Draw calls it directly.
	/// </summary>
	private System.Action <int, int> characterSelectCallback = null;
	private Texture buttonNormal = null;
	private Texture buttonOver = null;

	private Texture leftNormal = null;
	private Texture leftOver = null;
	private Texture rightNormal = null;
	private Texture rightOver = null;
	private Camera avatarCam = null;
	/// <summary>
	/// Index of the avatar now in the centre slot; arrow clicks clamp it to the range 0 to
	/// avatars.Count - 1.
	/// </summary>
	private int avatarIndex = 0;
	private int playerType = 0;

	// positioning
	private Vector2 center = Vector2.zero;
	/// <summary>
	/// Only the size is fixed here; Draw recomputes x and y every frame to centre the strip and
	/// keep it 20 px above the screen bottom.
	/// </summary>
	private Rect groupRect = new Rect(0.0f, 0.0f, 500.0f, 60.0f);
	private Rect buttonRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private Rect arrowRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);

	// styling
	private GUIStyle buttonStyle = new GUIStyle();
	private GUIStyle leftStyle = new GUIStyle();
	private GUIStyle rightStyle = new GUIStyle();

	// styling arrows
	private GUIStyle leftStyle1 = new GUIStyle();
	private GUIStyle rightStyle1 = new GUIStyle();
	private GUIStyle leftStyle2 = new GUIStyle();
	private GUIStyle rightStyle2 = new GUIStyle();

	// avatars
	private List <GameObject> avatars = new List <GameObject>();
	private Vector3 avatarPos = Vector3.zero;
	/// <summary>
	/// Distance in world units between neighbouring avatars, and also the step the offset moves per
	/// arrow click.
	/// </summary>
	private float spacing = 8.0f;
	private List <Vector3> startPositions = new List <Vector3>();
	/// <summary>
	/// Shared x offset added to every start position; Draw keeps it between -(spacing * (count -
	/// 1)) and 0.
	/// </summary>
	private Vector3 move = Vector3.zero;
	private Texture title = null;
	private Rect titleRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public SelectAvatarScreen () {

		// Rect sizes come from the loaded textures; if a resource is missing, the as cast yields
		// null and reading its width throws.
		Texture t = Resources.Load("UI/TitleAvatar") as Texture;
		title = t;
		titleRect.width = (float)t.width;
		titleRect.height = (float)t.height;
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		buttonRect.width = (float)buttonNormal.width;
		buttonRect.height = (float)buttonNormal.height;

		leftNormal = Resources.Load("UI/ArrowLeft") as Texture;
		leftOver = Resources.Load("UI/ArrowLeftOver") as Texture;
		rightNormal = Resources.Load("UI/ArrowRight") as Texture;
		rightOver = Resources.Load("UI/ArrowRightOver") as Texture;
		arrowRect.width = (float)leftNormal.width;
		arrowRect.height = (float)leftNormal.height;

		buttonStyle.padding = new RectOffset(15, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleCenter;
		buttonStyle.normal.background = (Texture2D)buttonNormal;
		buttonStyle.hover.background = (Texture2D)buttonOver;
		leftStyle.normal.background = (Texture2D)leftNormal;
		leftStyle.hover.background = (Texture2D)leftOver;
		leftStyle1.normal.background = (Texture2D)leftNormal;
		leftStyle1.hover.background = (Texture2D)leftOver;
		// The second styles reuse the normal arrow texture on hover, so an arrow at the end of the
		// row shows no hover feedback.
		leftStyle2.normal.background = (Texture2D)leftNormal;
		leftStyle2.hover.background = (Texture2D)leftNormal;
		rightStyle.normal.background = (Texture2D)rightNormal;
		rightStyle.hover.background = (Texture2D)rightOver;
		rightStyle1.normal.background = (Texture2D)rightNormal;
		rightStyle1.hover.background = (Texture2D)rightOver;
		rightStyle2.normal.background = (Texture2D)rightNormal;
		rightStyle2.hover.background = (Texture2D)rightNormal;
	}

	public void SetAvatars (GameObject[] prefabs) {

		// An empty array leaves the lists unchanged; otherwise the models are appended, and index
		// i in avatars always matches index i in startPositions.
		if (prefabs.Length == 0) return;

		for (int i = 0; i < prefabs.Length; i++) {

			// The model at index i starts at x = i * 8, for example x = 16 for the third prefab; y
			// and z stay 0.
			avatarPos.x = (float)i * spacing;
			startPositions.Add(avatarPos);
			// Every model is turned 150 degrees about the vertical axis.
			Quaternion q = Quaternion.Euler(0.0f, 150.0f, 0.0f);
			GameObject avatar = (GameObject)Object.Instantiate(prefabs[i], avatarPos, q);
			avatars.Add(avatar);
		}
	}

	public void RemoveAvatars () {

		for (int i = 0, len = avatars.Count; i < len; i++) {
			Object.Destroy(avatars[i]);
		}
		avatars.Clear();
		startPositions.Clear();
	}

	public void Update () {

		// animation

		for (int i = avatars.Count, j = 0; j < i; j++) {

			GameObject g = avatars[j];
			// The target is the start slot shifted by the shared offset; for example, avatar 2
			// with move.x = -16 targets x = 0.
			Vector3 x = startPositions[j] + move;
			Vector3 s = g.transform.position;
			// Lerp with factor 6 * deltaTime closes a fixed share of the remaining gap each frame,
			// about a tenth at 60 fps, so models ease in instead of jumping.
			s = Vector3.Lerp(s, x, 6.0f * Time.deltaTime);
			g.transform.position = s;
		}
	}

	public void AddCallback (System.Action <int> a) {
		callback = a;
	}

	public void AddCharacterSelectCallback (System.Action <int, int> a) {
		characterSelectCallback = a;
	}

	public void OnScreenActivate () {
	}

	public void OnScreenDeactivate () {
	}

	public void Draw () {

		GUI.DrawTexture(titleRect, title);

		int len = avatars.Count;
		// With 4 avatars, min is -24, the offset that brings the last model (start x = 24) to x =
		// 0.
		float min = -(spacing * (float)(len - 1));
		float max = 0.0f;
		center.x = (float)Screen.width * 0.5f;
		center.y = (float)Screen.height * 0.5f;
		groupRect.x = center.x - (groupRect.width * 0.5f);
		groupRect.y = Screen.height - (groupRect.height + 20f);
		GUI.BeginGroup(groupRect);

		// left arrow
		arrowRect.x = 0.0f;
		arrowRect.y = 0.0f;
		// At the first avatar, the left arrow switches to the style without a hover change.
		if (avatarIndex <= 0) {
			leftStyle = leftStyle2;
		}
		else {
			leftStyle = leftStyle1;
		}
		if (GUI.Button(arrowRect, "", leftStyle)) {
			// Moving left raises the offset by one step, capped at 0 so the first model never
			// moves right of its start.
			avatarIndex--;
			if (avatarIndex <= 0) {
				avatarIndex = 0;
			}
			move.x += spacing;
			if (move.x >= max) move.x = max;
		}

		// right arrow
		arrowRect.x = groupRect.width - arrowRect.width;
		arrowRect.y = 0.0f;
		// At the last avatar, the right arrow switches to the style without a hover change.
		if (avatarIndex >= avatars.Count - 1) {
			rightStyle = rightStyle2;
		}
		else {
			rightStyle = rightStyle1;
		}
		if (GUI.Button(arrowRect, "", rightStyle)) {
			avatarIndex++;
			// With no avatars this clamp gives -1; the next left click brings the index back to 0.
			if (avatarIndex >= avatars.Count - 1) {
				avatarIndex = avatars.Count - 1;
			}
			move.x -= spacing;
			if (move.x <= min) move.x = min;
		}

		string rmbButton = "Select";
		// The Select button is centred inside the group, between the two arrows drawn at its
		// edges.
		buttonRect.x = (groupRect.width * 0.5f) - (buttonRect.width * 0.5f);
		buttonRect.y = 0.0f;
		if (GUI.Button(buttonRect, rmbButton, buttonStyle)) {

			// Several indices share one player type code, and any index above 12 gets the same
			// code as 12.
			switch (avatarIndex) {
				case 0:
					playerType = 2;
					break;
				case 1:
					playerType = 3;
					break;
				case 2:
					playerType = 2;
					break;
				case 3:
					playerType = 1;
					break;
				case 4:
					playerType = 7;
					break;
				case 5:
					playerType = 7;
					break;
				case 6:
					playerType = 7;
					break;
				case 7:
					playerType = 8;
					break;
				case 8:
					playerType = 8;
					break;
				case 9:
					playerType = 1;
					break;
				case 10:
					playerType = 7;
					break;
				case 11:
					playerType = 7;
					break;
				case 12:
					playerType = 9;
					break;
				default:
					playerType = 9;
					break;
			}
			characterSelectCallback(avatarIndex, (int)playerType);
		}

		GUI.EndGroup();
	}

	/// <summary>
	/// GetComponentsInChildren includes g itself but, by default, skips inactive children, so their
	/// renderers and colliders are left unchanged.
	/// </summary>
	public void SetVisible (GameObject g, bool visible) {

		Renderer[] renderers = g.GetComponentsInChildren<Renderer>();
		Collider[] colliders = g.GetComponentsInChildren<Collider>();

		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].enabled = visible;
		}
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].enabled = visible;
		}
	}
}
