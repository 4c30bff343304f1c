using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;

/// <summary>
/// Floating patient summary panel. It shows the name, a short age and sex line, witness status,
/// blood fill, and a border and tag coloured by triage level.
/// </summary>
public class UIGlancePanel : MonoBehaviour, IClickable
{
    [Header("Prefab Setup")]

    [Tooltip("Transform Anchor that will attatch the Glance panel to the Patient and act as a serve joint")]
    public UIGlancePanelHandler glancePanelHandler;
    
    [Tooltip("How many frames between data update ticks. For example, a value of 10 will update the panel to visually reflect the target's statistics every 10 frames (every 0.167s).")]
    public float tickRate; //The amount of frames inbetweent each update tick. Higher number saves on resources

    [Tooltip("The default size of the primary panel element with no modifications for tag or witness status.")]
    public Vector2 sizeDefault; //Size of the panel when default. Changes with taging or witness options
    [Tooltip("The default position on the primary panel element with no modifications for tag or witness status.")]
    public Vector3 posDefault; //Pos of the panel when default. Changes with taging or witness options
    [Tooltip("The default position on the tag panel element with no modifications for witness status.")]
    public Vector3 posTagDefault; //Pos of the tag panel when default. Changes with witness options
    [Tooltip("The scale factor that the panel uses to scale based on distance to target (player camera).")]
    public float scaleFactor; //The scale factor that the panel uses to scale based on distance between it and the target
    [Range(0, 1)]
    [Tooltip("The smallest percentage of the starting scale that the panel can ever be.")]
    public float minScale; //The minimum percent of the starting scale the panel can be.

    [Space(10)]
    [Header("Triage Tag Options")]

    [Tooltip("If true, the tag element is hidden when there is no tag applied to the target patient, shrinking the window slightly. Otherwise a placeholder \"Not tagged\" element is shown.")]
    public bool isUntaggedHidden = true; //If there is no tag and this is true the tag color object will be removed. Otherwise untagged state color will display.

    [Header("Witness Status Options")]

    [Tooltip("If true, the tag element is hidden when there is no tag applied to the target patient, shrinking the window slightly. Otherwise a placeholder \"Not tagged\" element is shown.")]
    public bool isNonWitnessHidden = true; //If there is no witness status available, the tag element will be removed if true and shrink the window slightly, otherwise a "No witness info: can not evacuate" element is shown

    [Space(10)]

    public UIGlancePanelElementReferences elements;
    public UIGlancePanelColorSet colors;

    [Space(10)]

    [Header("Bloodloss Meter Options")]

    [Tooltip("If true, the blood cross will not display when uninjured (100%).")]
    public bool isFullBloodHidden = true;



    [Space(10)]

    [Tooltip("The current triage rtag level displayed by this panel. Set by the target at runtime, but can be set here for testing.")]
    public Core.TriageLevel tagLevel; //The triage tag level of the target
    [Tooltip("The current ribbon triage level displayed by this panel. Set by the target at runtime, but can be set here for testing.")]
    public Core.TriageLevel ribbonLevel; //The triage ribbon level of the target
    [Tooltip("If true, the target has witness information available.")]
    public bool isWitness; //Whether the target has witness information

    [Tooltip("The size difference that the window border and fill elements have when the panel has no tag element. Typically the window shrinks.")]

    public Vector2 sizeOffsetUntagged; //The size difference the panel has when there is no tag
    [Tooltip("The position difference that the window border and fill elements have when the panel has no tag element. Typically the window shrinks.")]

    public Vector3 posOffsetUntagged; //The position difference the panel has when there is no tag

    [Tooltip("The size difference that the window border and fill elements have when the target is not a witness. Typically the window shrinks.")]

    public Vector2 sizeOffsetNotWitness; //The size difference the panel when there is no witness info
    [Tooltip("The position differece that the window border and window fill elements have when the target is not a witness. Typically the window shrinks.")]

