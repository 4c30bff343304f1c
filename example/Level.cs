// The level scene's player part as the editor's scene would hold it: MyPlayer and the
// objects it references, the start points, a floor and one networked object; and
// (SetSimulationPrefabs) the blank prefabs scene 0's Simulation hands to the scene loader.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void AddLevelPlayer()
    {
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.size = new Vector3(200, 1, 200);
        floor.center = new Vector3(0, -0.5f, 0);
        StartPoint("Start A", new Vector3(0, 0, 0));
        StartPoint("Start B", new Vector3(10, 0, 0));
        StartPoint("Staging", new Vector3(0, 0, -10));
        new GameObject("PatientStartPoint").AddComponent<PatientStartPoint>().Visible = false;

        var go = new GameObject("Actor_MyPlayer");
        go.tag = "Player";
        go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var me = go.AddComponent<MyPlayer>();
        var cam = Child(go, "Main Camera", new Vector3(0, 1.6f, 0));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Child(Child(go, "UI Layer", Vector3.zero), "Mouse - Cursor", Vector3.zero).SetActive(false);
        me.neardrop = Child(go, "NearDrop", new Vector3(0, 0, 2)).transform;
        me.fardrop = Child(go, "FarDrop", new Vector3(0, 0, 3)).transform;
        me.frameRateManager = go.AddComponent<FrameRateManager>();
        me.MedModule = go.AddComponent<MedicalModuleSync>();
        me.iedController = go.AddComponent<IEDController>();
        me.panelLoaderScript = go.AddComponent<UIPanelLoader>();
        me.panelLoaderScript.treatmentOptionPrefab = TreatmentOptionPrefab();
        me.panelLoaderScript.injuryPanelPrefab = InjuryPanelPrefab();
        me.playersPatientsDisplayScript = PatientsDisplay(go);
        me.actionMenuPlayerPrefab = ActionMenuPrefab();
        me.interactableLayerMark = LayerMask.GetMask("Default", "Interactable");
        me.UILayerMask = me.UILayerMask2 = me.UILayerMask3 = me.UILayerMask4 = LayerMask.GetMask("UI");
        me.patientInfoEnterRange = 5;
        me.patientInfoExitRange = 6;

        // A networked scene object (as IED debris would be): its moves go out through the
        // "transform" extension and other clients' moves come back to it.
        new GameObject("SFSObjSyncManager").AddComponent<SFSObjSyncManager>();
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(0, 0.5f, 6);
        crate.AddComponent<BoxCollider>();
        Synced(crate, "1");
    }

    // A networked scene object of that id: its lerp and its sync.
    static void Synced(GameObject g, string id)
    {
        g.AddComponent<LerpHandler>().type = LerpHandler.ObjectType.OBJ;
        var sync = g.AddComponent<SFSObjSyncHandler>();
        sync.objType = SFSObjSyncManager.ObjType.OTHER_OBJECT;
        sync.objID = id;
        Set(sync, "tickRate", 0.2f);
    }

    // Scene 0's Simulation inspector fields: the patient, IED and tarp prefabs the scene loader
    // spawns, the nameplate and the zone indicator MyPlayer and the patients use.
    static void SetSimulationPrefabs(Simulation sim)
    {
        foreach (FieldInfo f in typeof(Simulation).GetFields())
        {
            if (f.FieldType == typeof(PatientBase)) f.SetValue(sim, BlastBody(PatientPrefab(f.Name)));
            if (f.Name.StartsWith("IED_")) f.SetValue(sim, IEDPrefab(f.Name));
        }
        sim.tarp = Host.Prefab("Tarp");
        sim.tarp.tag = "Tarp";
        sim.tarp.AddComponent<MeshRenderer>();
        sim.tarp.AddComponent<BoxCollider>().size = new Vector3(2, 0.05f, 2);
        sim.tarp.AddComponent<HelixColor>();
        // The name over an avatar; Player writes its status line (the first child).
        sim.NamePlate = Host.Prefab("NamePlate");
        sim.NamePlate.AddComponent<TextMeshPro>();
        sim.NamePlate.AddComponent<Nameplate>();
        Child(sim.NamePlate, "Status", new Vector3(0, 0.3f, 0)).AddComponent<TextMeshPro>();
        sim.zoneIndicatorPrefab = Host.Prefab("ZoneIndicator");
        var zone = sim.zoneIndicatorPrefab.AddComponent<ZoneIndicatorHandler>();
        zone.indicator = Child(sim.zoneIndicatorPrefab, "Indicator", Vector3.zero);
        zone.indicator.AddComponent<MeshRenderer>();
        sim.indicatorContextPrefab = Host.Prefab("IndicatorContext");
        var context = sim.indicatorContextPrefab.AddComponent<IndicatorContextHandler>();
        Set(context, "indicatorText", sim.indicatorContextPrefab.AddComponent<TextMeshProUGUI>());
        Set(context, "indicatorSpriteRenderer", sim.indicatorContextPrefab.AddComponent<SpriteRenderer>());
    }

    // A blank avatar (the menu's preview and the level's model): an animator the players drive.
    static GameObject AvatarPrefab(string name)
    {
        var avatar = Host.Prefab(name);
        avatar.AddComponent<Animator>();
        return avatar;
    }

    // A blank patient: what the loader and the patient's own scripts look up on spawning.
    static PatientBase PatientPrefab(string name)
    {
        var p = Host.Prefab(name);
        p.tag = "Patient";
        p.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        p.AddComponent<Animator>();
        p.AddComponent<NavMeshAgent>().enabled = false;
        p.AddComponent<FollowScript>().enabled = false;
        var cross = Child(p, "BloodCross", new Vector3(0, 1.5f, 0)).AddComponent<UIGlanceBloodCross>();
        cross.bloodCrossRoot = Child(cross.gameObject, "Root", Vector3.zero);
        cross.bloodCrossFill = cross.bloodCrossRoot.AddComponent<Image>();
        return PatientParts(p);
    }

    // The treatment option button and injury panel the loader makes one of per bank row.
    static GameObject TreatmentOptionPrefab()
    {
        var b = Host.Prefab("TreatmentOption").AddComponent<UIActionButtonNew>();
        b.renderer = Child(b.gameObject, "Image", Vector3.zero).AddComponent<SpriteRenderer>();
        b.imageTransform = b.renderer.transform;
        foreach (string o in new[] { "highlightGlowObject", "progressOverlayObject", "completionOverlayObject", "inactiveOverlayObject" })
        {
            Set(b, o, Child(b.gameObject, o, Vector3.zero));
        }
        return b.gameObject;
    }

    static GameObject InjuryPanelPrefab()
    {
        var p = Host.Prefab("InjuryPanel").AddComponent<UIPanelHandler>();
        p.renderer = Child(p.gameObject, "Image", Vector3.zero).AddComponent<SpriteRenderer>();
        p.imageTransform = p.renderer.transform;
        p.highlightGlowObject = Child(p.gameObject, "Glow", Vector3.zero);
        p.subpanelNameText = Child(p.gameObject, "Name", Vector3.zero).AddComponent<TextMeshProUGUI>();
        p.optionTransforms.Add(Child(p.gameObject, "Option", Vector3.zero).transform);
        return p.gameObject;
    }

    // The menu MyPlayer opens over a clicked player; its one button is a clickable on the UI layer.
    static GameObject ActionMenuPrefab()
    {
        var menu = Host.Prefab("PlayerActionMenu");
        menu.AddComponent<UIActionMenu>();
        ActionButton(menu, "Join", Core.Action.PLAYER_JOIN, Vector3.zero, new Vector3(2, 1, 0.2f));
        return menu;
    }

    // A clickable UIActionButtonNew (the menus' and panels' buttons) with its label and its glow.
    static UIActionButtonNew ActionButton(GameObject parent, string label, Core.Action action, Vector3 localPosition, Vector3 size)
    {
        var go = Child(parent, label, localPosition);
        Clickable(go, size);
        var button = go.AddComponent<UIActionButtonNew>();
        button.boundAction.displayName = label;
        button.boundAction.action = action;
        button.displayTextTMP = go.AddComponent<TextMeshProUGUI>();
        button.highlightGlowObject = Child(go, "Glow", Vector3.zero);
        button.highlightGlowObject.SetActive(false);
        return button;
    }

    // A world clickable: tag Clickable, layer UI, a box the crosshair's ray hits.
    static BoxCollider Clickable(GameObject g, Vector3 size)
    {
        g.tag = "Clickable";
        g.layer = LayerMask.NameToLayer("UI");
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    // The counts of the player looked at (shown by MyPlayer's raycast).
    static PatientDisplayManager PatientsDisplay(GameObject player)
    {
        var ui = Child(player, "PlayerPatientsDisplay", Vector3.zero);
        ui.SetActive(false);
        var display = ui.AddComponent<PatientDisplayManager>();
        Set(display, "isPlayerPatientsDisplay", true);
        Set(display, "content", Child(ui, "Content", Vector3.zero));
        foreach (string c in new[] { "white", "green", "yellow", "red", "black" })
        {
            Set(display, c + "Text", Child(ui, c + "Text", Vector3.zero).AddComponent<Text>());
            Set(display, c + "BG", Child(ui, c + "BG", Vector3.zero).AddComponent<Image>());
        }
        return display;
    }

    static void StartPoint(string name, Vector3 position)
    {
        var point = new GameObject(name).AddComponent<PlayerStartPoint>();
        point.Name = name;
        point.transform.position = position;
    }
}
