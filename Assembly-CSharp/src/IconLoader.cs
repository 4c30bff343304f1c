/*
 * Collects every GameObject in the shared asset bundle that has an IIcon component, loading the
 * bundle through Global first if none is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconLoader
{
    /// <summary>
    /// This stays null until LoadIcons runs, and panels check for null to decide whether to load.
    /// </summary>
    private List<GameObject> icons;
    public List<GameObject> Icons { get { return icons; } }

    public void LoadIcons()
    {
        // Each call rebuilds the list from scratch rather than appending.
        icons = new List<GameObject>();

        if (Global.Bundle == null)
        {
            Global.LoadAssetBundle();
        }

        GameObject[] loadedIcons = Global.Bundle.LoadAllAssets<GameObject>();

        foreach(GameObject obj in loadedIcons)
        {
            if (obj.GetComponent<IIcon>() != null)
            {
                this.icons.Add(obj);
            }
        }
    }
}