    public Vector3 posOffsetNotWitness; //The position difference the panel when there is no witness info
    [Tooltip("The position differece that the tag panel element have when the target is not a witness. Typically the window shrinks and the tag panel moves up.")]

    public Vector3 posTagOffsetNotWitness; //The position difference the panel when there is no witness info
    /// <summary>
    /// Shared by all panels. It is not assigned anywhere in this class.
    /// </summary>
    public static IGlanceable currentHighlighted;

    private bool _isHighlighted;
    [HideInInspector]
    public bool isHighlighted { get => _isHighlighted; set => _isHighlighted = value; }

    [HideInInspector]
    public IGlanceable target;
    [HideInInspector]
    public GlanceableData data; //The GlanceableData object of the target
    private Vector2 baseScale; //The base scale of the glance panel
    bool isHighlightApplied = false;
    [SerializeField]
    Material M_Default;
    [SerializeField]
    Material M_Overlay;
    [SerializeField]
    int counter = 0;

    public InteractableObject outline;
    public PatientBase parent;

    private void Awake()
    {
        baseScale = new Vector2(1, 1);
    }

    private void Start()
    {
        ApplyData();
    }

    private void LateUpdate()
    {
    }

    public void Highlight()
    {
        // This guard makes repeated calls do nothing while the panel is already highlighted.
        if (isHighlighted) return;

        isHighlighted = true;
    }

    public void Unhighlight()
    {
        if (!isHighlighted) return;

        isHighlighted = false;
    }

    public void HighlightMaterial()
    {
        // GetComponentsInChildren also returns this object's own Transform, so the root is
        // included.
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.GetComponent<Image>() != null)
            {
                t.gameObject.GetComponent<Image>().material = M_Overlay;
            }

