// The level scene's carrying and crew-command part (jobs J21-J25) as the editor's scene would hold
// it: what MyPlayer's carry, drop, command and follow paths reference (follow notice, drop menu,
// error menu, command panel, HUD, follow agent), the parts the carry path finds on a patient, the
// player menu's buttons, and a line-up with its missing-persons board and a witness room with its
// board. Parts another area may add first are added only where missing.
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
        foreach (var f in typeof(Simulation).GetFields())
        {
            if (f.FieldType == typeof(PatientBase)) CarriedPatient((PatientBase)f.GetValue(NIMSPro3.simulation));
        }

        // Following another player: the agent and PlayerFollow are switched on by joining.
        go.AddComponent<NavMeshObstacle>();
        go.AddComponent<NavMeshAgent>().enabled = false;
        go.AddComponent<PlayerFollow>().enabled = false;

        // "<patient> is now following you" / "stopped following you".
        me.patientFollowingStatusDisplay = Child(ui, "Display - Patient Following", Vector3.zero);
        me.patientFollowingStatusDisplay.SetActive(false);
        me.patientFollowingPatientNameText = Child(me.patientFollowingStatusDisplay, "Name", Vector3.zero).AddComponent<Text>();
        me.patientFollowStatementText = Child(me.patientFollowingStatusDisplay, "Statement", Vector3.zero).AddComponent<Text>();
        me.patientFollowingTimer = 3;

        // The drop menu: a pooled button per patient that can be carried, drop all, close.
        me.dropMenu = Child(ui, "Display - Drop Menu", Vector3.zero);
        me.dropMenu.SetActive(false);
        var drop = me.dropMenu.AddComponent<DropMenuManager>();
        var bank = Child(me.dropMenu, "Bank", Vector3.zero);
        var buttons = new List<GameObject>();
        for (int i = 1; i <= Global.maxPatientsPickup; i++)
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

        // The notice of a refused action (e.g. a patient another player has).
        if (me.errorMenu == null)
        {
            me.errorMenu = Child(ui, "Display - Unavailable", Vector3.zero);
            me.errorMenu.SetActive(false);
            me.errorMenuScript = Set(me.errorMenu.AddComponent<UnavailbleMenuManager>(),
                "displayText", Child(me.errorMenu, "Text", Vector3.zero).AddComponent<Text>(),
                "patientPickupAlreadyFollowing", "This patient is following", "patientPickupDuringTreatment", "Stop treating first",
                "vehicleIsFull", "Vehicle full", "vehicleInUse", "Vehicle in use", "vehicleEnteringWithPatients", "Drop your patients first",
                "vehicleNoUse", "Nothing to load", "vehicleNotQualified", "Not qualified to drive");
            Child(me.errorMenu, "ErrorClose", Vector3.zero).AddComponent<Button>().onClick.AddListener(me.errorMenuScript.OnClose);
        }

        // The HUD's unit and "following" line.
        if (me.hudDisplayScript == null)
        {
            var hud = Child(ui, "Display - HUD", Vector3.zero);
            var unit = Child(hud, "Unit", Vector3.zero);
            var following = Child(hud, "Following", Vector3.zero);
            var vehicle = Child(hud, "Vehicle", Vector3.zero);
            following.SetActive(false);
            vehicle.SetActive(false);
            me.hudDisplayScript = Set(hud.AddComponent<HUDDisplayManager>(), "tickRate", 30f,
                "unitIcon", unit, "followingIcon", following, "vehicleIcon", vehicle, "unitText", unit.AddComponent<Text>(),
                "followingText", following.AddComponent<Text>(), "vehicleText", vehicle.AddComponent<Text>());
        }

        me.commandPanelPrefab = CommandPanelPrefab();
        PlayerMenuParts(me.actionMenuPlayerPrefab);
        LineUpAndBoards(ui);
    }

    // What the carry path finds on a patient: its obstacle (switched with the agent), skinned mesh
    // (drop bounds), sync handler (final sync), lerp (remote moves) and MedMath (health sent along).
    static void CarriedPatient(PatientBase p)
    {
        var g = p.gameObject;
        if (g.GetComponent<NavMeshObstacle>() == null) g.AddComponent<NavMeshObstacle>();
        if (g.GetComponent<MedMath>() == null) g.AddComponent<MedMath>();
        if (g.GetComponentInChildren<SkinnedMeshRenderer>() == null)
        {
            Child(g, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().localBounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1f, 0.6f));
        }
        if (g.GetComponent<SFSObjSyncHandler>() == null) g.AddComponent<SFSObjSyncHandler>().objType = SFSObjSyncManager.ObjType.PATIENT;
        if (g.GetComponent<LerpHandler>() == null) g.AddComponent<LerpHandler>();
        if (p.lerpScript == null) p.lerpScript = g.GetComponent<LerpHandler>();
    }

    // The M panel: a column of command and flag buttons on the UI layer, facing the player.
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
            ActionButton(panel.commandPanel, commands[i].Item1, commands[i].Item2, new Vector3(0, 0.27f - i * 0.06f, 0));
        }
        return panel.gameObject;
    }

    // A clickable UIActionButtonNew with its label.
    static UIActionButtonNew ActionButton(GameObject parent, string label, Core.Action action, Vector3 localPosition)
    {
        var go = Child(parent, label, localPosition);
        go.tag = "Clickable";
        go.layer = LayerMask.NameToLayer("UI");
        go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.05f, 0.01f);
        var button = go.AddComponent<UIActionButtonNew>();
        button.boundAction.displayName = label;
        button.boundAction.action = action;
        button.displayTextTMP = go.AddComponent<TextMeshProUGUI>();
        button.highlightGlowObject = Child(go, "Glow", Vector3.zero);
        button.highlightGlowObject.SetActive(false);
        return button;
    }

    // The player menu (Level.cs has its Join button): Rescue, labels, and the tag menu's parts.
    static void PlayerMenuParts(GameObject menuPrefab)
    {
        var join = menuPrefab.transform.Find("Join").GetComponent<UIActionButtonNew>();
        join.displayTextTMP = join.gameObject.AddComponent<TextMeshProUGUI>();
        var rescue = ActionButton(menuPrefab, "Rescue", Core.Action.PLAYER_RESCUE, new Vector3(0, -1.2f, 0));
        rescue.GetComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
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

        var room = new GameObject("Witness Room");
        room.transform.position = new Vector3(-10, 1, 0);
        var trigger = room.AddComponent<BoxCollider>();
        trigger.size = new Vector3(4, 2, 4);
        trigger.isTrigger = true;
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
