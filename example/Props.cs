// The level scene's props part as the editor's scene would hold it: a door of each
// networked kind, a room with its door group, door panel, room switcher, door slot and style and
// option panels (asset bundle "nimsprobundle": blank style prefabs and icons), a paint room, the
// HUD display, compass and north marker, the admin menu, and MyPlayer's impact prefabs. Scene 0's
// prefabs get what these jobs look up on them: the IEDs, the patients' blast body, the armed
// avatar (3) and the spectator avatar (4).
using System.Collections.Generic;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void AddLevelProps()
    {
        var me = GameObject.Find("Actor_MyPlayer").GetComponent<MyPlayer>();
        StartPoint("Start C", new Vector3(30, 0, 0));
        AddDoors();
        AddRoom();
        // The paint room around start point C: inside it the paint gun's colour can be changed.
        Trigger("PaintRoom", new Vector3(30, 1.5f, 0), new Vector3(6, 3, 3)).AddComponent<PaintZone>();
        AddHud(me);
        AddAdminMenu(me);
        foreach (string impact in new[] { "dirt", "concrete", "wood", "water", "spark", "blood" })
        {
            Set(me, impact + "Prefab", Host.Prefab("Impact_" + impact));
        }
        me.outofammo = new AudioClip { name = "OutOfAmmo" };
        me.reloading = new AudioClip { name = "Reloading" };
        me.selfhit = new AudioClip { name = "SelfHit" };
        // The player action menu also offers Rescue (below Join): an injured player becomes a patient.
        ActionButton(me.actionMenuPlayerPrefab, "Rescue", Core.Action.PLAYER_RESCUE, new Vector3(0, -1.5f, 0), new Vector3(2, 1, 0.2f));
    }

    // A patient prefab's (Level.cs) standing body a blast's line of sight meets on its way to the
    // anchor, on the layer blasts affect.
    static PatientBase BlastBody(PatientBase p)
    {
        var body = Child(p.gameObject, "BlastBody", Vector3.zero);
        body.tag = "Patient";
        body.layer = LayerMask.NameToLayer("AffectedByForce");
        var capsule = body.AddComponent<CapsuleCollider>();
        capsule.height = p.anchor.localPosition.y + 0.1f;
        capsule.center = new Vector3(0, capsule.height / 2, 0);
        capsule.radius = 0.3f;
        return p;
    }

    // Doors in front of start point C: a swinging door, a railway car door and a sliding door; a VR
    // door with a handle and the hand button that opens every door, out of the way.
    static void AddDoors()
    {
        var office = new GameObject("Door_Office");
        office.transform.position = new Vector3(30, 0, 2);
        Leaf(Child(office, "Leaf", Vector3.zero), "Door");
        office.AddComponent<SimplifiedDoors>();

        var rail = Leaf(new GameObject("RailDoor_1"), "RailwayDoor");
        rail.transform.position = new Vector3(33, 0, 2);
        rail.AddComponent<InteractableObject>()._highlighers = new List<cakeslice.Outline> { rail.AddComponent<cakeslice.Outline>() };
        var railDoor = rail.AddComponent<RailwayCarDoors>();
        railDoor.OuterDoor = Child(rail, "OuterDoor", Vector3.zero);
        railDoor.InnerDoor = Child(rail, "InnerDoor", Vector3.zero);

        var sliding = new GameObject("Door_Sliding").AddComponent<DoorScript2>();
        sliding.transform.position = new Vector3(36, 0, 2);
        sliding.DoorType = DoorScript2.doorType.AUTOMATIC;
        sliding.openStyle = DoorScript2.OpenStyle.KeyPress;
        sliding.ColliderDistance = new Vector3(3, 3, 4);
        sliding.tags = new[] { "Player" };
        sliding.doorBody = Child(sliding.gameObject, "Panel", Vector3.zero);

        var frame = Child(Child(new GameObject("Room_VR"), "Wall", Vector3.zero), "Frame", Vector3.zero);
        frame.transform.root.position = new Vector3(60, 0, -20);
        var vrDoor = Child(frame, "VRDoor", Vector3.zero);
        Child(vrDoor, "Leaf", new Vector3(0, 1.1f, 0)).AddComponent<MeshRenderer>();
        var handle = Child(vrDoor, "Handle", new Vector3(0.4f, 1, 0)).AddComponent<BoxCollider>();
        handle.size = new Vector3(0.1f, 0.1f, 0.1f);
        handle.isTrigger = true;
        handle.gameObject.AddComponent<DoorhandleTriggers>();
        vrDoor.AddComponent<VRDoors>();

        var openAll = Trigger("OpenAllDoors", new Vector3(60, 1, -18), new Vector3(0.1f, 0.1f, 0.1f));
        openAll.AddComponent<Image>();
        Set(openAll.AddComponent<ToggleDoorsOpen>(), "open", true);
    }

    // A door's leaf: what rays and clicks hit.
    static GameObject Leaf(GameObject leaf, string tag)
    {
        leaf.tag = tag;
        leaf.AddComponent<MeshRenderer>();
        var box = leaf.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1.1f, 0);
        box.size = new Vector3(1, 2.2f, 0.1f);
        return leaf;
    }

    // A room the switcher moves between spots (hold Z or X, press 1-3): its door group with the
    // panel that picks the door set by touch, and a door slot whose style and option panels load
    // styles from the asset bundle by touch.
    static void AddRoom()
    {
        const string bundle = "nimsprobundle/";
        foreach (string id in new[] { "door_wood", "door_glass" })
        {
            var style = Host.Prefab(id);
            var looks = new List<GameObject>();
            for (int i = 0; i < 2; i++)
            {
                var look = Child(style, "Option" + i, Vector3.zero);
                look.SetActive(i == 0);
                Set(look.AddComponent<StyleOption>(), "optionIcon", new Sprite { name = id + i });
                looks.Add(look);
            }
            Set(style.AddComponent<GenericStyle>(), "options", looks, "objectID", id, "objectType", AssetObjectTypes.ObjectTypes.Door,
                "orientation", AssetObjectTypes.Orientations.Left);
            Host.RegisterResource(bundle + id, style);
            var icon = Icon("icon_" + id);
            Set(icon.AddComponent<StyleIcon>(), "assetID", id, "objectType", AssetObjectTypes.ObjectTypes.Door, "orientation", AssetObjectTypes.Orientations.Left);
            Host.RegisterResource(bundle + "icon_" + id, icon);
        }

        var room = new GameObject("Room");
        room.transform.position = new Vector3(50, 0, 10);
        var group = Child(room, "DoorGroup_1", Vector3.zero);
        foreach (string set in new[] { "DoubleDoorIn", "DoubleDoorOut", "LeftDoorIn", "LeftDoorOut", "RightDoorIn", "RightDoorOut", "Wall1", "Wall2", "DoubleWall" })
        {
            Child(group, set, Vector3.zero);
        }
        var doors = Set(group.AddComponent<DoorGroup>(), "setting", DoorGroup.DoorSetting.DoubleDoorIn);
        var panel = Child(room, "DoorPanel_1", new Vector3(-2, 1.5f, 0));
        for (int i = 0; i < 8; i++)
        {
            var mode = Child(panel, "Mode" + i, new Vector3(0, 0, i * 0.3f));
            mode.AddComponent<Image>();
            var box = mode.AddComponent<BoxCollider>();
            box.size = new Vector3(0.2f, 0.2f, 0.2f);
            box.isTrigger = true;
            Set(mode.AddComponent<PanelIcon>(), "index", i);
        }
        Set(panel.AddComponent<DoorPanel>(), "doorGroup", doors);
        Set(new GameObject("RoomSwitcher").AddComponent<RoomSwitcher>(), "doorGroups", new List<DoorGroup> { doors, doors, doors, doors, doors, doors },
            "zone1Spots", new List<Vector3> { new Vector3(50, 0, 10), new Vector3(50, 0, 30), new Vector3(50, 0, 50) },
            "zone2Spots", new List<Vector3> { new Vector3(70, 0, 10), new Vector3(70, 0, 30), new Vector3(70, 0, 50) }, "room", room);

        var slot = Node("Slot_Door_1", room.transform, false);
        slot.transform.localPosition = new Vector3(0, 0, 5);
        Set(slot.AddComponent<DoorSlot>(), "defaultObjectID", "door_wood", "orientation", AssetObjectTypes.Orientations.Left);
        slot.SetActive(true);
        var styles = IconPanel<StylePanel>("StylePanel_1", room, new Vector3(2, 1.5f, 0));
        Set(styles, "slotObject", slot, "rect", styles.GetComponent<ScrollRect>(), "content", styles.GetComponent<ScrollRect>().content);
        var options = IconPanel<OptionPanel>("OptionPanel_1", room, new Vector3(2, 0.5f, 0));
        var optionIcon = Icon("OptionIcon");
        optionIcon.AddComponent<OptionsIcon>();
        Set(options, "slotName", slot.name, "rect", options.GetComponent<ScrollRect>(), "content", options.GetComponent<ScrollRect>().content,
            "iconObject", optionIcon, "defaultIcon", new Sprite { name = "NoOptions" });
    }

    // An icon a hand touches: image, trigger box, rect.
    static GameObject Icon(string name)
    {
        var icon = Host.Prefab(name);
        icon.AddComponent<RectTransform>();
        icon.AddComponent<Image>();
        icon.AddComponent<BoxCollider>().isTrigger = true;
        return icon;
    }

    // A world-space scrolling strip of icons (0.01 scale; three icons show at a time).
    static T IconPanel<T>(string name, GameObject parent, Vector3 position) where T : Component
    {
        var panel = Child(parent, name, position);
        panel.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        var scroll = panel.AddComponent<ScrollRect>();
        scroll.viewport = Child(panel, "Viewport", Vector3.zero).AddComponent<RectTransform>();
        scroll.viewport.sizeDelta = new Vector2(712.5f, 100);
        scroll.content = Child(scroll.viewport.gameObject, "Content", Vector3.zero).AddComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(712.5f, 100);
        return panel.AddComponent<T>();
    }

    // The HUD: unit, followed player, vehicle and carried-patient icons; the injured display; the
    // compass with its gunshot arrows, and the map's north; MyPlayer's compass camera.
    static void AddHud(MyPlayer me)
    {
        var hud = new GameObject("HUD");
        me.playerInjuredDisplay = Node("InjuredDisplay", hud.transform, false);
        var icons = new List<GameObject>();
        var names = new List<Text>();
        var borders = new List<Image>();
        var backs = new List<Image>();
        for (int i = 0; i < 4; i++)
        {
            var icon = Node("PatientIcon" + i, hud.transform, false);
            icons.Add(icon);
            names.Add(Node<Text>("Name", icon.transform));
            borders.Add(Node<Image>("Border", icon.transform));
            backs.Add(Node<Image>("Back", icon.transform));
        }
        // The followed player's and the vehicle's names show on their icons.
        var following = Node("FollowingIcon", hud.transform);
        var vehicle = Node("VehicleIcon", hud.transform);
        me.hudDisplayScript = Set(hud.AddComponent<HUDDisplayManager>(), "unitIcon", Node("UnitIcon", hud.transform),
            "followingIcon", following, "vehicleIcon", vehicle,
            "unitText", Node<Text>("UnitText", hud.transform), "followingText", Node<Text>("FollowingText", following.transform),
            "vehicleText", Node<Text>("VehicleText", vehicle.transform), "patientIcons", icons, "patientNames", names,
            "patientColorBorder", borders, "patientColorBG", backs, "tickRate", 30f);
        // Over the player, where the vehicles take it from and put it back.
        var compass = Child(me.gameObject, "[UI_Compass]", new Vector3(0, 2.2f, 0)).AddComponent<Compass>();
        foreach (string arrow in new[] { "Front", "Back", "Left", "Right" })
        {
            Set(compass, arrow + "sound", Child(compass.gameObject, arrow + "Sound", Vector3.zero));
        }
        compass.Heading = Child(compass.gameObject, "Heading", Vector3.zero);
        compass.anchor = Child(compass.gameObject, "Anchor", Vector3.zero).transform;
        new GameObject("MapNorth").AddComponent<MapNorth>();
        me.compass = Child(me.gameObject, "CompassCamera", new Vector3(0, 1.6f, 0));
        me.compass.AddComponent<Camera>();
        me.compass.AddComponent<FlareLayer>();
    }

    // The admin ("wrench") menu MyPlayer opens on "Admin Menu Toggle": main options, the asset
    // list, the placed IEDs and one IED's details with the arm buttons.
    static void AddAdminMenu(MyPlayer me)
    {
        var menu = Node("AdminMenu", me.transform, false);
        var admin = me.adminMenuScript = menu.AddComponent<AdminMenuManager>();
        me.adminMenu = menu;
        var main = Node("AdminMain", menu.transform);
        string[] mains = { "Firearms", "Speed", "Invulnerability", "GodView", "PlaceAsset", "ManageIEDs", "RecoverPatients", "Close" };
        var overlays = new List<GameObject>();
        for (int i = 0; i < mains.Length; i++)
        {
            int id = i;
            Btn("Admin" + mains[i], main.transform, mains[i], () => admin.OnSelectButton(id));
            if (i < 4) overlays.Add(Node(mains[i] + "Off", main.transform));
        }

        var assets = Node("AdminAssets", menu.transform, false);
        var labels = new List<Text>();
        string[] kinds = { "Munition A", "Munition B", "Box", "Briefcase", "Car" };
        for (int i = 0; i < kinds.Length; i++)
        {
            int id = i;
            var b = Btn("Asset" + i, assets.transform, null, () => admin.OnSelectAsset(id));
            labels.Add(Node<Text>("Label", b.transform));
            labels[i].text = kinds[i];
        }
        var assetMenu = admin.AssetMenuManager = assets.AddComponent<AssetMenuManager>();
        assetMenu.DefaultLabels = labels.ToArray();
        assetMenu.inputfield = Node<TMP_InputField>("AssetName", assets.transform);
        assetMenu.inputfield.onEndEdit.AddListener(assetMenu.OnNameChanged);

        var details = Node("AdminIEDDetails", menu.transform, false);
        var handler = details.AddComponent<IEDDetailsHandler>();
        foreach (string t in new[] { "name", "type", "explosion", "sootScale", "particleScale", "radius", "force" })
        {
            Set(handler, t + "Text", Text("IED " + t, details.transform));
        }
        foreach (string t in new[] { "sootScale", "particleScale", "radius", "force" })
        {
            var input = Node<TMP_InputField>("IED " + t + " input", details.transform);
            input.onEndEdit.AddListener(_ => handler.OnOverrideValues());
            Set(handler, t + "Input", input);
        }
        Btn("ArmDetonate", details.transform, "Detonate", handler.OnArmDetonate);
        Btn("ArmTrigger", details.transform, "Trigger", handler.OnArmTrigger);
        Btn("ArmTimer", details.transform, "Timer", handler.OnArmTimer);
        Btn("DetailsBack", details.transform, "Back", admin.BackOutOfDetailsMenu);

        var manage = Node("AdminManageIEDs", menu.transform, false);
        var iedMenu = manage.AddComponent<IEDMenuManager>();
        var rows = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            int id = i;
            var row = Btn("IED" + i, manage.transform, null, () => iedMenu.OpenIEDDetails(id));
            Node<Text>("Label", row.transform);
            rows.Add(row.gameObject);
        }
        Set(iedMenu, "iedOptions", rows, "iedDetailsMenuManager", details, "iedDetailHandlerScript", handler);
        Set(admin, "iedMenuManager", iedMenu, "mainMenuOptions", main, "assetMenuOptions", assets, "manageIEDsMenuOptions", manage,
            "iedDetailsMenu", details, "offOverlays", overlays);
    }

    // An IED prefab (Level.cs): its handler, its mesh, the trigger bounds (off until armed), death and
    // scorch clones, a piece of debris the blast syncs, the blast origin, the four effects and the scorch.
    static GameObject IEDPrefab(string name)
    {
        var ied = Host.Prefab(name);
        var handler = ied.AddComponent<IEDHandler>();
        ied.tag = "IED";
        var mesh = Child(ied, "Mesh", Vector3.zero);
        mesh.tag = "IED";
        var box = mesh.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.15f, 0);
        box.size = new Vector3(0.3f, 0.3f, 0.3f);
        var bounds = ied.AddComponent<BoxCollider>();
        bounds.isTrigger = true;
        bounds.enabled = false;
        bounds.center = new Vector3(0, 1, 0);
        bounds.size = new Vector3(2, 2, 2);
        handler.template = new IED { name = ied.name, effect = IED.Effect.FRAG, triggerBounds = bounds };
        var debris = Child(ied, "Debris", Vector3.zero);
        Synced(Child(debris, "Piece", new Vector3(0, 0.2f, 0)), "100");
        Set(handler, "mesh", mesh, "deathClone", Node("DeathClone", ied.transform, false), "scorchClone", Node("ScorchClone", ied.transform, false),
            "physicsObjs", debris, "originPoint", Child(ied, "Origin", new Vector3(0, 0.5f, 0)).transform,
            "affectedLayers", (LayerMask)LayerMask.GetMask("AffectedByForce"));
        var effects = ied.AddComponent<IEDExplosionManager>();
        foreach (string effect in new[] { "Buried", "Chemical", "Frag", "Incendiary" })
        {
            var blast = Host.Prefab("Blast_" + effect).AddComponent<IEDExplosionHandler>();
            var particles = Child(blast.gameObject, "Particles", Vector3.zero).AddComponent<ParticleSystem>();
            Set(blast, "scorchDecal", Child(blast.gameObject, "Scorch", Vector3.zero), "particleSystems", new List<ParticleSystem> { particles },
                "vfx_force", particles);
            effects.explosionEffectObjs.Add(blast.gameObject);
        }
        Child(ied, "ScorchMark", Vector3.zero).AddComponent<IEDScorchHandler>().projector = new[] { ied.AddComponent<Projector>() };
        return ied;
    }

    // Scene 0's avatar prefabs 3 (armed: a rifle, the camera mount with aiming IK, and a paint gun
    // whose selector a paint room switches on) and 4 (the spectator camera and its player list).
    static void PropsAvatars()
    {
        var armed = menuAvatars[3];
        var sync = armed.AddComponent<CameraPositionSync>();
        sync.enabled = false;
        sync.Cammount = Child(armed, "Cammount", new Vector3(0, 1.6f, 0));
        sync.Target = Child(armed, "AimTarget", new Vector3(0, 1.6f, 5));
        sync.AimingIK = armed.AddComponent<AimIK>();
        sync.AimingIK.enabled = false;
        var rifle = Child(armed, "Rifle", new Vector3(0.3f, 1.3f, 0.3f)).AddComponent<Gun>();
        rifle.GunShotShound = rifle.gameObject.AddComponent<AudioSource>();
        rifle.weaponTransformReference = rifle.transform;
        var paintGun = Child(armed, "PaintGun", new Vector3(-0.3f, 1.3f, 0.3f));
        var painter = paintGun.AddComponent<P3D_Painter>();
        var selector = Set(paintGun.AddComponent<PaintSelector>(), "paintOrigin", PaintSelector.PaintOrigin.Gun);
        selector.enabled = false;
        var raycast = paintGun.AddComponent<P3D_HoldToRaycast>();
        raycast.enabled = false;
        Set(armed.AddComponent<PaintComponentManager>(), "raycastComponents", new List<P3D_HoldToRaycast> { raycast },
            "paintSelectorComponents", new List<PaintSelector> { selector }, "painterComponents", new List<P3D_Painter> { painter });

        var spectator = menuAvatars[4];
        Child(spectator, "Body", Vector3.zero).AddComponent<MeshRenderer>();
        var camMenu = Child(spectator, "CamMenu", Vector3.zero);
        camMenu.SetActive(false);
        Set(spectator.AddComponent<ActivateCameraSlave>(), "camMenu", camMenu);
        spectator.AddComponent<CameraSlave>();
        var window = Child(camMenu, "PlayerList", Vector3.zero);
        var mask = window.AddComponent<ScrollRect>();
        mask.content = Child(window, "Content", Vector3.zero).AddComponent<RectTransform>();
        var button = Host.Prefab("ViewPlayer");
        button.AddComponent<Button>();
        Child(button, "Label", Vector3.zero).AddComponent<Text>();
        Set(camMenu.AddComponent<CamSlaveMenu>(), "buttonWindow", window, "mask", mask, "displayText", Child(camMenu, "Viewing", Vector3.zero).AddComponent<Text>(),
            "buttonPrefab", button);
    }
}
