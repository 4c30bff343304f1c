/*
 * Shows one unit's name and id in a list entry. Clicking stores the unit as the player's unit in
 * both managers and requests it from the server by the id parsed back from its label.
 */
using UnityEngine;
using TMPro;

public class UnitOptionHandler : MonoBehaviour
{
    [Header("Core")]
    public SFSUnit data;

    [Header("Components")]
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI id;
    public void Init(ISFSData _data)
    {
        data = _data.SFSUnit();
        title.text = data.name;
        id.text = data.id.ToString();
    }

    public void OnButtonClicked()
    {
        GameManager.main.playerUnit = data;
        SimulationManager.main.playerUnit = data;
        SFSManager.main.SFSRequest_UnitRequest(int.Parse(id.text));
    }
}