            if (t.gameObject.GetComponent<Text>() != null)
            {
                t.gameObject.GetComponent<Text>().material = M_Overlay;
            }

        }
    }
    /// <summary>
    /// This also resets LineRenderer materials, which HighlightMaterial leaves alone. The connector
    /// lines only change here.
    /// </summary>
    public void UnhighlightMaterial()
    {
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.GetComponent<Image>() != null)
            {
                t.gameObject.GetComponent<Image>().material = M_Default;
                
            }

            if (t.gameObject.GetComponent<Text>() != null)
            {
                t.gameObject.GetComponent<Text>().material = M_Default;
            }
            if(t.gameObject.GetComponent<LineRenderer>() != null)
            {
                t.gameObject.GetComponent<LineRenderer>().material = M_Default;
            }

        }
    }
    public void SwapMaterial()
    {
        // Neither call changes isHighlighted, so exactly one of the two branches runs.
        if (isHighlighted)
            HighlightMaterial();

        if (!isHighlighted)
            UnhighlightMaterial();
    }

    private void CheckOutline(bool isHighlighted)
    {
        
        // The outline is optional. Without one, hover state is simply not mirrored.
        if (outline != null)
        {
            if (isHighlighted) outline.OnHover();
            else outline.OnUnHover();
        }
    }

    public void CheckGlanceUnavailable(bool condition)
    {
        // Deactivating the object also stops its Unity callbacks until it is enabled again.
        gameObject.SetActive(!condition);
    }



    public void Select()
    {
        ((PatientBase)target).OpenTagMenu();
    }

    public void SetTarget(IGlanceable target)
    {
        this.target = target;
        // Kept for immediate use only. ApplyData reads target.data again.
        data = target.data;

        ApplyData();
    }

    /*
     * Updates proper colors and sizes and which panel elements are enabled or disabled
     * based on the target's status / GlanceableData
     */
    public void ApplyData()
    {
        // Any exception ends the refresh silently. Elements set before the throw keep their new
        // values.
        try
        {
            data = target.data;


            // With no data, the text, tag and witness fields keep their last values. Only colours
            // and layout are reapplied.
            if (data != null)
            {
                // Text elements - direct set
                elements.textInfoName.text = data.displayName;

                var line2 = data.displaySecondaryInfo;
                // Shortens the line, e.g. "34 y/o Male" becomes "34  M". "Female" must be replaced
                // before "Male", because "Male" is inside "Female" and would leave "FeM".
                line2 = line2.Replace("y/o", "");
                line2 = line2.Replace("Female", "F");
                line2 = line2.Replace("Male", "M");
                elements.textInfoSecondary.text = line2;

                // Misc direct set variables
                isWitness = data.isWitness;
                // ribbonLevel is not read from data here. It keeps whatever was set elsewhere or
                // in the inspector.
                tagLevel = data.tagLevel;

                // Blood bar display
                elements.bloodCrossFill.fillAmount = data.bloodLevel;

                

            }

            // General text color elements
            elements.windowFill.color = isHighlighted ? colors.fillSelected : colors.windowFill;
            elements.textInfoName.color = colors.textInfo;
            elements.textInfoSecondary.color = colors.textInfo;
            elements.textWitness.color = isWitness ? colors.textWitness : colors.textInfo;

            // Colors depending on tag level
            Core.TriageLevel totalTagLevel = tagLevel;

            // If a tag is not applied fall back to ribbon color, if there is no ribbon look like normal (white/grey)
            if (tagLevel == Core.TriageLevel.NONE && ribbonLevel != Core.TriageLevel.NONE)
                totalTagLevel = ribbonLevel;

            // Returning here skips all remaining styling, including tag text, witness text and
            // sizes.
            if (elements == null || elements.connectorLineBottom == null || elements.connectorLineTop == null)
                return;

            // A level not listed here leaves the colours from the previous refresh.
            switch (totalTagLevel)
            {
                case Core.TriageLevel.NONE:
                    elements.windowBorder.color = colors.borderDef;
                    // The chained assignment gives both ends of both connector lines the border
                    // colour.
                    elements.connectorLineBottom.startColor = elements.connectorLineBottom.endColor = elements.connectorLineTop.startColor = elements.connectorLineTop.endColor = colors.borderDef;
                    elements.tagPanelFill.color = colors.tagFillDef;
                    elements.tagPanelBorder.color = colors.borderDef;
                    elements.textTag.color = colors.textTagDef;

                    break;
                case Core.TriageLevel.P3_MINOR:
                    elements.windowBorder.color = colors.borderP3;
                    elements.connectorLineBottom.startColor = elements.connectorLineBottom.endColor = elements.connectorLineTop.startColor = elements.connectorLineTop.endColor = colors.borderP3;
                    elements.tagPanelFill.color = colors.tagFillP3;
                    elements.tagPanelBorder.color = colors.borderP3;
                    elements.textTag.color = colors.tagTextP3;
                    break;
                case Core.TriageLevel.P2_DELAYED:
                    elements.windowBorder.color = colors.borderP2;
                    elements.connectorLineBottom.startColor = elements.connectorLineBottom.endColor = elements.connectorLineTop.startColor = elements.connectorLineTop.endColor = colors.borderP2;
                    elements.tagPanelFill.color = colors.tagFillP2;
                    elements.tagPanelBorder.color = colors.borderP2;
                    elements.textTag.color = colors.tagTextP2;
                    break;
                case Core.TriageLevel.P1_IMMEDIATE:
                    elements.windowBorder.color = colors.borderP1;
                    elements.connectorLineBottom.startColor = elements.connectorLineBottom.endColor = elements.connectorLineTop.startColor = elements.connectorLineTop.endColor = colors.borderP1;
                    elements.tagPanelFill.color = colors.tagFillP1;
                    elements.tagPanelBorder.color = colors.borderP1;
                    elements.textTag.color = colors.tagTextP1;
                    break;
                case Core.TriageLevel.P0_EXPECTANT:
                    elements.windowBorder.color = colors.borderP0;
                    elements.connectorLineBottom.startColor = elements.connectorLineBottom.endColor = elements.connectorLineTop.startColor = elements.connectorLineTop.endColor = colors.borderP0;
                    elements.tagPanelFill.color = colors.tagFillP0;
                    elements.tagPanelBorder.color = colors.borderP0;
                    elements.textTag.color = colors.tagTextP0;
                    break;
            }

            switch (totalTagLevel)
            {
                case Core.TriageLevel.NONE:

                    // The placeholder text is set even when the element is hidden, so it is
                    // already correct if isUntaggedHidden is turned off.
                    elements.textTag.text = Core.GetTriageText(Core.TriageLevel.NONE, true);
                    // Disable tag element if tag is NONE and untagged is hidden 
                    elements.tagPanelFill.gameObject.SetActive(!isUntaggedHidden);
                    break;
                case Core.TriageLevel.P3_MINOR:

                    elements.textTag.text = Core.GetTriageText(Core.TriageLevel.P3_MINOR, true);
                    elements.tagPanelFill.gameObject.SetActive(true);
                    break;
                case Core.TriageLevel.P2_DELAYED:

                    elements.textTag.text = Core.GetTriageText(Core.TriageLevel.P2_DELAYED, true);
                    elements.tagPanelFill.gameObject.SetActive(true);
                    break;
                case Core.TriageLevel.P1_IMMEDIATE:

                    elements.textTag.text = Core.GetTriageText(Core.TriageLevel.P1_IMMEDIATE, true);
                    elements.tagPanelFill.gameObject.SetActive(true);
                    break;
                case Core.TriageLevel.P0_EXPECTANT:

                    elements.textTag.text = Core.GetTriageText(Core.TriageLevel.P0_EXPECTANT, true);
                    elements.tagPanelFill.gameObject.SetActive(true);


                    break;
            }

            // Update witness status text and visibility

            if (isWitness)
            {
                elements.textWitness.text = "WITNESS";
                elements.textWitness.gameObject.SetActive(true);
            }
            else
            {
                elements.textWitness.text = "Not a witness";
                // Disable this element if not a witness and hiding the element is ON
                elements.textWitness.gameObject.SetActive(!isNonWitnessHidden);
            }

            // Override sizes and positions based on state
            elements.windowBase.sizeDelta = sizeDefault;
            elements.windowBase.localPosition = posDefault;

            elements.tagPanelFill.rectTransform.localPosition = posTagDefault;

            // This checks tagLevel, not totalTagLevel. A ribbon-only patient gets the untagged
            // layout while showing the ribbon colour.
            if (isUntaggedHidden && tagLevel == Core.TriageLevel.NONE)
            {
                elements.windowBase.localPosition += posOffsetUntagged;
                elements.windowBase.sizeDelta += sizeOffsetUntagged;
            }

            // The offsets add up. For example, an untagged non-witness with sizeDefault (200,100),
            // untagged offset (0,-20) and witness offset (0,-15) ends at (200,65).
            if (isNonWitnessHidden && !isWitness)
            {
                elements.windowBase.localPosition += posOffsetNotWitness;
                elements.windowBase.sizeDelta += sizeOffsetNotWitness;
                elements.tagPanelFill.rectTransform.localPosition += posTagOffsetNotWitness;
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Shows the cross whenever the fill is below 1. If isFullBloodHidden is set, the cross is
    /// hidden again when blood is full or data is missing.
    /// </summary>
    private void UpdateBloodCross()
    {
        if (elements.bloodCrossFill.fillAmount < 1)
        {
            if (!elements.bloodCrossRoot.activeSelf) elements.bloodCrossRoot.SetActive(true);
        }

        if (isFullBloodHidden && (data== null || data.bloodLevel >= 1))
        {
            //Hide no bars if full, and show if something
            elements.bloodCrossRoot.SetActive(false);
        }
        else
        {
            if (!elements.bloodCrossRoot.activeSelf) elements.bloodCrossRoot.SetActive(true);
        }

    }

    private void FacePlayer()
    {
        transform.LookAt(MyPlayer.GetFacePoint());
    }

    private void DynamicScale()
    {
    }

    private void CheckHighlight()
    {
    }

    /// <summary>
    /// References assigned in the inspector. ApplyData touches every one of them.
    /// </summary>
    [System.Serializable]
    public class UIGlancePanelElementReferences
    {
        /*
         * Text
         */
        [Header("Text")]

        public Text textInfoName; // Prominent Display Text, typically patient's name
        public Text textInfoSecondary; // Usually age + gender, can also be used to display other immediately important info
        public TextMeshProUGUI textWitness; // Will show if patient witnessed, or if they have useful evacuation information
        public Text textTag; // Shows the triage tag level of the patient

        [Space(10)]

        [Header("Dynamic")]

        /*
         * Dynamic
         */

        public Image bloodCrossFill;

        [Space(10)]

        [Header("Structural")]

        /*
         * Structural / Cosmetic elements
         */
        public GameObject windowRoot; // Root of the core panel with white box, window border, tag

        public GameObject bloodCrossRoot;

        public RectTransform windowBase; // Provides access to the entire window's size and anchor
        public Image windowGlow; // Backlight glow element
        public Image windowBorder; // Border of the sytled window, this is visually colored along with the connector lines below
        public Image windowFill; // Background of the panel containing primary display text info
        public Image bloodCrossBG;

        public Image tagPanelFill; // Background of the triage tag element
        public Image tagPanelBorder; // Border of the triage tag element

        public LineRenderer connectorLineTop; // The upper LineRenderer connecting the window and the object its attached to.
        public LineRenderer connectorLineBottom; // The lower LineRenderer connecting the window and the tag object and the object its attached to.
    }

    /// <summary>
    /// Colours per triage level. Each defaults to white until set in the inspector.
    /// </summary>
    [System.Serializable]
    public class UIGlancePanelColorSet
    {
        /*
         * Default colors - these are the defaults and are used without modification when
         * no tag is applied, or if the tag is NONE.
         */
        [Header("Default")]
        public Color windowFill = Color.white;
        public Color fillSelected = Color.white;

        public Color tagFillDef = Color.white;
        public Color borderDef = Color.white;

        public Color textInfo = Color.white; //Used when displaying name/secondaryinfo without certain modification.
        public Color textWitness = Color.white; //Used when displaying evac availability

        public Color textTagDef = Color.white; //Used for the tag text when no tag is applied

        [Space(5)]
        [Header("P0 - Expectant")]
        //Color when target is Tag P0 - Expectant
        public Color borderP0 = Color.white; //The color of the main window border and connector lines when target is P0 - Expectant
        public Color tagFillP0 = Color.white; //The color of the tag element when target is P0 - Expectant
        public Color tagTextP0 = Color.white; //The color of the tag element's text when target is P0 - Expectant

        [Space(5)]
        [Header("P1 - Immediate")]
        //Color when target is Tag P1 - Immediate
        public Color borderP1 = Color.white; //The color of the main window border and connector lines when target is P1 - Immediate
        public Color tagFillP1 = Color.white; //The color of the tag element when target is P1 - Immediate
        public Color tagTextP1 = Color.white; //The color of the tag element's text when target is P1 - Immediate

        [Space(5)]
        [Header("P2 - Delayed")]

        //Color when target is Tag P2 - Delayed
        public Color borderP2 = Color.white; //The color of the main window border and connector lines when target is P2 - Delayed
        public Color tagFillP2 = Color.white; //The color of the tag element when target is P2 - Delayed
        public Color tagTextP2 = Color.white; //The color of the tag element's text when target is P2 - Delayed

        [Space(5)]
        [Header("P3 - Minor")]

        //Color when target is Tag P3 - Minor
        public Color borderP3 = Color.white; //The color of the main window border and connector lines when target is P3 - Minor
        public Color tagFillP3 = Color.white; //The color of the tag element when target is P3 - Minor
        public Color tagTextP3 = Color.white; //The color of the tag element's text when target is P3 - Minor
    }
}
