/*
 * One row of the overlay list: Init fills its labels from overlay data and registers the row with
 * OverlayMenuManager, and OnRemove asks the server to remove the overlay, unregisters the row and
 * destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class OverlayOptionHandler : MonoBehaviour
{
    [Header("Data")]
    public SFSOverlay data;

    [Header("Components")]
    [SerializeField] private TextMeshProUGUI instanceText;
    [SerializeField] private TextMeshProUGUI typeText;
    [SerializeField] private TextMeshProUGUI displayText;
    [SerializeField] private TextMeshProUGUI typeDisplayText;
    [SerializeField] private TextMeshProUGUI locationText;

    public void Init(ISFSData _data)
    {
        data = _data.SFSOverlay();
        instanceText.text = data.instanceId.ToString();
        typeDisplayText.text = data.displayType + "     " + data.name;
        locationText.text = data.location;

        // With no OverlayMenuManager in the scene the row is simply not registered.
        FindObjectOfType<OverlayMenuManager>()?.overlayOptions.Add(this);
    }

    public void OnRemove()
    {
        SFSManager.main.SFSRequest_OverlayRemove(data.instanceId);
        FindObjectOfType<OverlayMenuManager>()?.overlayOptions.Remove(this);
        Destroy(this.gameObject);
    }
}
