// The level scene's carrying and crew-command part as the editor's scene would hold
// it: what MyPlayer's drop, command and follow paths reference (drop menu, command panel, follow
// agent), the player menu's tag menu, and a line-up with its missing-persons board and a witness
// room with its board. The patient panel's Pick Up button is in Patients.cs.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scenes
{
    static partial void AddLevelCarry()
    {
        var go = GameObject.Find("Actor_MyPlayer");
        var me = go.GetComponent<MyPlayer>();
        var ui = go.transform.Find("UI Layer").gameObject;
        // Following another player: the agent and PlayerFollow are switched on by joining.
        go.AddComponent<NavMeshObstacle>();
        go.AddComponent<NavMeshAgent>().enabled = false;
        go.AddComponent<PlayerFollow>().enabled = false;

        // The drop menu: a pooled button per patient one can carry (up to 12 walking wounded), drop
        // all, close.
        me.dropMenu = Child(ui, "Display - Drop Menu", Vector3.zero);
        me.dropMenu.SetActive(false);
        var drop = me.dropMenu.AddComponent<DropMenuManager>();
        var bank = Child(me.dropMenu, "Bank", Vector3.zero);
        var buttons = new List<GameObject>();
        for (int i = 1; i <= 12; i++)
        {
            var b = Child(bank, "DropPatient" + i, Vector3.zero);
            b.SetActive(false);
            var id = b.AddComponent<DropID>();
            id.text = Child(b, "Name", Vector3.zero).AddComponent<Text>();
            id.triageMarker = b.AddComponent<Image>();
            b.AddComponent<Button>().onClick.AddListener(id.OnDropSelect);
            buttons.Add(b);
        }
        Set(drop, "scrollRect", me.dropMenu.AddComponent<ScrollRect>(), "bank", bank, "buttons", buttons,
            "container", Child(me.dropMenu, "List", Vector3.zero).AddComponent<VerticalLayoutGroup>());
        Child(me.dropMenu, "DropAll", Vector3.zero).AddComponent<Button>().onClick.AddListener(drop.OnDropAll);
        Child(me.dropMenu, "DropClose", Vector3.zero).AddComponent<Button>().onClick.AddListener(drop.OnClose);

        me.commandPanelPrefab = CommandPanelPrefab();
        PlayerMenuParts(me.actionMenuPlayerPrefab);
        LineUpAndBoards(ui);
    }

    // The M panel: a column of command and flag buttons on the UI layer, facing the player, the
    // first under the crosshair, the last still on screen (the panel closes once off it).
    static GameObject CommandPanelPrefab()
    {
        var panel = Host.Prefab("CommandPanel").AddComponent<UIPanelManager>();
        panel.videoPlayers = new VideoPlayer[0];
        panel.treatmentPanel = Child(panel.gameObject, "Treatment", Vector3.zero);
        panel.commandPanel = Child(panel.gameObject, "Commands", Vector3.zero);
        var commands = new (string, Core.Action)[]
        {
            ("Line Up", Core.Action.CMD_LINE_UP), ("Shout", Core.Action.CMD_SHOUT),
            ("Pick Up Uninjured", Core.Action.CMD_PICKUP_UNINJURED), ("Pick Up Walking Wounded", Core.Action.CMD_PICKUP_WALKING_WOUNDED),
            ("Ribbon Walking Wounded", Core.Action.CMD_RIBBON_WALKING_WOUNDED),
            ("Green Flag", Core.Action.FLAG_GREEN), ("Yellow Flag", Core.Action.FLAG_YELLOW),
            ("Red Flag", Core.Action.FLAG_RED), ("Black Flag", Core.Action.FLAG_BLACK), ("Close", Core.Action.CLOSE_COMMAND_PANEL),
        };
        for (int i = 0; i < commands.Length; i++)
        {
            ActionButton(panel.commandPanel, commands[i].Item1, commands[i].Item2, new Vector3(0, -i * 0.035f, 0), new Vector3(0.3f, 0.03f, 0.01f));
        }
        return panel.gameObject;
    }

    // The player menu's (Join in Level.cs, Rescue in Props.cs) tag menu parts.
    static void PlayerMenuParts(GameObject menuPrefab)
    {
        var menu = menuPrefab.GetComponent<UIActionMenu>();
        menu.canvasRoot = Child(menuPrefab, "Canvas", Vector3.zero).transform;
        var tagButton = Host.Prefab("TagButton");
        tagButton.AddComponent<RectTransform>();
        var old = tagButton.AddComponent<UIActionButton>();
        old.displayText = tagButton.AddComponent<Text>();
        old.baseImage = tagButton.AddComponent<Image>();
        old.highlightGlowObject = Child(tagButton, "Glow", Vector3.zero);
        menu.ActionButtonPrefab = tagButton;
        menu.tagsActionList = new List<PlayerAction>();
        foreach (var (name, action) in new[] { ("Minor", Core.Action.SET_TAG_P3), ("Delayed", Core.Action.SET_TAG_P2),
            ("Immediate", Core.Action.SET_TAG_P1), ("Expectant", Core.Action.SET_TAG_P0), ("No Tag", Core.Action.SET_TAG_NONE) })
        {
            menu.tagsActionList.Add(new PlayerAction { displayName = name, action = action });
        }
    }

    // Line 1 of the line-up (slots 12 m ahead of start A), its missing-persons board (left of start
    // A), a witness room (a trigger) and its board (right of start A); the boards' displays hang
    // under the player's UI layer.
    static void LineUpAndBoards(GameObject ui)
    {
        var line = new GameObject("Line Up 1");
        line.transform.position = new Vector3(0, 0, 12);
        var positions = line.AddComponent<LineUpPosition>();
        positions.LineID = 1;
        positions.NumPositions = 4;
        Set(line.AddComponent<MapLineUpPositions>(), "_lineUpPositions", new List<LineUpPosition> { positions });

        var missing = Child(ui, "Display - Missing Persons", Vector3.zero);
        var panel = Child(missing, "Panel", Vector3.zero);
        Set(missing.AddComponent<UIMissingPeople>(), "_missingPersonPanel", panel,
            "_lineName", Child(panel, "Line", Vector3.zero).AddComponent<TextMeshProUGUI>(),
            "_missingPersonAnchor", Child(panel, "Names", Vector3.zero).transform,
            "_missingPersonTemplateObj", Host.Prefab("MissingPerson").AddComponent<TextMeshProUGUI>());
        Set(Board<LineUpInteractable>("Line Up Board", new Vector3(-3, 1.6f, 0)), "_lineNumber", 0);

        var room = Trigger("Witness Room", new Vector3(-10, 1, 0), new Vector3(4, 2, 4));
        room.AddComponent<Rigidbody>().isKinematic = true;
        var witnesses = room.AddComponent<WitnessRoomManager>();
        var display = Child(ui, "Display - Witness Room", Vector3.zero);
        display.SetActive(false);
        Set(display.AddComponent<WitnessRoomDisplayManager>(), "witnessRoomScript", witnesses, "updateRate", 1f,
            "_missingPersonAnchor", Child(display, "Names", Vector3.zero).transform,
            "_witnessNameTemplateObj", Host.Prefab("Witness").AddComponent<TextMeshProUGUI>());
        Child(display, "Title", Vector3.zero).AddComponent<TextMeshProUGUI>().text = "Witness Room";
        Board<WitnessRoomInteractable>("Witness Room Board", new Vector3(3, 1.6f, 0));
    }

    static T Board<T>(string name, Vector3 position) where T : InteractableObject
    {
        var board = new GameObject(name);
        board.tag = "Interactable";
        board.layer = LayerMask.NameToLayer("Interactable");
        board.transform.position = position;
        board.transform.rotation = Quaternion.Euler(0, 90, 0);
        board.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
        var interactable = board.AddComponent<T>();
        interactable._highlighers = new List<cakeslice.Outline>();
        return interactable;
    }
}
