using System.Collections.Generic;
using UnityEngine;

/// <summary>This component allows you to throw prefabs when a key is pressed.</summary>
public class P3D_PressToThrow : MonoBehaviour
{
	/// <summary>The key that must be pressed to throw.</summary>
	[Tooltip("The key that must be held down to mouse look")]
	public KeyCode Requires = KeyCode.Mouse0;

	/// <summary>The speed the prefabs will be thrown at.</summary>
	[Tooltip("The layer mask used when raycasting into the scene")]
	public float Speed = 10.0f;

	/// <summary>The camera the throw will come from (default = MainCamera).</summary>
	[Tooltip("The camera the throw will come from (default = MainCamera)")]
	public Camera Camera;

	/// <summary>The prefabs that will be thrown.</summary>
	[Tooltip("The prefabs that will be thrown")]
	public List<GameObject> Prefabs;

	/// <summary>
	/// Throws each prefab from the camera along the mouse ray.
	/// </summary>
	protected virtual void Update()
	{
		Camera = P3D_Helper.GetCamera(Camera);

		if (Camera != null && Prefabs != null && Input.GetKeyDown(Requires) == true)
		{
			var ray      = Camera.ScreenPointToRay(Input.mousePosition);
			// Aims the spawned objects down the ray so their forward axis is the throw direction.
			var rotation = Quaternion.LookRotation(ray.direction);

			for (var i = Prefabs.Count - 1; i >= 0; i--)
			{
				var prefab = Prefabs[i];

				if (prefab != null)
				{
					// All prefabs start at the same ray origin with the same rotation.
					var go   = Instantiate(prefab, ray.origin, rotation);
					var rb   = go.GetComponent<Rigidbody>();

					if (rb != null)
					{
						// Prefabs without a Rigidbody are still spawned but stay where they
						// appear.
						rb.velocity = go.transform.forward * Speed;
					}
				}
			}
		}
	}
}
