/*
 * Shows a short message on a 200×65 background centred just below the middle of the screen, fading
 * it in from transparent toward white.
 */
using UnityEngine;

public class TarpInfoScreen : IScreen
{
	private Rect bgRect = new Rect(0f, 0f, 200f, 65f);

	private Texture bg;

	private string info = "";

	private Color color = Color.clear;

	private GUIStyle style = new GUIStyle();

	public TarpInfoScreen()
	{
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
		bg = Resources.Load("UI/Background") as Texture;
	}

	public void Update()
	{
		// Closes about 8/60 ≈ 13% of the gap each frame at 60 fps; it only fades when called every
		// frame.
		color = Color.Lerp(color, Color.white, 8f * Time.deltaTime);
	}

	public void ShowInfo(string str)
	{
		info = str;
	}

	public void Reset()
	{
		// Returns the tint to transparent so the next message fades in again.
		info = "";
		color = Color.clear;
	}

	public void OnScreenActivate()
	{
	}

	public void OnScreenDeactivate()
	{
	}

	public void Draw()
	{
		GUI.color = color;
		GUI.contentColor = color;
		bgRect.x = (float)Screen.width * 0.5f - bgRect.width * 0.5f;
		bgRect.y = (float)Screen.height * 0.5f + 45f;
		GUI.DrawTexture(bgRect, bg);
		GUI.Label(bgRect, info, style);
		// Restores the global tint so later GUI calls are not faded.
		GUI.color = Color.white;
		GUI.contentColor = Color.white;
	}
}
