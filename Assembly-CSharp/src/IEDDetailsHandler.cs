/*
 * Drives an IED detail panel: it shows the settings of the IED chosen by list index, lets the user
 * edit four numeric settings, and sends arm requests for that IED. PopulateDetailPanel turns the
 * index into an id, copies the live settings into the string Template and writes them to the
 * labels and input fields. OnOverrideValues writes edited numbers back into the live IED. Each arm
 * method reads the settings from there and places an asset with the matching arm code.
 */
using UnityEngine;
using TMPro;

public class IEDDetailsHandler: MonoBehaviour
{
    /// <summary>
    /// Display copy of the chosen IED's settings as text; edits go to the live IED, not here.
    /// </summary>
    public Template template;

    [Space(10)]
    [Header("UI Elements")]
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private TextMeshProUGUI typeText;
    [SerializeField]
    private TextMeshProUGUI explosionText;
    [SerializeField]
    private TextMeshProUGUI sootScaleText;
    [SerializeField]
    private TextMeshProUGUI particleScaleText;
    [SerializeField]
    private TextMeshProUGUI radiusText;
    [SerializeField]
    private TextMeshProUGUI forceText;

    [Space(10)]
    [Header("Override Options")]
    [SerializeField]
    private TMP_InputField sootScaleInput;
    [SerializeField]
    private TMP_InputField particleScaleInput;
    [SerializeField]
    private TMP_InputField radiusInput;
    [SerializeField]
    private TMP_InputField forceInput;

    [Space(10)]
    [Header("Override Values")]
    [SerializeField]
    private float sootOverride;
    [SerializeField]
    private float particleOverride;
    [SerializeField]
    private float radiusOverride;
    [SerializeField]
    private float forceOverride;

    [Space(10)]
    [Header("Other")]
    [SerializeField]
    private int activeIEDIndex;
    /// <summary>
    /// Id of the IED shown, found from activeIEDIndex; every edit and arm call uses it.
    /// </summary>
    [SerializeField]
    private int activeIEDID;

    /// <summary>
    /// Every field is a string so it can be put straight onto labels and input fields.
    /// </summary>
    [System.Serializable]
    public class Template
    {
        public string name;
        public string type;
        public string explosionType;
        public string sootScale;
        public string explosionScale;
        public string effectRadius;
        public string forcemultiplier;
    }

    /// <summary>
    /// Only the focused field is written back, one per call; input is parsed as a float, so
    /// text such as "1.5" is accepted.
    /// </summary>
    public void OnOverrideValues()
    {
        if (sootScaleInput.isFocused) {
            // float.Parse uses the current culture and throws on text that is not a number, in
            // which case the stored value is not changed.
            MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.sootScale = float.Parse(sootScaleInput.text);
            return;
        }

        if (particleScaleInput.isFocused) {
            MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.particleScale = float.Parse(particleScaleInput.text);
            return;
        }

        if (radiusInput.isFocused) {
            MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.effectRadius = float.Parse(radiusInput.text);
            return;
        }

        if (forceInput.isFocused) {
            MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.forceMultiplier = float.Parse(forceInput.text);
        }
    }

    public void PopulateDetailPanel(int _IEDIndex)
    {
        activeIEDIndex = _IEDIndex;
        // An index outside the list gives id -1.
        activeIEDID = MyPlayer.main.iedController.GetIDByIndex(activeIEDIndex);
        IEDHandler iedHandler = MyPlayer.main.iedController.GetIEDByID(activeIEDID);

        // The description map is keyed by the handler's GameObject name; without an entry, the
        // IED's own name is shown.
        if (AssetMenuManager.Map_IEDSFSOBjectNameToDescription.ContainsKey(iedHandler.name)) {
            template.name = AssetMenuManager.Map_IEDSFSOBjectNameToDescription[iedHandler.name];
        }
        else {
            template.name = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.name;
        }

        // Enum members print by name, e.g. Effect.FRAG shows as FRAG, while numbers use default
        // float formatting, e.g. 1.5 shows as 1.5.
        template.type = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.type.ToString();
        template.explosionType = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.effect.ToString();
        template.sootScale = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.sootScale.ToString();
        template.explosionScale = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.particleScale.ToString();
        template.effectRadius = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.effectRadius.ToString();
        template.forcemultiplier = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.forceMultiplier.ToString();
        SetDetailText();
    }

    public void SetDetailText()
    {
        nameText.text = template.name;
        typeText.text = template.type;
        explosionText.text = template.explosionType;
        sootScaleText.text = template.sootScale;
        particleScaleText.text = template.explosionScale;
        radiusText.text = template.effectRadius;
        forceText.text = template.forcemultiplier;
        // Input fields start with the current values, so an unedited field parses back to the same
        // number.
        sootScaleInput.text = sootScaleText.text;
        particleScaleInput.text = particleScaleText.text;
        radiusInput.text = radiusText.text;
        forceInput.text = forceText.text;
    }

    public void OnArmDetonate()
    {
        sootOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.sootScale;
        particleOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.particleScale;
        radiusOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.effectRadius;
        forceOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.forceMultiplier;
        // The asset name uses Global.AssetsPlacedIndex as it stands now; this method does not
        // advance it.
        string name = "Asset_" + Global.AssetsPlacedIndex;

        // Arm code 0 is the position of DETONATE in IED.ArmType; the four settings sent are those
        // currently stored on the live IED.
        MyPlayer.main.sfsMyPlayer.SFSAdmin_PlaceAsset(name, -1, Vector3.zero, Vector3.zero, Global.PlayerId, true, activeIEDID, 0, sootOverride, particleOverride, radiusOverride, forceOverride) ;
    }

    public void OnArmTrigger()
    {
        sootOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.sootScale;
        particleOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.particleScale;
        radiusOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.effectRadius;
        forceOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.forceMultiplier;
        string name = "Asset_" + Global.AssetsPlacedIndex;

        // Arm code 2 is the position of TRIGGER in IED.ArmType.
        MyPlayer.main.sfsMyPlayer.SFSAdmin_PlaceAsset(name, -1, Vector3.zero, Vector3.zero, Global.PlayerId, true, activeIEDID, 2, sootOverride, particleOverride, radiusOverride, forceOverride);
    }

    public void OnArmTimer()
    {
        sootOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.sootScale;
        particleOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.particleScale;
        radiusOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.effectRadius;
        forceOverride = MyPlayer.main.iedController.GetIEDByID(activeIEDID).template.forceMultiplier;
        string name = "Asset_" + Global.AssetsPlacedIndex;

        // Arm code 1 is the position of TIMER in IED.ArmType.
        MyPlayer.main.sfsMyPlayer.SFSAdmin_PlaceAsset(name, -1, Vector3.zero, Vector3.zero, Global.PlayerId, true, activeIEDID, 1, sootOverride, particleOverride, radiusOverride, forceOverride);
    }
}
