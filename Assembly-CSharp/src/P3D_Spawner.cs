using System.Collections.Generic;
using UnityEngine;

/// <summary>This component allows you to spawn prefabs at a position.</summary>
public class P3D_Spawner : MonoBehaviour
{
	/// <summary>If spawning from P3D_Point, this will offset it by a specific amount in world space.</summary>
	[Tooltip("If spawning from P3D_Point, this will offset it by a specific amount in world space")]
	public float Offset;

	/// <summary>Should the prefab be spawned as a child of a transform?</summary>
	[Tooltip("Should the prefab be spawned as a child of a transform?")]
	public Transform Parent;

	/// <summary>The minimum time between each spawn in seconds. This is useful if you don't want to spam explosions or sounds when calling this from OnCollision or other events (0 = unlimited).</summary>
	[Tooltip("The minimum time between each spawn in seconds. This is useful if you don't want to spam explosions or sounds when calling this from OnCollision or other events (0 = unlimited)")]
	public float Interval;

	/// <summary>The prefabs that will be spawned.</summary>
	[Tooltip("The prefabs that will be spawned")]
	public List<GameObject> Prefabs;

	/// <summary>
	/// Decreases each frame without a floor; a spawn is allowed at zero or below.
	/// </summary>
	private float cooldown;

	public void Spawn()
	{
		SpawnAt(transform.position);
	}

	public void SpawnAt(ContactPoint contactPoint)
	{
		// Offset moves the spawn along the surface normal, so a positive value lifts it off the
		// surface.
		SpawnAt(contactPoint.point + contactPoint.normal * Offset);
	}

	public void SpawnAt(ParticleCollisionEvent particleCollisionEvent)
	{
		SpawnAt(particleCollisionEvent.intersection + particleCollisionEvent.normal * Offset);
	}

	public void SpawnAt(P3D_Point point)
	{
		if (point != null)
		{
			SpawnAt(point.GetPoint(Offset));
		}
	}

	public void SpawnAt(Vector3 position)
	{
		// The interval is shared by every overload, so contact, particle and point calls all
		// throttle each other.
		if (Prefabs != null && cooldown <= 0.0f)
		{
			// Set before spawning, so one call spawns all prefabs at once and then blocks until
			// Interval has passed.
			cooldown = Interval;

			for (var i = Prefabs.Count - 1; i >= 0; i--)
			{
				var prefab = Prefabs[i];

				if (prefab != null)
				{
					Instantiate(prefab, position, transform.rotation, Parent);
				}
			}
		}
	}

	protected virtual void Update()
	{
		cooldown -= Time.deltaTime;
	}
}
