using UnityEngine;

/// <summary>This component allows you to preview paint on a <b>P3D_Paintable</b> component.</summary>
public class P3D_PainterPreview : MonoBehaviour
{
	/// <summary>The paintable texture groups you want to be able to paint.</summary>
	[Tooltip("The paintable texture groups you want to be able to paint")]
	public P3D_GroupMask GroupMask = -1;

	/// <summary>Should the brush opacity fade if it's far from the hit origin?</summary>
	[Tooltip("Should the brush opacity fade if it's far from the hit origin?")]
	public bool FadeByDistance;

	/// <summary>Should the preview brush use the brush shape color?</summary>
	[Tooltip("Should the preview brush use the brush shape color?")]
	public bool UseShapeColor = true;

	/// <summary>The settings for the brush we will paint with.</summary>
	[Tooltip("The settings for the brush we will paint with")]
	public P3D_Brush Brush;

	/// <summary>
	/// Reused between calls so GetMesh can bake into the same mesh rather than making a new one
	/// each preview.
	/// </summary>
	private Mesh bakedMesh;

	private Vector3 scale;

	public virtual void PaintAt(P3D_Point point)
	{
		if (point != null && point.Paintable != null)
		{
			if (FadeByDistance == true)
			{
				var brush = Brush.GetTempClone();

				brush.Opacity *= 1.0f - point.Distance01;

				PaintAt(brush, point);
			}
			else
			{
				PaintAt(Brush, point);
			}
		}
	}

	/// <summary>
	/// Shows the preview on each texture of the paintable whose group is in GroupMask, without
	/// changing any texture.
	/// </summary>
	public virtual void PaintAt(P3D_Brush brush, P3D_Point point)
	{
		// Unlike the overload above, this does not check point or its paintable for null.
		var paintable = point.Paintable;

		if (paintable.Textures != null)
		{
			for (var i = paintable.Textures.Count - 1; i >= 0; i--)
			{
				var paintableTexture = paintable.Textures[i];

				if (paintableTexture != null && P3D_Helper.IndexInMask(paintableTexture.Group, (int)GroupMask))
				{
					var canvas = paintableTexture.Canvas;

					if (canvas != null)
					{
						var texture = canvas.Texture;

						if (texture != null)
						{
							var mesh = P3D_Helper.GetMesh(point.GameObject, ref bakedMesh, ref scale);

							if (mesh != null)
							{
								var width = texture.width;
								var height = texture.height;
								// The small pixel offset and the 0.999 size scale nudge the
								// preview off exact pixel boundaries, as marked by the Epsilon
								// note.
								var position = P3D_Helper.CalculatePixelFromCoord(point.GetUV(paintableTexture.Coord), canvas.Tiling, canvas.Offset, width, height) + new Vector2(0.01f, 0.01f); // Epsilon
								var size = brush.Size * 0.999f;
								var angle = brush.Angle;
								var matrix = P3D_Helper.CreateMatrix(position, size, angle).Inverse;
								var pixelSize = new Vector2(width, height);
								var color = brush.Color;
								// The preview is drawn on the material texture slot of this
								// paintable texture.
								var channel = paintableTexture.MaterialTexture.Index;
								var shape = brush.Shape;
								var worldTransform = point.GameObject.transform;
								var tiling = canvas.Tiling;
								var offset = canvas.Offset;

								// Preview in the editor/game
								P3D_BrushPreview.Show(mesh, scale, channel, worldTransform, matrix, pixelSize, color, shape, UseShapeColor, tiling, offset);
							}
						}
					}
				}
			}
		}
	}
}
