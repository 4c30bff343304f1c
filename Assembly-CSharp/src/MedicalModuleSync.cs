/*
 * Drives a treatment panel UI for the currently selected patient. Panels each show one injured
 * body region with up to three treatment buttons built from TreatmentTable, and pressing a button
 * records a "Treat" event on the patient. PassPatientInfo must run first: it stores the patient,
 * sets the ribbon or tag colour, and fills the panels through SetUpPanels. SetUpPanels records in
 * activePanels the last filled panel, which ActivatePanels and ActivatePanelsNow then rely on.
 * TreatmentActive blocks further presses until ShutDownModule clears it, a coroutine hides the
 * warning shown meanwhile, and Update redraws four tourniquet markers every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;

public class MedicalModuleSync : MonoBehaviour
{

    /// <summary>
    /// One treatment row. bdID is the body region key shared with BodyTable, and ButtonHit copies
    /// tID, rate, bleedEff and the four max caps into the patient event.
    /// </summary>
    [System.Serializable]
    public class Treatments
    {
        public int tID { get; set; }
        public int isBasic { get; set; }
        public int bdID { get; set; }
        public string name { get; set; }
        public double rate { get; set; }
        public double bleedEff { get; set; }
        public double airFix { get; set; }
        public double breathFix { get; set; }
        public string videoName { get; set; }
        public double videoLength { get; set; }
        public int maxAnim { get; set; }
        public int maxVerb { get; set; }
        public int maxEye { get; set; }
        public int maxMotor { get; set; }
        public int graphicID { get; set; }
        public Texture2D texture;
    }

    /// <summary>
    /// Maps body region number to display name. Panel titles come from it and ButtonHit maps titles
    /// back to numbers, so with duplicate names the last entry wins.
    /// </summary>
    public Dictionary<int, string> BodyTable = new Dictionary<int, string>();
    /// <summary>
    /// Read in list order; that order decides which button each treatment gets.
    /// </summary>
    public List<Treatments> TreatmentTable = new List<Treatments>();

    /// <summary>
    /// Injury record with a region key, bleed rate and the same four response caps as Treatments.
    /// </summary>
    [System.Serializable]
    public class InjuryBank
    {
        public int injID { get; set; }
        public int bdID { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
        public string injury_type;
        public float reveal_timestamp;
        public string[] treatments;
        public double bleedRate { get; set; }
        public double airComp { get; set; }
        public double breathComp { get; set; }
        public int maxAnim { get; set; }
        public int maxVerb { get; set; }
        public int maxEye { get; set; }
        public int maxMotor { get; set; }
        public Texture2D texture;
    }

    public GameObject Tag;
    public GameObject Ribbon;
    public GameObject LAT;
    public GameObject RAT;
    public GameObject LLT;
    public GameObject RLT;
    public GameObject Panel1;
    public GameObject Panel2;
    public GameObject Panel3;
    public GameObject Panel4;
    public GameObject Panel5;
    public GameObject Panel6;
 
    public GameObject treatmentWarningMessage;
    /// <summary>
    /// Set while the warning is visible, so repeated presses don't start more hide coroutines.
    /// </summary>
    bool warningMessage = false;

    public GameObject VideoScreen;

    PatientBase patientcurrentlySelected;
    /// <summary>
    /// Index of the last filled panel, set by SetUpPanels; it is -1 when the patient has no
    /// injuries, so the activation loops run zero times.
    /// </summary>
    int activePanels = 0;

    /// <summary>
    /// True from a treatment press until ShutDownModule; while set, ButtonHit only shows the
    /// warning.
    /// </summary>
    public bool TreatmentActive = false;

    void Start()
    {

    }

    void Update()
    {
        // Polls every frame, so the markers follow new events without an explicit refresh call.
        UpdateTriageGraphics();
    }

    public void PassPatientInfo(PatientBase patientSelected)
    {
        // Hides all panels first so a previous patient's panels don't stay visible. Panels
        // reappear here only when the patient already has treatments; otherwise ActivatePanels
        // must show them.
        patientcurrentlySelected = patientSelected;

        //Deactivate all Panels
        Panel1.SetActive(false);
        Panel2.SetActive(false);
        Panel3.SetActive(false);
        Panel4.SetActive(false);
        Panel5.SetActive(false);
        Panel6.SetActive(false);

        // A tag (TagId above 0) wins over a ribbon and is coloured from TriageLevel; the ribbon
        // shows only when a level is set and there is no tag.
        if (patientSelected.RibbonLevel != "" && patientSelected.TagId <= 0)
        {
            Ribbon.GetComponent<RawImage>().color = GetColorByLevel(patientSelected.RibbonLevel);
            Ribbon.SetActive(true);
            Tag.SetActive(false);
        }
        else if (patientSelected.TagId > 0)
        {
            Tag.GetComponent<RawImage>().color = GetColorByLevel(patientSelected.TriageLevel.ToString());
            Tag.SetActive(true);
            Ribbon.SetActive(false);

        }
        else
        {
            Ribbon.SetActive(false);
            Tag.SetActive(false);
        }

        SetUpPanels(patientSelected);

        if (patientSelected.CheckTreatmentsExist())
        {
            ActivatePanelsNow();
        }
    }

    public void SetUpPanels(PatientBase patientSelected)
    {
        List<KeyValuePair<int, string>> patientInjuries = patientSelected.GetInjuries();
        // Sorting by region number fixes which panel each injury lands in, with Panel1 taking the
        // lowest region.
        patientInjuries.Sort(Compare);

        activePanels = 0;

        int i = 0;

        GameObject k = null;

        foreach (KeyValuePair<int, string> kvp in patientInjuries)
        {

            if (i == 0)
            {
                k = Panel1;
            }
            if (i == 1)
            {
                k = Panel2;
            }
            if (i == 2)
            {
                k = Panel3;
            }
            if (i == 3)
            {
                k = Panel4;
            }
            if (i == 4)
            {
                k = Panel5;
            }
            if (i == 5)
            {
                k = Panel6;
            }
            if (k != null)
            {
                try
                {
                    // BodyTable throws for an unknown region key; the catch below logs it and
                    // leaves the panel partly filled.
                    k.transform.Find("Title").gameObject.GetComponent<Text>().text = BodyTable[kvp.Key];
                    k.transform.Find("Description").gameObject.GetComponent<Text>().text = kvp.Value;

                    int y = 0;

                    foreach (Treatments t in TreatmentTable)
                    {
                        if (t.bdID == kvp.Key)
                        {
                            // Buttons fill from Button3 downward: the first treatment for this
                            // region goes to Button3, the second to Button2, the third to Button1.
                            k.transform.Find("Button" + (3 - y).ToString()).gameObject.SetActive(true);
                            k.transform.Find("Button" + (3 - y).ToString()).gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text = t.name;

                            // A treatment already recorded on this region under this name gets a
                            // disabled button, so it cannot be applied twice from the panel.
                            if (patientSelected.CheckTreatments(kvp.Key, t.name))
                            {
                                //Treatment already taken
                                k.transform.Find("Button" + (3 - y).ToString()).gameObject.GetComponent<Button>().interactable = false;
                            }
                            else
                                k.transform.Find("Button" + (3 - y).ToString()).gameObject.GetComponent<Button>().interactable = true;

                            y += 1;
                        }
                    }

                    // Hides the buttons no treatment used; with one match y is 1, so Button2 and
                    // Button1 are hidden.
                    while (y <= 2)
                    {
                        k.transform.Find("Button" + (3 - y).ToString()).gameObject.SetActive(false);
                        y++;
                    }
                }
                catch
                {
                    Debug.Log("Failed BodyTable");
                }
            }

            i += 1;
        }


        // Example: three injuries leave i at 3 and activePanels at 2, the index of Panel3.
        activePanels = i - 1;
    }

    //Button pressed
    public void ButtonHit(string text)
    {
        // Expects text like Panel2_Button3, where the part before the underscore picks the panel
        // and the part after names the button under it. The special text BATH bypasses panels,
        // uses the region name Body and releases the lock at once.
        if (!TreatmentActive)
        {
            //Prevents from entering another video module until current one is complete
            TreatmentActive = true;

            //Extract the name of the panel and the button from the passed string
            string[] parseString = text.Split('_');

            GameObject k = null;

            if (parseString[0] == "Panel1")
            {
                k = Panel1;
            }
            if (parseString[0] == "Panel2")
            {
                k = Panel2;
            }
            if (parseString[0] == "Panel3")
            {
                k = Panel3;
            }
            if (parseString[0] == "Panel4")
            {
                k = Panel4;
            }
            if (parseString[0] == "Panel5")
            {
                k = Panel5;
            }
            if (parseString[0] == "Panel6")
            {
                k = Panel6;
            }


            if (k != null || text == "BATH")
            {
                string bp = "";
                string butType = "";

                // The pressed button is disabled at once, matching the state SetUpPanels gives it
                // once the treatment is recorded.
                if (text != "BATH")
                {
                    //grabbing the body part 
                    bp = k.transform.Find("Title").gameObject.GetComponent<Text>().text;
                    //grabbing the name of the button
                    butType = k.transform.Find(parseString[1]).gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text;

                    //Turn the button off so no other selections can be made
                    k.transform.Find(parseString[1]).gameObject.GetComponent<Button>().interactable = false; ;

                }
                else
                {
                    TreatmentActive = false;
                    bp = "Body";
                    butType = "BATH";
                }


                // The region number is found by looking up the panel title in BodyTable; it stays
                // 0 if no name matches.
                int bt = 0;

                try
                {
                    //Finding index in the table BodyRegion that corresponds to the World String
                    foreach (KeyValuePair<int, string> id in BodyTable)
                    {
                        if (id.Value == bp)
                            bt = id.Key;
                    }
                }
                catch
                {
                    Debug.Log("Failed Body Tabled 2");
                }

                //Finding Treatment that has the same id as the clicked name
                foreach (Treatments q in TreatmentTable)
                {
                    // Every row matching both name and region adds an event, so duplicate rows add
                    // the treatment more than once.
                    if (q.name == butType && q.bdID == bt)
                    {
                        patientcurrentlySelected.AddEventToPatient(1, Global.PlayerId, q.tID, "Treat", DateTime.Now, q.name, bt, q.rate, q.bleedEff, q.maxAnim, q.maxVerb, q.maxEye, q.maxMotor); ;
                    }
                }
            }
        }

        else if (warningMessage == false)
        {
            // The warning shows once and stays for five seconds; presses in that window change
            // nothing.
            warningMessage = true;

            treatmentWarningMessage.SetActive(true);
            StartCoroutine(TurnOffWarning());


        }
    }

    /// <summary>
    /// Repeats the tag and ribbon choice from PassPatientInfo without touching panels, and reports
    /// any exception through Global.ShowMessage instead of throwing.
    /// </summary>
    public void UpdateTagRibbon(PatientBase patientSelected)
    {
        if (patientSelected != null)
        {
            try
            {

                if (patientSelected.RibbonLevel != "" && patientSelected.TagId <= 0)
                {
                    Ribbon.GetComponent<RawImage>().color = GetColorByLevel(patientSelected.RibbonLevel);
                    Ribbon.SetActive(true);
                    Tag.SetActive(false);
                }
                else if (patientSelected.TagId > 0)
                {
                    Tag.GetComponent<RawImage>().color = GetColorByLevel(patientSelected.TriageLevel.ToString());
                    Tag.SetActive(true);
                    Ribbon.SetActive(false);

                }
                else
                {
                    Ribbon.SetActive(false);
                    Tag.SetActive(false);
                }
            }
            catch (System.Exception e)
            {
                Global.ShowMessage("***********************");
                Global.ShowMessage("MedicalModuleSync.UpdateTagRibbon() threw Catch ERROR");
                Global.ShowMessage("Error: " + e.ToString());
                Global.ShowMessage("patientSelected.RibbonLevel: " + patientSelected.RibbonLevel.ToString());
                Global.ShowMessage("patientSelected.TagId: " + patientSelected.TagId.ToString());
            }


        }
        else
        {
            Global.ShowMessage("WARNING: Passed Null Patient to MedModule");
        }


    }

    public void UpdateTriageGraphics()
    {
        if (patientcurrentlySelected != null)
        {
            // Regions 3, 4, 5 and 6 drive LAT, RAT, LLT and RLT respectively; the treatment name
            // must equal "Tourniquet" exactly.
            LAT.SetActive(patientcurrentlySelected.CheckTreatments(3, "Tourniquet"));
            RAT.SetActive(patientcurrentlySelected.CheckTreatments(4, "Tourniquet"));
            LLT.SetActive(patientcurrentlySelected.CheckTreatments(5, "Tourniquet"));
            RLT.SetActive(patientcurrentlySelected.CheckTreatments(6, "Tourniquet"));
        }
    }

    Color GetColorByLevel(string level)
    {
        // Accepts a colour word, an alias or a digit 0 to 3, in any case and with surrounding
        // spaces; " delayed " becomes DELAYED and yields yellow. Anything else stays white.
        string lvl = level.Trim().ToUpper();
        Color s = Color.white;

        if (lvl == "BLACK" || lvl == "EXPECTANT" || lvl == "0")
        {
            s = Color.black;
        }
        if (lvl == "RED" || lvl == "IMMEDIATE" || lvl == "1")
        {
            s = Color.red;
        }
        if (lvl == "YELLOW" || lvl == "DELAYED" || lvl == "2")
        {
            s = Color.yellow;
        }
        if (lvl == "GREEN" || lvl == "MINOR" || lvl == "3")
        {
            s = Color.green;
        }
        return s;
    }

    public void RetakeVitals()
    {
        Global.MyPlayer.RetakeVitals();
    }

    /// <summary>
    /// Sorts ascending by region number; List.Sort is not stable, so equal keys keep no guaranteed
    /// order.
    /// </summary>
    public static int Compare(KeyValuePair<int, string> a, KeyValuePair<int, string> b)
    {
        return a.Key.CompareTo(b.Key);
    }



    /// <summary>
    /// Among the filled panels, shows each one whose title equals the given region display name;
    /// panels for other regions keep their current visibility.
    /// </summary>
    public void ActivatePanels(string bodyReg)
    {
        //bodyReg is real body reg name

        GameObject k = null;

        for (int i = 0; i <= activePanels; i++)
        {
            if (i == 0)
            {
                k = Panel1;
            }
            if (i == 1)
            {
                k = Panel2;
            }
            if (i == 2)
            {
                k = Panel3;
            }
            if (i == 3)
            {
                k = Panel4;
            }
            if (i == 4)
            {
                k = Panel5;
            }
            if (i == 5)
            {
                k = Panel6;
            }

            if (k.transform.Find("Title").gameObject.GetComponent<Text>().text == bodyReg)
            {
                k.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Shows every filled panel, from Panel1 through the one at activePanels.
    /// </summary>
    public void ActivatePanelsNow()
    {
        GameObject k = null;

        for (int i = 0; i <= activePanels; i++)
        {
            if (i == 0)
            {
                k = Panel1;
            }
            if (i == 1)
            {
                k = Panel2;
            }
            if (i == 2)
            {
                k = Panel3;
            }
            if (i == 3)
            {
                k = Panel4;
            }
            if (i == 4)
            {
                k = Panel5;
            }
            if (i == 5)
            {
                k = Panel6;
            }

            k.SetActive(true);

        }
    }

    /// <summary>
    /// Releases the lock ButtonHit sets, allowing the next treatment press.
    /// </summary>
    public void ShutDownModule()
    {
        TreatmentActive = false;
    }

    public void PauseVideo()
    {

    }

    /// <summary>
    /// After five seconds of scaled game time, hides the warning and clears the flag so a later
    /// blocked press can show it again.
    /// </summary>
    IEnumerator TurnOffWarning()
    {
        yield return new WaitForSeconds(5.0f);
        warningMessage = false;
        treatmentWarningMessage.SetActive(false);
    }

}
