/*
 * Shows and changes a door group's setting through child icons. At Start each child PanelIcon is
 * indexed by its mode index, and the icon matching the door group's current setting is shown in
 * green. A touched icon calls SelectPanel, which turns the previous choice black and the new one
 * green. ChangeDoorSet then sends the chosen mode to the door group.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorPanel : MonoBehaviour
{
    [SerializeField] private DoorGroup doorGroup;

    private PanelIcon selectedPanel;
    /// <summary>
    /// Keyed by each icon's ModeIndex, so two children with the same mode index make Add throw.
    /// </summary>
    private Dictionary<int, PanelIcon> panels;

    // Start is called before the first frame update
    void Start()
    {
        panels = new Dictionary<int, PanelIcon>();
        FillDictionary();
        DetectDoorSetting();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FillDictionary()
    {
        foreach (Transform child in transform)
        {
            PanelIcon panel = child.GetComponent<PanelIcon>();

            if (panel != null)
            {
                panels.Add(panel.ModeIndex, panel);
            }
        }
    }

    private void DetectDoorSetting()
    {
        // The current setting is cast to int and looked up directly, so a child icon must exist
        // for it or the lookup throws.
        selectedPanel = panels[(int)doorGroup.CurrentSetting];
        panels[(int)doorGroup.CurrentSetting].ChangeColor(Color.green);
    }

    public void SelectPanel(PanelIcon panel)
    {
        if (selectedPanel != null)
        {
            selectedPanel.ChangeColor(Color.black);
        }

        selectedPanel = panel;
        selectedPanel.ChangeColor(Color.green);
    }

    public void ChangeDoorSet()
    {
        // This needs a selection, which is made at Start by DetectDoorSetting or later by
        // SelectPanel.
        doorGroup.ChangeDoorSetting(selectedPanel.ModeIndex);
    }
}
