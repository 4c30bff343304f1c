/*
 * Declares an empty MonoBehaviour, so attaching it adds no fields or behavior.
 */
using UnityEngine;

public class ViveControllerInputManager : MonoBehaviour
{
}
