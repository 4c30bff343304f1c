using UnityEngine;

/// <summary>This component keeps a weapon in front of a camera and lets it follow the mouse.</summary>
public class P3D_Weapon : MonoBehaviour
{
	/// <summary>The camera the weapon will be placed in front of (default = MainCamera).</summary>
	[Tooltip("The camera the weapon will be placed in front of (default = MainCamera)")]
	public Camera Camera;

	/// <summary>The camera position offset.</summary>
	[Tooltip("The camera position offset")]
	public Vector3 Offset;

	/// <summary>The camera rotation offset.</summary>
	[Tooltip("The camera rotation offset")]
	public Vector3 Tilt;

	/// <summary>The speed of the movement.</summary>
	[Tooltip("The speed of the movement")]
	public float Dampening = 10.0f;

	/// <summary>The amount the weaon rotates based on the mouse position.</summary>
	[Tooltip("The amount the weaon rotates based on the mouse position")]
	public float AimSensitivity;

	/// <summary>
	/// Eases the held item toward a pose in front of the camera, turned by how far the mouse is
	/// from screen centre.
	/// </summary>
	protected virtual void Update()
	{
		Camera = P3D_Helper.GetCamera(Camera);

		if (Camera != null)
		{
			var cameraPosition = Camera.transform.TransformPoint(Offset);
			var cameraRotation = Camera.transform.rotation * Quaternion.Euler(Tilt);

			// Both axes divide by screen width so a pixel turns the same amount vertically and
			// horizontally; with sensitivity 20 on a 1000 pixel screen, 500 pixels off centre
			// gives 10 degrees.
			var aspect         = AimSensitivity / Screen.width;
			var aimY           = (Input.mousePosition.y - Screen.height * 0.5f) * aspect;
			var aimX           = (Input.mousePosition.x - Screen.width  * 0.5f) * aspect;

			// A blend factor from Dampening and frame time, used for both position and rotation so
			// they ease together.
			var factor         = P3D_Helper.DampenFactor(Dampening, Time.deltaTime);
			// Negated pitch makes moving the mouse up tilt the item up.
			cameraRotation    *= Quaternion.Euler(-aimY, aimX, 0.0f);

			transform.position = Vector3.Lerp(transform.position, cameraPosition, factor);
			transform.rotation = Quaternion.Slerp(transform.rotation, cameraRotation, factor);
		}
	}
}
