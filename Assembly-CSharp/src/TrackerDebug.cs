/*
 * An empty MonoBehaviour with no fields or methods; attaching it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackerDebug : MonoBehaviour
{
}
