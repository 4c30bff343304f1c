/*
 * Stores a player through ShowInfo and fades a colour from clear toward white in Update, with
 * Reset returning it to clear. Draw renders nothing, so neither the player nor the fade is shown.
 */
using UnityEngine;

public class PlayerInfoScreen : IScreen
{
	private Rect bgRect;
	private Texture bg;
	
	private Player player;
	
	private Rect nameRect      = new Rect(0,0,100,30);
	private Rect injuredRect   = new Rect(0,0,100,30);
	private Rect saveRect      = new Rect(0,0,160,30);
	private Rect labelRect     = new Rect(0,0,35,30);

	private Color color         = Color.clear;
	
	private GUIStyle style = new GUIStyle();
	
	
	public PlayerInfoScreen()
	{
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
		style.fontSize = Global.fontSize;

		bg = Resources.Load("UI/Background") as Texture;
	}
	
    public void Update()
    {
		// At 60 fps the step is about 0.133, so after 30 frames (≈0.5 s) the colour is within
		// about 1.4% of white; Lerp clamps, so a large frame time jumps straight to white.
		color = Color.Lerp(color, Color.white, 8*Time.deltaTime);
    }
	
	public void ShowInfo( Player p )
	{
		player = p;
	}
	
	public void Reset()
	{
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
    }
}
