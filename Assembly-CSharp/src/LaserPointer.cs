using System.Collections.Generic;
using UnityEngine;

public class LaserPointer : MonoBehaviour
{

    [SerializeField]
    private List<GameObject> lasers;

    /// <summary>
    /// turns lasers on or off in relation to gun usage
    /// </summary>
    public void ToggleLasers(bool state)
    {
        // Throws if no lasers have been assigned or added.
        foreach(GameObject g in lasers)
        {
            g.SetActive(state);
        }
    }

    public void AddLasers(GameObject laser)
    {
        if (lasers == null)
        {
            lasers = new List<GameObject>();
        }

        lasers.Add(laser);
    }
}
