using UnityEngine;

/// <summary>This component allows you to set the painter brush color.
/// This component is useful when creating things like paint guns that can switch colors.</summary>
public class P3D_PainterColor : MonoBehaviour
{
	/// <summary>The Painter component you want to change.</summary>
	[Tooltip("The Painter component you want to change")]
	public P3D_Painter Target;

	/// <summary>The color you want to paint the target.</summary>
	[Tooltip("The color you want to paint the target")]
	public Color Color = Color.white;

	/// <summary>
	/// Writes straight into the target's Brush, so every later paint from that painter uses this
	/// colour.
	/// </summary>
	public void ChangeColor()
	{
		if (Target != null)
		{
			var brush = Target.Brush;

			// With no brush assigned the call quietly does nothing.
			if (brush != null)
			{
				brush.Color = Color;
			}
		}
	}
}
