/*
 * Holds a tarp's id, triage colour and info text. Start adds a child object with a TarpTrigger and
 * collects the TarpAnchor children. Update moves that trigger to the cloth position every frame
 * until the first four anchors are all kinematic, which TarpAnchor sets on collision, and then
 * stops simulating.
 */
using UnityEngine;

public class Tarp : MonoBehaviour
{
    private string info = "";
    private string triageColor = "";
    private int id;
    private Vector3 clothPosition = Vector3.zero;
    private bool isSimulating = true;
    private Collider clothTrigger;
    private GameObject triggerObject;
    private TarpAnchor[] anchors;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public string TriageColor
    {
        get { return triageColor; }
    }

    void Start()
    {
        info = "Tarp:\nPress ENTER to Remove.";

        triggerObject = new GameObject("TarpTriggerObject");
        triggerObject.transform.parent = base.gameObject.transform;
        triggerObject.AddComponent<TarpTrigger>();
        clothPosition = GetClothPosition();

        anchors = GetComponentsInChildren<TarpAnchor>();
    }

    public string GetInfo()
    {
        return info;
    }

    public void SetTriageColor(string levelColor)
    {
        // Example: " red " trims and upper-cases to "RED", is stored as the triage colour, and
        // tints everything Color.red. Unknown text tints white, and BLACK uses a dark grey of 0.4.
        string levelColorUpper = levelColor.Trim().ToUpper();

        triageColor = levelColorUpper;

        Color _color = Color.white;

        if (levelColorUpper == "BLACK") { _color = new Color(0.4f, 0.4f, 0.4f); }
        if (levelColorUpper == "RED") { _color = Color.red; }
        if (levelColorUpper == "YELLOW") { _color = Color.yellow; }
        if (levelColorUpper == "GREEN") { _color = Color.green; }

        foreach (Renderer _rend in GetComponentsInChildren<Renderer>())
        {
            // Reading Renderer.material gives each renderer its own material instance, so only
            // this tarp's renderers are tinted.
            _rend.material.color = _color;
        }
    }

    public void Remove()
    {
        Destroy(base.gameObject);
    }

    void Update()
    {
        if (isSimulating)
        {
            clothPosition = GetClothPosition();

            if (triggerObject != null) 
            { 
                triggerObject.transform.position = this.clothPosition;
            }

            if (anchors != null)
            {
                // With no anchors the simulation never stops, because this return runs on every
                // frame.
                if (anchors.Length == 0) return;

                // Exactly the first four anchors are checked.
                if (anchors[0].GetComponent<Rigidbody>().isKinematic
                    && anchors[1].GetComponent<Rigidbody>().isKinematic
                    && anchors[2].GetComponent<Rigidbody>().isKinematic
                    && anchors[3].GetComponent<Rigidbody>().isKinematic)
                {
                    //if all anchors are kinematic then we consider the cloth at rest 
                    isSimulating = false; 
                }
            }         
        }
    }

    Vector3 GetClothPosition()
    {
        return Vector3.zero; 
    }

}
