using System.Collections.Generic;
using UnityEngine;

/// <summary>This component allows you to spawn prefabs when a key is pressed.</summary>
public class P3D_PressToSpawn : MonoBehaviour
{
	/// <summary>
	/// Chooses which scene search in GetPoint finds the paintable point under the mouse.
	/// </summary>
	public enum SearchType
	{
		RaycastNearest,
		BetweenNearest,
		BetweenNearestRaycast
	}

	/// <summary>The key that must be held down to spawn.</summary>
	[Tooltip("The key that must be held down to spawn")]
	public KeyCode Requires = KeyCode.Mouse0;

	/// <summary>The layer mask used when raycasting into the scene.</summary>
	[Tooltip("The layer mask used when raycasting into the scene")]
	public LayerMask LayerMask = -5;

	/// <summary>The maximum raycast distance.</summary>
	[Tooltip("The maximum raycast distance")]
	public float MaxDistance = 100.0f;

	/// <summary>The offset from the hit point the prefabs will be spawned at.</summary>
	[Tooltip("The offset from the hit point the prefabs will be spawned at")]
	public float Offset = 0.1f;

	/// <summary>The camera the raycast will come from (default = MainCamera).</summary>
	[Tooltip("The camera the raycast will come from (default = MainCamera)")]
	public Camera Camera;

	/// <summary>The raycast search strategy.</summary>
	[Tooltip("The raycast search strategy")]
	public SearchType SearchUsing = SearchType.BetweenNearestRaycast;

	/// <summary>The prefabs that will be spawned.</summary>
	[Tooltip("The prefabs that will be spawned")]
	public List<GameObject> Prefabs;

	/// <summary>
	/// Spawns each prefab once at the point under the mouse, pushed out by Offset, using this
	/// object's rotation.
	/// </summary>
	protected virtual void Update()
	{
		Camera = P3D_Helper.GetCamera(Camera);

		if (Camera != null && Input.GetKeyDown(Requires) == true)
		{
			var point = GetPoint();

			if (point != null)
			{
				var position = point.GetPoint(Offset);
				var rotation = transform.rotation;

				// Prefabs is not null-checked here, unlike the other spawning components.
				for (var i = Prefabs.Count - 1; i >= 0; i--)
				{
					var prefab = Prefabs[i];

					if (prefab != null)
					{
						Instantiate(prefab, position, rotation);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when nothing paintable is found along the mouse ray within MaxDistance.
	/// </summary>
	private P3D_Point GetPoint()
	{
		var ray = Camera.ScreenPointToRay(Input.mousePosition);

		switch (SearchUsing)
		{
			case SearchType.RaycastNearest        : return P3D_Paintable.SceneFindRaycastNearest(ray.origin, ray.direction  , MaxDistance, LayerMask, true);
			// The between searches take an end point MaxDistance along the ray instead of a
			// direction and length.
			case SearchType.BetweenNearest        : return P3D_Paintable.SceneFindBetweenNearest(ray.origin, ray.GetPoint(MaxDistance), LayerMask, true);
			case SearchType.BetweenNearestRaycast : return P3D_Paintable.SceneFindBetweenNearestRaycast(ray.origin, ray.GetPoint(MaxDistance), LayerMask, true);
		}

		return null;
	}
}
