/*
 * Holds the tag id and a no-argument close action supplied by the ribbon screen. Its constructor
 * sets up a label-textured button style and background size, and Draw renders nothing.
 */
using System;
using UnityEngine;

public class TagScreen : IScreen
{
	private Rect labelRect = new Rect(0f, 0f, 150f, 35f);

	private GUIStyle style = new GUIStyle();

	private Rect buttonRect = new Rect(0f, 0f, 0f, 0f);

	private GUIStyle buttonStyle = new GUIStyle();

	private Texture buttonNormal;

	private Texture buttonOver;

	private Rect bgRect = new Rect(0f, 0f, 0f, 0f);

	private Texture background;

	private Action callback;

	private int tagId;

	public TagScreen()
	{
		buttonNormal = Resources.Load("UI/Label") as Texture;
		buttonOver = Resources.Load("UI/LabelOver") as Texture;
		// The button size matches the label texture's pixel size.
		buttonRect.width = buttonNormal.width;
		buttonRect.height = buttonNormal.height;
		buttonStyle.padding = new RectOffset(20, 10, 5, 5);
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.normal.background = buttonNormal as Texture2D;
		buttonStyle.hover.background = buttonOver as Texture2D;
		background = Resources.Load("UI/Background") as Texture;
		bgRect.width = background.width;
		bgRect.height = background.height;
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
	}

	/// <summary>
	/// Set by TagRibbonScreen.SetPatient for every patient, and again by GetTagData for positive
	/// ids.
	/// </summary>
	public void SetTagId(int id)
	{
		tagId = id;
	}

	public void AddCallback(Action a)
	{
		// Only one action is kept, so a later call replaces the earlier one.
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
	}
}
