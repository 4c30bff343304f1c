/*
 * Switches the player panel between two layouts: Awake shows the no-location background with the
 * name left-aligned, and UpdatePlayerLocationText shows the location background and label, centres
 * the name and stores the location.
 */
using UnityEngine;
using TMPro;

public class LocationManager : MonoBehaviour
{
    public static LocationManager main;
    [field: SerializeField]
    public GameObject BackgroundPanelNoLocation { get; protected set; }
    [field: SerializeField]
    public GameObject BackgroundPanelLocation { get; protected set; }
    [field: SerializeField]
    public TextMeshProUGUI playerLocation { get; protected set;  }
    [field: SerializeField]
    public TextMeshProUGUI playerName { get; protected set; }

    /// <summary>
    /// Static, so the last location set by any instance is shared; null until the first update.
    /// </summary>
    public static string UnitLocation { get; protected set; }

    void Awake()
    {
        playerName.alignment = TextAlignmentOptions.MidlineLeft;
        BackgroundPanelLocation.SetActive(false);
        playerLocation.gameObject.SetActive(false);
        BackgroundPanelNoLocation.SetActive(true);
    }

    public void UpdatePlayerLocationText(string _location)
    {
        playerName.alignment = TextAlignmentOptions.Center;
        BackgroundPanelLocation.SetActive(true);
        playerLocation.gameObject.SetActive(true);
        BackgroundPanelNoLocation.SetActive(false);
        UnitLocation = _location;
        playerLocation.text = UnitLocation;
    }
}
