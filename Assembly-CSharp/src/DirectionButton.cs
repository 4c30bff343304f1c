/*
 * A clickable scene exit: when clicked it runs the base SimulationButton handling and then asks
 * SFSManager to move the user to sceneID, while SetEnabled restyles it and turns clicks on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DirectionButton : SimulationButton
{
    [Header("Core")]
    public int id;
    public int sceneID;
    public bool isEnabled = false;
    /// <summary>
    /// Only changes the enabled text colour: black on room buttons, white otherwise.
    /// </summary>
    [SerializeField] private bool isRoomButton = false;

    [Header("Components")]
    [SerializeField] private Button button;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Image fill;
    [SerializeField] private Image background;


    private void Start()
    {
        button.onClick.AddListener(OnButtonPressed);
    }

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();
        SFSManager.main.SFSRequest_MoveToLocation(sceneID);
    }

    public void SetEnabled(bool _enabled)
    {
        if(_enabled)
        {
            fill.color = new Color(1, 1, 1, 1);
            background.color = new Color(0, 0, 0, 1);
            if(isRoomButton)
            {
                text.color = new Color(0, 0, 0, 1);;
            }
            else
            {
                text.color = new Color(1, 1, 1, 1);;
            }
            
        }
        else
        {
            fill.color = new Color(0, 0, 0, 0);
            background.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            text.color = new Color(1, 1, 1, .5f);
        }

        // Disabling the Button component is what stops clicks; isEnabled mirrors the state for
        // other code.
        button.enabled = _enabled;
        isEnabled = _enabled;
    }
}
