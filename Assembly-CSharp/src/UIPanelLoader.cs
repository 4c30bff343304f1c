/*
 * Builds injury panels and treatment buttons from prefabs. It fills their templates with the given
 * data, parks them at the hospital point and keeps them in two banks. The Create methods must run
 * first. SetupInjuryPanels and SetupTreatmentOptions then convert every banked item in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelLoader : MonoBehaviour
{
    public GameObject injuryPanelPrefab;
    public GameObject treatmentOptionPrefab;

    [Space(10)]
    [SerializeField] public UIPanelHandler injuryPanelScript;
    [SerializeField] public UIActionButtonNew treatmentOptionScript;

    [Space(10)]
    public List<UIPanelHandler> injuryPanelBank;
    public List<UIActionButtonNew> treatmentOptionBank;

    public void CreateInjuryPanelTemplate(int _injID, int _bdID, string[] _treatments, Texture2D _texture, string _name)
    {
        // GetComponent returns null if the prefab has no UIPanelHandler, and the next line then
        // throws a NullReferenceException.
        injuryPanelScript = Instantiate(injuryPanelPrefab).GetComponent<UIPanelHandler>();
        injuryPanelScript.template.injID = _injID;
        injuryPanelScript.template.bdID = _bdID;
        injuryPanelScript.template.treatments = _treatments;
        injuryPanelScript.template.texture = _texture;
        injuryPanelScript.template.name = _name;
        injuryPanelScript.gameObject.transform.position = Global.Locations.HospitalPoint;
        injuryPanelBank.Add(injuryPanelScript);
    }

    public void CreateTreatmentOptionTemplate(int _tID, int _isBasic, int _bdID, string _name, Texture2D _texture)
    {
        treatmentOptionScript = Instantiate(treatmentOptionPrefab).GetComponent<UIActionButtonNew>();
        treatmentOptionScript.template.tID = _tID;
        treatmentOptionScript.template.bdID = _bdID;
        treatmentOptionScript.template.name = _name;
        treatmentOptionScript.template.texture = _texture;
        treatmentOptionScript.template.isBasic = _isBasic;
        treatmentOptionScript.gameObject.transform.position = Global.Locations.HospitalPoint;
        treatmentOptionBank.Add(treatmentOptionScript);
    }

    /// <summary>
    /// Generates each Treatment Option into a prefab based on their Injury Type.
    /// </summary>
    public void SetupTreatmentOptions()
    {
        // The banks are not cleared here, so calling a Setup method twice converts the same items
        // again.
        foreach(UIActionButtonNew to in treatmentOptionBank)
        {
            to.ConvertToOptionButton();
        }

        Debug.Log("Treatment Setup Runs");
    }

    /// <summary>
    /// Generates each Injury UI Panel into prefabs based on the bodyregion of each injury.
    /// </summary>
    public void SetupInjuryPanels()
    {
        foreach(UIPanelHandler ip in injuryPanelBank)
        {
            ip.Setup();
            Debug.Log("Injury Setup Runs");
        }
    }

}
