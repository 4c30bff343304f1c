/*
 * Base button with an empty OnButtonPressed hook that subclasses can override.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class SimulationButton : MonoBehaviour
{
    protected virtual void OnButtonPressed()
    {
    }
}
