/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshObstacleManager : MonoBehaviour
{
}
