// The level scene's patient part as the editor's scene and prefabs would hold it:
// the patient prefab's parts (Level.cs's PatientPrefab ends in PatientParts), its glance card and
// assessment panel, the parts the loader's treatment and injury prefabs lack, MyPlayer's patient
// notices and menus, the legacy 2D medical module and the paper tag sheets (resources FloridaTag and
// SmartTag). Panel buttons are world clickables (tag Clickable, layer UI) laid out in the panel's
// plane; the HUD's and the module's buttons are uGUI buttons wired as the inspector would.
using System.Linq;
using BehaviorDesigner.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scenes
{
    /// <summary>
    /// Shared by every patient prefab: the first PatientParts call builds the glance card and the
    /// assessment panel, and each later patient reuses the same two. So the several PatientBase
    /// fields SetSimulationPrefabs fills all point at one glance prefab and one panel prefab.
    /// </summary>
    static GameObject glancePrefab, panelPrefab;

    static partial void AddLevelPatients()
    {
        // Needs the MyPlayer made by AddLevelPlayer, along with its MedModule and panel loader.
        // With no MyPlayer in the scene FindObjectOfType gives null and the next line throws.
        var me = Object.FindObjectOfType<MyPlayer>();
        var hud = Node("PatientHUD", me.transform);
        me.treatmentAbortWarningDisplay = Group("AbortWarning", hud.transform, false, "Stay with your patient or the treatment stops.");
        me.treatmentAbortedNoticeDisplay = Group("TreatmentAborted", hud.transform, false, "Treatment aborted.");
        me.panelClosedNoticeDisplay = Group("PanelClosed", hud.transform, false, "Patient panel closed.");
        me.patientFollowingStatusDisplay = Node("PatientFollowStatus", hud.transform, false);
        me.patientFollowingPatientNameText = Node<Text>("PatientName", me.patientFollowingStatusDisplay.transform);
        me.patientFollowStatementText = Node<Text>("Statement", me.patientFollowingStatusDisplay.transform);
        me.patientFollowingTimer = 3;

        // The error panel (a patient following another player) offers to take the patient.
        me.errorMenu = Node("ErrorMenu", hud.transform, false);
        // The name and text pairs fill the menu's message Text and the two notices it shows: a
        // patient already following someone, and a pickup during a treatment.
        me.errorMenuScript = Set(me.errorMenu.AddComponent<UnavailbleMenuManager>(), "displayText", Node<Text>("Message", me.errorMenu.transform),
            "patientPickupAlreadyFollowing", "This patient is following", "patientPickupDuringTreatment", "Finish the treatment first.");
        // The take handler sits on the error menu itself, so the Take patient button both hides
        // the menu and calls take.OnTakePatientFromPlayer.
        var take = me.errorMenu.AddComponent<UIActionMenu>();
        Btn("CloseError", me.errorMenu.transform, "Close", me.errorMenuScript.OnClose);
        Btn("TakePatient", me.errorMenu.transform, "Take patient", () => me.errorMenu.SetActive(false)).onClick.AddListener(take.OnTakePatientFromPlayer);
        me.patientFollowingMenu = Node("TakePatientMenu", hud.transform, false);
        me.patientFollowingMenuPlayerText = Node<Text>("FromPlayer", me.patientFollowingMenu.transform);
        // The confirm and give-back buttons hang under the HUD next to the take menu, not inside
        // it.
        me.patientFollowingButtons = Node("TakePatientButtons", hud.transform, false);
        Btn("ConfirmTake", me.patientFollowingButtons.transform, "Take", me.OnTakePatientConfirm);
        Btn("CancelTake", me.patientFollowingButtons.transform, "Give back", me.OnTakePatientCancel);

        // The MedicalModuleSync component was added to the player in Level.cs; only its UI is
        // built here, under the HUD.
        MedModule(me.MedModule, Node("MedModule", hud.transform).transform);
        me.gameObject.AddComponent<SFSTagData>();
        me.gameObject.AddComponent<LoadTag>();
        // TagSheet picks each widget's kind from the field name. "breathing" and "walking" become
        // checkboxes, each "tearoff_" name a tear-off strip, and "patient_name" and "notes" text
        // inputs.
        Host.RegisterResource("FloridaTag", TagSheet("FloridaTag", "patient_name", "notes", "breathing", "walking",
            "tearoff_greenL", "tearoff_greenR", "tearoff_yellowL", "tearoff_yellowR", "tearoff_redL", "tearoff_redR", "tearoff_blackL", "tearoff_blackR"));
        // "fold-MINOR" becomes an option of field "fold" with value "MINOR", and "black_tag" a
        // checkbox.
        Host.RegisterResource("SmartTag", TagSheet("SmartTag", "patient_name", "fold-MINOR", "fold-DELAYED", "fold-IMMEDIATE", "black_tag"));

        // The loader's treatment option and injury panel prefabs (Level.cs) as the panels use them.
        var option = me.panelLoaderScript.treatmentOptionPrefab.GetComponent<UIActionButtonNew>();
        // The Level.cs option prefab has no collider. It gets the same 0.1 × 0.08 × 0.01 clickable
        // box as PanelButton's buttons.
        Clickable(option.gameObject, new Vector3(0.1f, 0.08f, 0.01f));
        option.boundAction.displayName = option.name;
        option.boundAction.action = Core.Action.EXECUTE_TREATMENT_OPTION;
        // The action set just above makes ButtonParts mark it as a treatment option button. Its
        // overlays already exist from TreatmentOptionPrefab, so only the description and load bar
        // are added.
        ButtonParts(option);
        me.panelLoaderScript.injuryPanelPrefab.GetComponent<UIPanelHandler>().descriptionHandler = me.panelLoaderScript.injuryPanelPrefab.AddComponent<DescriptionHandler>();
    }

    // The parts of a patient its scripts look up, on the blank body of Level.cs's PatientPrefab.
    static SimplePatient PatientParts(GameObject p)
    {
        p.AddComponent<NavMeshObstacle>();
        p.AddComponent<MedMath>();
        p.AddComponent<BehaviorTree>().enabled = false;
        // Local bounds centred 0.5 up with height 1 span y 0 to 1 from the patient's root, 0.6
        // wide and 0.4 deep.
        Node<SkinnedMeshRenderer>("Body", p.transform).localBounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.4f));
        var lerp = p.AddComponent<LerpHandler>();
        lerp.type = LerpHandler.ObjectType.PATIENT;
        // Same tick rate as Synced gives scene objects; no objID is set on the prefab.
        Set(p.AddComponent<SFSObjSyncHandler>(), "objType", SFSObjSyncManager.ObjType.PATIENT, "tickRate", 0.2f);
        var markers = p.AddComponent<InjuryMarkerHandler>();
        foreach (string m in new[] { "head", "torso", "armLeft", "armRight", "legLeft", "legRight" })
        {
            // Two hidden markers per body part: "head" fills marker_head and marker_treat_head,
            // and so on for all six parts.
            Set(markers, "marker_" + m, Node("marker_" + m, p.transform, false), "marker_treat_" + m, Node("marker_treat_" + m, p.transform, false));
        }
        var patient = p.AddComponent<SimplePatient>();
        patient.lerpScript = lerp;
        var tag = Node<Tag>("Tag", p.transform, false);
        tag.gameObject.AddComponent<MeshRenderer>();
        Set(patient, "tagObj", tag.gameObject);
        // The tourniquet script gets a reference back to its patient and one node per limb, named
        // as the medical module's limb marks are.
        patient.tourniquets = Set(Node<SimpleTourni>("Tourniquets", p.transform), "pat", patient,
            "LAT", Node("LAT", p.transform), "RAT", Node("RAT", p.transform), "LLT", Node("LLT", p.transform), "RLT", Node("RLT", p.transform));
        // 1.9 above the root; the glance card's handler follows this point.
        patient.anchor = Child(p, "Anchor", new Vector3(0, 1.9f, 0)).transform;
        if (glancePrefab == null) glancePrefab = GlancePanelPrefab();
        if (panelPrefab == null) panelPrefab = PatientPanelPrefab();
        patient.prefabGlancePanel = glancePrefab;
        patient.patientPanelPrefab = panelPrefab;
        return patient;
    }

    // The card over a nearby patient: the handler (root) follows the anchor, the card is clickable.
    static GameObject GlancePanelPrefab()
    {
        var root = Host.Prefab("GlancePanel");
        var card = Node<UIGlancePanel>("Card", root.transform);
        card.glancePanelHandler = root.AddComponent<UIGlancePanelHandler>();
        Clickable(card.gameObject, new Vector3(0.4f, 0.2f, 0.01f));
        var window = Node("Window", card.transform);
        card.elements = new UIGlancePanel.UIGlancePanelElementReferences
        {
            textInfoName = Node<Text>("Name", window.transform), textInfoSecondary = Node<Text>("Info", window.transform),
            textWitness = Node<TextMeshProUGUI>("Witness", window.transform), textTag = Node<Text>("TagText", window.transform),
            windowRoot = window, windowBase = window.AddComponent<RectTransform>(), windowGlow = Node<Image>("Glow", window.transform),
            windowBorder = Node<Image>("Border", window.transform), windowFill = Node<Image>("Fill", window.transform),
            tagPanelFill = Node<Image>("TagFill", window.transform), tagPanelBorder = Node<Image>("TagBorder", window.transform),
            bloodCrossRoot = Node("BloodCross", card.transform), connectorLineTop = Node<LineRenderer>("LineTop", card.transform),
            connectorLineBottom = Node<LineRenderer>("LineBottom", card.transform),
        };
        // Set after the initializer because it needs bloodCrossRoot, which only exists once the
        // initializer has run.
        card.elements.bloodCrossFill = card.elements.bloodCrossRoot.AddComponent<Image>();
        card.elements.tagPanelFill.gameObject.AddComponent<RectTransform>();
        // One border colour per tag level, matching the panel's P0–P3 tag buttons: P0 black, P1
        // red, P2 yellow, P3 green.
        card.colors = new UIGlancePanel.UIGlancePanelColorSet { borderP0 = Color.black, borderP1 = Color.red, borderP2 = Color.yellow, borderP3 = Color.green };
        return root;
    }

    // The assessment panel, in its own plane (x along it, y up; the player reads it from -z).
    static GameObject PatientPanelPrefab()
    {
        var root = Host.Prefab("PatientPanel");
        var panel = root.AddComponent<UIPanelManager>();
        var surface = Node<BoxCollider>("Surface", root.transform);
        surface.tag = "Patient Panel";
        surface.gameObject.layer = LayerMask.NameToLayer("UI");
        // The surface is 0.8 × 0.5 and centred 0.02 behind the button plane. Its front face is at
        // z 0.0175, and a button's 0.01-deep box at z 0 spans −0.005 to 0.005. A ray from −z
        // therefore hits a button before the surface.
        surface.size = new Vector3(0.8f, 0.5f, 0.005f);
        surface.center = new Vector3(0, 0, 0.02f);
        var treat = Node("Treatment", root.transform);
        panel.treatmentPanel = treat;
        panel.commandPanel = Node("Command", root.transform, false);
        panel.abortPanel = Node("Abort", root.transform, false);
        panel.patientName = Text("PatientName", treat.transform);
        panel.patientAgeSex = Text("AgeSex", treat.transform);
        // Eight vital reading texts, Vital0 to Vital7.
        panel.vitalReadings = Enumerable.Range(0, 8).Select(i => Text("Vital" + i, treat.transform)).ToList();
        panel.selectedDescription = Text("Selected", treat.transform);
        panel.contentScroll = Node<ScrollRect>("Scroll", treat.transform);
        var grid = Child(treat, "Grid", new Vector3(0, 0.15f, 0)).AddComponent<GridLayoutGroup>();
        Set(panel, "witnessText", Text("Witness", treat.transform), "grid", grid);
        // BATH sits at the grid's height, left of it, as a fixed treatment button rather than one
        // the loader spawns.
        var bath = PanelButton(treat, "BATH", Core.Action.EXECUTE_TREATMENT_OPTION, -0.25f, 0.15f);
        bath.template.name = "BATH";
        bath.template.tID = 7;
        panel.fixedTreatmentButtons.Add(bath);
        PanelButton(treat, "ClosePanel", Core.Action.CLOSE_PATIENT_PANEL, 0.25f, 0.15f);
        var tags = new[] { Core.Action.SET_TAG_P0, Core.Action.SET_TAG_P1, Core.Action.SET_TAG_P2, Core.Action.SET_TAG_P3 };
        // x = −0.3 + 0.15·i puts P0–P3 at −0.3, −0.15, 0 and 0.15. NoTag at 0.3 completes a row of
        // five 0.15 apart at y −0.15.
        for (int i = 0; i < 4; i++) panel.tagButtons.Add(PanelButton(treat, "P" + i, tags[i], -0.3f + 0.15f * i, -0.15f));
        PanelButton(treat, "NoTag", Core.Action.SET_TAG_NONE, 0.3f, -0.15f);
        PanelButton(treat, "PickUp", Core.Action.PICK_UP, 0, -0.22f).button = UIActionButtonNew.Button.PICKUP; // carrying
        // The abort buttons move 0.01 further toward the reader, in front of the treatment plane.
        PanelButton(panel.abortPanel, "ConfirmAbort", Core.Action.ABORT_CONFIRM, -0.1f, 0).transform.localPosition += new Vector3(0, 0, -0.01f);
        PanelButton(panel.abortPanel, "CancelAbort", Core.Action.ABORT_CANCEL, 0.1f, 0).transform.localPosition += new Vector3(0, 0, -0.01f);

        // Handler i and player i are made in the same pass, so videoPlayers[i] belongs to
        // videoHandlers[i].
        panel.videoPlayers = new VideoPlayer[3];
        for (int i = 0; i < 3; i++)
        {
            var handler = Node<UIVideoHandler>("Video" + i, treat.transform);
            handler.videoTitle = Text("Title", handler.transform);
            handler.loadBarScript = Bar(handler.gameObject);
            panel.videoPlayers[i] = Node<VideoPlayer>("Player", handler.transform, false);
            panel.videoPlayers[i].gameObject.AddComponent<RawImage>();
            panel.videoHandlers.Add(handler);
        }
        panel.sortingLayerHandler = Node<UISortingLayerHandler>("Mask", root.transform);
        panel.sortingLayerHandler.thisMask = panel.sortingLayerHandler.gameObject.AddComponent<SpriteMask>();

        // The zone around the patient: leaving the inner sphere warns, leaving the outer one aborts
        // the treatment and closes the panel.
        var close = Node<CloseHandler>("Zone", root.transform);
        Set(close, "activePatientPanel", panel);
        panel.closeHandler = close;
        foreach (var type in new[] { ColliderHandler.ColliderType.INTERIOR, ColliderHandler.ColliderType.EXTERIOR })
        {
            var zone = Node<ColliderHandler>(type.ToString(), close.transform);
            // Ignore Raycast keeps the trigger spheres out of default raycasts, so the crosshair's
            // ray reaches the panel buttons through them.
            zone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            zone.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            zone.colliderType = type;
            zone.handler = close;
        }
        return root;
    }

    /// <summary>
    /// Every panel button is a 0.1 × 0.08 × 0.01 clickable at (x, y, 0) in the panel plane,
    /// finished by ButtonParts.
    /// </summary>
    static UIActionButtonNew PanelButton(GameObject parent, string name, Core.Action action, float x, float y)
    {
        return ButtonParts(ActionButton(parent, name, action, new Vector3(x, y, 0), new Vector3(0.1f, 0.08f, 0.01f)));
    }

    // A patient panel's button: its overlays, description and progress bar.
    static UIActionButtonNew ButtonParts(UIActionButtonNew b)
    {
        // True only for EXECUTE_TREATMENT_OPTION buttons: BATH and the loader's option prefab.
        Set(b, "isTreatmentOptionButton", b.boundAction.action == Core.Action.EXECUTE_TREATMENT_OPTION);
        foreach (string o in new[] { "progressOverlayObject", "completionOverlayObject", "inactiveOverlayObject" })
        {
            // Reads the public field by reflection and fills only overlays still null. Overlays
            // already wired, as on TreatmentOptionPrefab, are kept.
            if (typeof(UIActionButtonNew).GetField(o).GetValue(b) == null) Set(b, o, Node(o, b.transform, false));
        }
        // Each button gets its own description handler and load bar.
        b.descriptionHandler = b.gameObject.AddComponent<DescriptionHandler>();
        b.loadBarScript = Bar(b.gameObject);
        return b;
    }

    static LoadBar Bar(GameObject g)
    {
        var bar = Node<LoadBar>("LoadBar", g.transform);
        // The bar's Image on the LoadBar child is its fill.
        bar.loadBar = bar.gameObject.AddComponent<Image>();
        return bar;
    }

    // The legacy 2D medical module: tag and ribbon, tourniquet marks, six injury panels of three
    // treatment buttons and the assessment button, each calling ButtonHit as wired in the inspector.
    static void MedModule(MedicalModuleSync module, Transform ui)
    {
        module.Tag = Node<RawImage>("Tag", ui, false).gameObject;
        module.Ribbon = Node<RawImage>("Ribbon", ui, false).gameObject;
        module.LAT = Node("LAT", ui, false);
        module.RAT = Node("RAT", ui, false);
        module.LLT = Node("LLT", ui, false);
        module.RLT = Node("RLT", ui, false);
        module.treatmentWarningMessage = Group("TreatmentWarning", ui, false, "Wait for the current treatment.");
        module.VideoScreen = Node("VideoScreen", ui, false);
        for (int n = 1; n <= 6; n++)
        {
            var panel = Node("Panel" + n, ui, false);
            // Fills the module's fields Panel1 to Panel6 by name.
            Set(module, "Panel" + n, panel);
            Node<Text>("Title", panel.transform);
            Node<Text>("Description", panel.transform);
            for (int b = 1; b <= 3; b++)
            {
                // Declared inside the loop so each lambda keeps its own name: panel 2's third
                // button calls ButtonHit("Panel2_Button3").
                string hit = "Panel" + n + "_Button" + b;
                // The button gets no label of its own; its text is the child Text.
                Node<Text>("Text", Btn("Button" + b, panel.transform, null, () => module.ButtonHit(hit)).transform);
            }
        }
        Btn("BATH", ui, "Assess", () => module.ButtonHit("BATH"));
    }

    // A paper tag sheet (NGUI): its id label and a widget per field, named after the field: a
    // checkbox, an option ("field-value"), a tear-off strip ("tearoff_...") or else a text input.
    static GameObject TagSheet(string name, params string[] fields)
    {
        var sheet = Host.Prefab(name);
        // The id label, with its TagID script, comes first, ahead of the field widgets.
        Node<UILabel>("TagID", sheet.transform).gameObject.AddComponent<TagID>();
        foreach (string f in fields)
        {
            var w = Node(f, sheet.transform);
            Node<UISprite>("Background", w.transform);
            // Every widget gets both sprites, whatever its kind.
            Node<UISprite>("Checkmark", w.transform);
            // Checked first, so a tear-off name goes to the tear-off branch whatever else it
            // contains.
            if (f.StartsWith("tearoff_"))
            {
                w.AddComponent<BoxCollider>();
                // The box lets the strip be clicked; the one Strip sprite is what the tear-off
                // acts on.
                Set(w.AddComponent<TagTearOffOption>(), "field_id", f, "targets", new[] { Node<UISprite>("Strip", w.transform).gameObject });
            }
            else if (f.Contains('-'))
            {
                w.AddComponent<UICheckbox>();
                // "fold-DELAYED" gives field_id "fold" and optionValue "DELAYED". The three fold
                // options share one field, each with its own checkbox.
                Set(w.AddComponent<TagStringOption>(), "field_id", f.Split('-')[0], "optionValue", f.Split('-')[1]);
            }
            else if (f == "breathing" || f == "walking" || f == "black_tag")
            {
                w.AddComponent<UICheckbox>();
                w.AddComponent<TagCheckbox>().field_id = f;
            }
            else
            {
                w.AddComponent<UIInput>();
                w.AddComponent<UIInputSubmitOnDeselect>();
                // Any other name, such as "patient_name" or "notes", becomes a text input capped
                // at 60 characters that submits when deselected.
                Set(w.AddComponent<TagTextInput>(), "field_id", f, "maxlen", 60);
            }
        }
        return sheet;
    }
}
