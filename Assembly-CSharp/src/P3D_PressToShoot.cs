using System.Collections.Generic;
using UnityEngine;

/// <summary>This component allows you to spawn an attached projectile/weapon when a key is pressed.</summary>
public class P3D_PressToShoot : MonoBehaviour
{
	/// <summary>The key that must be pressed.</summary>
	[Tooltip("The key that must be pressed")]
	public KeyCode Requires = KeyCode.Mouse0;

	/// <summary>The camera the raycast will come from (default = MainCamera).</summary>
	[Tooltip("The camera the raycast will come from (default = MainCamera)")]
	public Camera Camera;

	/// <summary>The transform the prefabs will be attached to.</summary>
	[Tooltip("The transform the prefabs will be attached to")]
	public Transform Parent;

	/// <summary>The prefabs that will be spawned.</summary>
	[Tooltip("The prefabs that will be spawned")]
	public List<GameObject> Prefabs;

	/// <summary>
	/// Spawns every prefab at this object's pose under Parent; the camera is only required to
	/// exist, not used for aiming.
	/// </summary>
	protected virtual void Update()
	{
		// Resolves an unset camera, per the field note defaulting to the main camera, and stores
		// it for later frames.
		Camera = P3D_Helper.GetCamera(Camera);

		if (Camera != null && Prefabs != null && Input.GetKeyDown(Requires) == true)
		{
			for (var i = Prefabs.Count - 1; i >= 0; i--)
			{
				var prefab = Prefabs[i];

				if (prefab != null)
				{
					Instantiate(prefab, transform.position, transform.rotation, Parent);
				}
			}
		}
	}
}
