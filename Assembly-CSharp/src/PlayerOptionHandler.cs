/*
 * One selectable row in the player menu. Init takes the player record from the data, shows its
 * unit name and location, and registers the row in PlayerMenuManager.main.playerOptions, so the
 * manager must have woken first. ToggleSelected flips isSelected and keeps the highlight in step.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class PlayerOptionHandler : MonoBehaviour
{
    [Header("Core")]
    public bool isSelected;

    [Header("Data")]
    public PlayerInfo data;

    [Header("Components")]
    [SerializeField] Image selectedTab;
    [SerializeField] TextMeshProUGUI playerText;

    [SerializeField] GameObject LocationObject;
    [SerializeField] TextMeshProUGUI LocationText;

    public void Init(ISFSData _data)
    {
        data = _data.SFSPlayer();
        
        playerText.text = data.unit.name;

        LocationObject.SetActive(true);
        LocationText.text = data.location.Location_ShortName;

        PlayerMenuManager.main.playerOptions.Add(this);
    }

    public void OnButtonPressed()
    {
        ToggleSelected();
    }

    public void ToggleSelected()
    {
        // The highlight shows exactly when isSelected is true, provided the flag only changes
        // here.
        isSelected = !isSelected;

        if (isSelected)
        {
            selectedTab.gameObject.SetActive(true);
        }
        else
        {
            selectedTab.gameObject.SetActive(false);
        }
    }
}
