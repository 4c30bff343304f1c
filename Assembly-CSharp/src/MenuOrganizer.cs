/*
 * Exposes four vertical layout groups through a static instance set in Awake, for other code to
 * reach.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOrganizer : MonoBehaviour
{
    public static MenuOrganizer main;
    public VerticalLayoutGroup Checkboxes;
    public VerticalLayoutGroup PlayerList;
    public VerticalLayoutGroup PlayerLocations;
    public VerticalLayoutGroup OverlayOptionsList;

    private void Awake()
    {
        main = this;
    }
}
