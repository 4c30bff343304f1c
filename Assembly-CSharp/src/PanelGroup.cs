using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one panel from a list and tracks which switcher opened it.
/// </summary>
public class PanelGroup : MonoBehaviour
{
    [SerializeField] private List<GameObject> panels;

    private PanelSwitcher switcher;

    public void TogglePanels(int index, PanelSwitcher newSwitcher)
    {
        // Only the panel at index is activated; an index outside the list leaves every panel
        // inactive.
        for (int i = 0; i < panels.Count; i++)
        {
            if (i == index)
            {
                panels[i].SetActive(true);
            }
            else
            {
                panels[i].SetActive(false);
            }
        }

        // The previous switcher is deactivated before the new one is activated, so passing the
        // same switcher again deactivates and then reactivates it.
        if (switcher != null)
        {
            switcher.Deactivate();
            switcher = newSwitcher;
            switcher.Activate();
        }
        else
        {
            switcher = newSwitcher;
            switcher.Activate();
        }

    }
}
