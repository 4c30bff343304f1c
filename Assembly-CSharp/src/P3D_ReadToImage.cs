using UnityEngine;
using UnityEngine.UI;

/// <summary>This component allows you to read the color of a <b>P3D_Paintable</b> at a <b>P3D_Point</b>, and display it on an image.</summary>
public class P3D_ReadToImage : MonoBehaviour
{
	/// <summary>The paintable texture groups you want to be able to paint.</summary>
	[Tooltip("The paintable texture groups you want to be able to paint")]
	public P3D_GroupMask GroupMask = -1;

	/// <summary>The minimum time between each paint in seconds. This is useful if you don't want to spam paint when calling this from OnCollision or other events (0 = unlimited).</summary>
	[Tooltip("The minimum time between each paint in seconds. This is useful if you don't want to spam paint when calling this from OnCollision or other events (0 = unlimited)")]
	public float Interval;

	/// <summary>The target image whose color will be changed.</summary>
	[Tooltip("The target image whose color will be changed")]
	public Image Target;

	/// <summary>
	/// Counts down every frame with no clamp; a read is allowed at zero or below.
	/// </summary>
	private float cooldown;

	public virtual void PaintAt(P3D_Point point)
	{
		if (point != null && point.Paintable != null && cooldown <= 0.0f && Target != null)
		{
			// Set even if the read below fails, so a miss still uses up the interval.
			cooldown = Interval;

			var color = default(Color);

			// The image colour only changes when Read reports success; otherwise it keeps its
			// previous colour.
			if (point.Paintable.Read(point, ref color, GroupMask) == true)
			{
				Target.color = color;
			}
		}
	}

	protected virtual void Update()
	{
		cooldown -= Time.deltaTime;
	}
}
