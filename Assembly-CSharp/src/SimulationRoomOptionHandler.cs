/*
 * A button for one simulation room: Init stores the room data and shows its name, and a click
 * joins that room and loads the scene whose enum value equals the room's id.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class SimulationRoomOptionHandler : MonoBehaviour
{
    [Header("Core")]
    SFSSimulation data;
    
    [Header("Components")]
    public TextMeshProUGUI text;

    public void Init(ISFSData _data)
    {
        data = _data.SFSSimulation();
        
        text.text = data.name;
    }

    public void OnButtonClicked()
    {
        // exception for alternate simulation gameserver: Residential_3D
        if (data.name == "Residential_3D")
        {
            FindObjectOfType<StartMenu>().JoinRoomRequest(data.name);
        }
        else
        {
            // Only rooms other than Residential_3D take their video bucket path from the room
            // data.
            GameManager.main.serverConfig.videoBucketPath = data.videoBucketPath;
        }

        SFSManager.main.JoinRoom(data.name);
        GameManager.main.LoadScene((GameManager.Scene)data.id, GameManager.Scene.MainMenu, false);
    }
}
