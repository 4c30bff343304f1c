/*
 * Builds the camera-slave menu's scrollable list of player buttons; clicking one points the parent
 * CameraSlave at that player. Start fills the list from Global.Players, and while the menu is
 * enabled the Simulation add and remove events keep it in step. The buttons and localPlayerList
 * lists run in parallel, so index i of one belongs to index i of the other, which RemoveButton
 * relies on to find the button to destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// creates buttons for each user online on the cam slave's mini menu LUL
/// </summary>
public class CamSlaveMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject buttonWindow;

    [SerializeField]
    private ScrollRect mask;

    [SerializeField]
    private Text displayText;

    [SerializeField]
    private GameObject buttonPrefab;

    /// <summary>
    /// number used to to set the vertical position of the buttons
    /// </summary>
    private float increment = -20;
    /// <summary>
    /// default scroll window size
    /// </summary>
    private float defaultWidth = 160;
    private float defaultHeight = 260;

    private List<Player> localPlayerList;
    private CameraSlave parent;

    private List<GameObject> buttons;

    /// <summary>
    /// how many buttons until the scrollbar should start to be enabled
    /// </summary>
    private int buffer = 13;

    private void Start()
    {
        parent = GetComponentInParent<CameraSlave>();

        buttons = new List<GameObject>();
        localPlayerList = new List<Player>();
        Populate();
    }

    private void OnEnable()
    {
        Simulation.OnPlayerAdded += AddButton;
        Simulation.OnPlayerRemoved += RemoveButton;
    }

    private void OnDisable()
    {
        Simulation.OnPlayerAdded -= AddButton;
        Simulation.OnPlayerRemoved -= RemoveButton;
    }

    public void ToggleButton()
    {
        buttonWindow.SetActive(!buttonWindow.activeSelf);
    }

    public void Populate()
    {
        for (int i = 0; i < Global.Players.Count; i++)
        {
            AddButton(Global.Players[i]);
        }
    }

    public void AddButton(Player p)
    {
        //for spawn position so not clipping
        var spawnPos = Vector3.zero;
        GameObject go = Instantiate(buttonPrefab, spawnPos, mask.content.rotation, mask.content);
        // The row comes from the button count before this one is added, so the first button sits
        // at y 0, the second at -20 and the third at -40.
        go.transform.localPosition = new Vector3(0, increment * buttons.Count, 0);

        buttons.Add(go);
        localPlayerList.Add(p);

        Text t = go.GetComponentInChildren<Text>();
        // The lambda captures this player, so the button keeps snapping to its own player even
        // after other buttons shift.
        go.GetComponent<Button>().onClick.AddListener(() => { HandleClick(p); });
        t.text = p.name;

        ResizeScrollWindow();
    }

    /// <summary>
    /// handle click attaches the player object to the cam slave object
    /// </summary>
    public void HandleClick(Player p)
    {
        parent.SnapToPlayerCam(p);
        displayText.text = "Viewing: " + p.name;
    }

    private void ClearButtons()
    {
    }

    private void RemoveButton(Player p)
    {
        if (localPlayerList.Contains(p))
        {
            int index = localPlayerList.IndexOf(p);
            GameObject go = buttons[index];

            buttons.RemoveAt(index);
            localPlayerList.Remove(p);
            Destroy(go);

            AdjustButtonPositions(index);

            // Releasing the camera here keeps it from following a player whose button is gone.
            if (p == parent.Target)
            {
                displayText.text = "Viewing: Standby...";
                parent.ResetCam();
            }
        }
    }

    /// <summary>
    /// Moves every button from the removed slot onward up one row; subtracting the negative
    /// increment adds 20, so with three buttons and index 1 removed, the one at -40 moves to -20.
    /// </summary>
    private void AdjustButtonPositions(int index)
    {
        for (int i = index; i < buttons.Count; i++)
        {
            float yPos = buttons[i].transform.localPosition.y;
            buttons[i].transform.localPosition = new Vector3(0, yPos - increment, 0);
        }
    }

    private void ResizeScrollWindow()
    {
        // Past buffer buttons the content grows by 20 per player, so 14 players give a height of
        // 280; at 13 or fewer it stays at 160 by 260.
        if (buttons.Count > buffer)
        {
            float newHeight = Mathf.Abs(increment) * localPlayerList.Count;

            mask.content.sizeDelta = new Vector2(defaultWidth, newHeight);
            return;
        }

        mask.content.sizeDelta = new Vector2(defaultWidth, defaultHeight);
    }
}
