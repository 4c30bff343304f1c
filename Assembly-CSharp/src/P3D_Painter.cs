using UnityEngine;

/// <summary>This component allows you to paint on a <b>P3D_Paintable</b> component.</summary>
public class P3D_Painter : MonoBehaviour
{
	/// <summary>The paintable texture groups you want to be able to paint.</summary>
	[Tooltip("The paintable texture groups you want to be able to paint")]
	public P3D_GroupMask GroupMask = -1;

	/// <summary>The minimum time between each paint in seconds. This is useful if you don't want to spam paint when calling this from OnCollision or other events (0 = unlimited).</summary>
	[Tooltip("The minimum time between each paint in seconds. This is useful if you don't want to spam paint when calling this from OnCollision or other events (0 = unlimited)")]
	public float Interval;

	/// <summary>Should the brush opacity fade if it's far from the hit origin?</summary>
	[Tooltip("Should the brush opacity fade if it's far from the hit origin?")]
	public bool FadeByDistance;

	/// <summary>The settings for the brush we will paint with.</summary>
	[Tooltip("The settings for the brush we will paint with")]
	public P3D_Brush Brush;

	/// <summary>
	/// Counts down every frame and is never clamped, so after a long idle it goes well below zero;
	/// a paint is allowed whenever it is zero or less.
	/// </summary>
	private float cooldown;

	public virtual void PaintAt(P3D_Point point)
	{
		if (point != null && point.Paintable != null && cooldown <= 0.0f)
		{
			// Set before painting, so with Interval 0.5 a second call in the same half second is
			// ignored even if this paint does nothing.
			cooldown = Interval;

			if (FadeByDistance == true)
			{
				// A temporary clone is faded so the shared Brush keeps its opacity for later
				// calls.
				var brush = Brush.GetTempClone();

				// Distance01 of 0.25 keeps 75% of the opacity; at 1 the brush paints at zero
				// opacity.
				brush.Opacity *= 1.0f - point.Distance01;

				point.Paintable.Paint(brush, point, GroupMask);
			}
			else
			{
				point.Paintable.Paint(Brush, point, GroupMask);
			}
		}
	}

	protected virtual void Update()
	{
		cooldown -= Time.deltaTime;
	}
}
