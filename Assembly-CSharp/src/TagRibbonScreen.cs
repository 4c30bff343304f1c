/*
 * Draws a 350-pixel panel along the right edge of the screen with the selected patient's name and
 * presentation text in a scroll box, plus "Pick Up Patient" and "Close" buttons under it.
 * SetPatient has to run before Draw, because Draw reads the patient. AddCallback supplies the
 * string-command receiver that both buttons and the nested TagScreen's close action report to. A
 * click sets the static pickedup flag, and the end of the same Draw turns it into TAGVAR = 2 and
 * clears it. An optional child screen, swapped in by ChangeScreen, is drawn after the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagRibbonScreen : IScreen
{
	private Rect bgRect = new Rect(0f, 0f, 0f, 0f);

	private Rect buttonRect = new Rect(0f, 0f, 0f, 0f);

	private Texture bg;

	private Texture buttonNormal;

	private Texture buttonOver;

	private GUIStyle buttonStyle = new GUIStyle();

	private GUIStyle buttonStyle1 = new GUIStyle();

	private GUIStyle buttonStyle2 = new GUIStyle();

	private Texture textArea;

	private Rect textRect = new Rect(0f, 0f, 300f, 200f);

	private Rect viewRect = new Rect(0f, 0f, 280f, 3000f);

	private Rect buttonGroup = new Rect(0f, 0f, 300f, 400f);

	private Rect rightGroup = new Rect(0f, 0f, 350f, 0f);

	private GUIStyle rightStyle = new GUIStyle();

	private string info = "";

	private GUIStyle infoStyle = new GUIStyle();

	public Vector2 scroll = Vector2.zero;

	private GUIStyle scrollStyle = new GUIStyle();

	private Texture scrollTrack;

	private Texture scrollThumb;

	private GUIStyle thumbStyle = new GUIStyle();

	/// <summary>
	/// Static, so shared by every instance; Draw sets it to 2 once a pick-up or a tagged close has
	/// been clicked.
	/// </summary>
	public static int TAGVAR;

	public static int bodytag;

	/// <summary>
	/// One-frame flag: set by button clicks and cleared at the end of the same Draw call.
	/// </summary>
	public static int pickedup;

	private System.Action<string> callback;

	private PatientBase patient;

	private int tagId;

	private IScreen screen;

	private TagScreen tagScreen;

	public TagRibbonScreen()
	{
		bg = Resources.Load("UI/Background") as Texture;
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		// The button size comes from the label texture, so a failed load of "UI/Label" makes this
		// access throw.
		buttonRect.width = buttonNormal.width;
		buttonRect.height = buttonNormal.height;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = buttonNormal as Texture2D;
		buttonStyle.hover.background = buttonOver as Texture2D;
		buttonStyle1.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle1.alignment = TextAnchor.MiddleLeft;
		buttonStyle1.normal.background = buttonNormal as Texture2D;
		buttonStyle1.hover.background = buttonOver as Texture2D;
		buttonStyle1.normal.textColor = Color.black;
		buttonStyle1.hover.textColor = Color.black;
		buttonStyle2.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle2.alignment = TextAnchor.MiddleLeft;
		buttonStyle2.normal.background = buttonNormal as Texture2D;
		// Hover uses the normal texture and the text stays gray, so this style gives no hover
		// feedback.
		buttonStyle2.hover.background = buttonNormal as Texture2D;
		buttonStyle2.normal.textColor = Color.gray;
		buttonStyle2.hover.textColor = Color.gray;
		textArea = Resources.Load("UI/TextArea") as Texture;
		infoStyle.padding = new RectOffset(15, 15, 15, 0);
		infoStyle.wordWrap = true;
		// Ten pixels wider than the text-area texture, so the label slightly overhangs its
		// background.
		infoStyle.fixedWidth = textArea.width + 10;
		infoStyle.normal.background = textArea as Texture2D;
		scrollTrack = Resources.Load("UI/ScrollbarTrack") as Texture;
		scrollThumb = Resources.Load("UI/ScrollbarThumb") as Texture;
		scrollStyle.normal.background = scrollTrack as Texture2D;
		scrollStyle.hover.background = scrollTrack as Texture2D;
		scrollStyle.fixedWidth = 8f;
		thumbStyle.normal.background = scrollThumb as Texture2D;
		thumbStyle.hover.background = scrollThumb as Texture2D;
		thumbStyle.fixedWidth = 8f;
		tagScreen = new TagScreen();
		rightStyle.padding = new RectOffset(5, 5, 5, 5);
	}

	public void AddCallback(System.Action<string> a)
	{
		callback = a;
		// The TagScreen's close is routed through OnCloseTag, so both close paths reach the same
		// string callback with CLOSE.
		tagScreen.AddCallback(OnCloseTag);
	}

	public void OnCloseTag()
	{
		callback.Invoke(TagRibbonCommands.CLOSE);
	}

	public void SetPatient(PatientBase p)
	{
		patient = p;
		info = patient.DialogName + "\n" + patient.DialogPresentation2;
		// Names ending in ")" lose their last three characters, e.g. "Casualty (M)" is shown as
		// "Casualty ".
		if (patient.DialogName.Substring(patient.DialogName.Length - 1, 1) == ")")
		{
			info = patient.DialogName.Substring(0, patient.DialogName.Length - 3) + "\n" + patient.DialogPresentation2;
		}
		tagId = patient.TagId;
		// The tag id is passed on every time; GetTagData also records a positive id in the static
		// bodytag.
		tagScreen.SetTagId(tagId);
		if (tagId > 0)
		{
			GetTagData(tagId);
		}
	}

	public void OnScreenActivate()
	{
	}

	public void OnScreenDeactivate()
	{
	}

	public void Draw()
	{
		// This always works out to 350, and x pins the strip to the right edge whatever the screen
		// size.
		bgRect.width = Screen.width - (Screen.width - 350);
		bgRect.height = Screen.height;
		bgRect.x = Screen.width - 350;
		GUI.DrawTexture(bgRect, bg);
		rightGroup.height = Screen.height;
		// With a width of 350, x is Screen.width - 355, which inset the group 5 pixels from the
		// edge.
		rightGroup.x = Screen.width - (rightGroup.width + 5f);
		GUI.BeginGroup(rightGroup, rightStyle);
		textRect.x = 20f;
		textRect.y = 40f;
		// These assignments replace the shared skin's scrollbar styles, so GUI drawn later in the
		// frame uses them too.
		GUI.skin.verticalScrollbar = scrollStyle;
		GUI.skin.verticalScrollbarThumb = thumbStyle;
		// The 3000-high view inside the 200-high box gives the long text room to scroll, and the
		// vertical bar is always shown.
		scroll = GUI.BeginScrollView(textRect, scroll, viewRect, false, true);
		GUI.Label(viewRect, info, infoStyle);
		GUI.EndScrollView();
		// 40 + (200 + 10) + 10 places the buttons at y = 260 within the right group.
		buttonGroup.y = textRect.y + (textRect.height + 10f) + 10f;
		GUI.BeginGroup(buttonGroup);
		buttonRect.x = 20f;
		buttonStyle = buttonStyle1;
		buttonRect.y = (buttonRect.height + 3f) * 0f;
		if (GUI.Button(buttonRect, "Pick Up Patient", buttonStyle))
		{
			callback.Invoke(TagRibbonCommands.PICKUP);
			pickedup = 1;
		}
		if (tagId > 0 || Global.tagtype != 0 || patient.InstructorTriageLevel == "WHITE")
		{
			buttonStyle = buttonStyle2;
			buttonStyle.normal.textColor = Color.gray;
		}
		if (tagId <= 0)
		{
			buttonStyle = buttonStyle1;
			// The button sits eight button-heights down: a 40-pixel label puts it at y = 320
			// inside the 400-high group.
			buttonRect.y = buttonRect.height * 8f;
			if (GUI.Button(buttonRect, "Close", buttonStyle) && tagId <= 0)
			{
				callback.Invoke(TagRibbonCommands.CLOSE);
			}
		}
		else
		{
			buttonStyle = buttonStyle1;
			buttonRect.y = buttonRect.height * 8f;
			if (GUI.Button(buttonRect, "Close", buttonStyle))
			{
				callback.Invoke(TagRibbonCommands.CLOSE);
				pickedup = 1;
			}
		}
		GUI.EndGroup();
		GUI.EndGroup();
		// Drawn after both groups are closed, so the child screen uses full-screen coordinates and
		// sits on top.
		if (screen != null)
		{
			screen.Draw();
		}
		if (pickedup == 1)
		{
			TAGVAR = 2;
			pickedup = 0;
		}
	}

	private void GetTagData(int id)
	{
		tagScreen.SetTagId(id);
		bodytag = id;
	}

	private void OnGetTagData(Dictionary<string, string> d)
	{
		Global.ShowMessage("Tag data success.");
		ChangeScreen(tagScreen);
	}

	/// <summary>
	/// The old screen is deactivated before the new one is activated, and null clears the child
	/// screen.
	/// </summary>
	private void ChangeScreen(IScreen _Screen)
	{
		if (screen != null)
		{
			screen.OnScreenDeactivate();
		}
		screen = _Screen;
		if (screen != null)
		{
			screen.OnScreenActivate();
		}
	}
}
