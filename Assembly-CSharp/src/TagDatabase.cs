/*
 * Reads tag field values from Global.FLTagdata and writes changes back as SQL UPDATE statements,
 * sent through Global.SendExtensionRequest with SFSCommand.QUERY. It runs as a single persistent
 * instance reached through Instance. Tag UI components call the Get methods when they start and
 * the Set methods on user input. The table comes from Global.tagtype (smart_tag for 1, florida_tag
 * for any other value) and the row from Global.currenttagid. Writes that can change triage also
 * recompute Global.tagcolor, then UpdateTriageLvl stores a matching triage_level and
 * sim.UpdatePatientTagColor receives the colour for Global.currentpid. The read helpers catch any
 * failure and return "", 0 or false.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class TagDatabase : MonoBehaviour
{
	// Singleton instance
    public GameObject AGENTTAGFACE;
    /// <summary>
    /// TAGFACE and TAGFACEID are looked up by scene object name in GetTriageLvl, according to the
    /// fold value.
    /// </summary>
    public GameObject TAGFACE;
    public GameObject TAGFACEID;
    /// <summary>
    /// Holds the fold last read in GetTriageLvl and starts as "MINOR".
    /// </summary>
    public string fold="MINOR";
    /// <summary>
    /// Set only after GetTriageLvl completes without an exception, so every later call does
    /// nothing.
    /// </summary>
    public bool onetime = false;
    private static TagDatabase _instance;
	
	/// <summary>
	/// The first access with no instance creates a new GameObject for it. AddComponent runs Awake
	/// at once on that active object, and Awake already stores _instance, so the assignment and
	/// Init here repeat on the same component.
	/// </summary>
	public static TagDatabase Instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if(_instance == null)
			{
				// Create a GameObject to which we attach the script
				GameObject go = new GameObject("TagDatabase");
				// Try to add the script to the GameObject
                _instance = go.AddComponent<TagDatabase>();
				// DontDestroyOnLoad applies only to root objects, and a freshly created GameObject
				// is a root.
				_instance.Init();
			}
			
			// Return the instance
			return _instance;
		}
	}
	
	//Awake is called immediately after the script is loaded
	private void Awake()
	{
		// If the _instance reference has not been set yet
		if(_instance == null)
		{
			// This is it
			_instance = this;
			// Rename it
			gameObject.name = "TagDatabase";
			// Init
			_instance.Init();
		}
		else
		{
			// We already have reference in _instance,we destroy it as its unnecessary
			Destroy(gameObject);
		}
	}

	private void Init()
	{
		// Prevent this object from being destroyed on new loads
		DontDestroyOnLoad(gameObject);
	}



    /// <summary>
    /// Gets the tag colour after SetBoolValue and SetSelectedOption change triage.
    /// </summary>
    SFSMyPlayer sim = new SFSMyPlayer();

    // Toggle on Tags
    public void GetTriageLvl(bool state)
    {
        //Get path of tag appropriate tag
        if(Global.tagtype == 1) //only for smarttag
        {
            // Runs at most once successfully. A failed attempt leaves onetime false, so the next
            // call tries again.
            if (!onetime)
            { 
                try
                {
                    // A missing fold entry, or a Find that returns null below, throws and lands in
                    // the catch.
                    fold = Global.FLTagdata["fold"];
                    // Each known fold chooses a sprite and an id label. With any other fold, the
                    // previous TAGFACE and TAGFACEID stay in use.
                    if (fold == "MINOR")
                    {
                        TAGFACE = GameObject.Find("Sprite (SmartTag-B-Fold3)");
                        TAGFACEID = GameObject.Find("Tag ID-1and3");
                    }
                    if (fold == "DELAYED")
                    {
                        TAGFACE = GameObject.Find("Sprite (SmartTag-F-Fold2)");
                        TAGFACEID = GameObject.Find("Tag ID-2");
                    }
                    if (fold == "IMMEDIATE")
                    {
                        TAGFACE = GameObject.Find("Sprite (SmartTag-B-Fold1)");
                        TAGFACEID = GameObject.Find("Tag ID-1and3");
                    }
                    // state only enables or disables the face sprite and id label. The agent tag
                    // child below is made visible whatever state is.
                    TAGFACE.GetComponent<UISprite>().enabled = state;
                    TAGFACEID.GetComponent<UILabel>().enabled = state;
                    string AgentTagFold = Global.FLTagdata["AgentTagFold"];
                    AGENTTAGFACE = GameObject.Find("AgentTag");
                    // The child of AgentTag whose name is the AgentTagFold value becomes
                    // AGENTTAGFACE.
                    AGENTTAGFACE = AGENTTAGFACE.transform.Find(AgentTagFold).gameObject;
                    AGENTTAGFACE.GetComponent<VisibilityGroup>().visible = true;
                    onetime = true;
                }
                catch (System.Exception e)
                {
                    Debug.Log("error in tagedatabase @ line 98. error: " + e);
                    Debug.Log("GetTriagelvl failed");
                }
            }
        }
        }

    /// <summary>
    /// Receives PrintTearAways calls for tear-off fields in SetSelectedOption.
    /// </summary>
    MyPlayer printer = new MyPlayer();
    /// <summary>
    /// Minimum digit count for the tag id. Example: currenttagid 42 with padding 8 formats as
    /// "00000042".
    /// </summary>
    public int idPadding = 8; 

   

     public string GetCurrentTagID()
    {
        return (Global.currenttagid.ToString("D" + idPadding));
    }

    public string GetStringValue(string field_id, int maxlen)
    {
        try{
        // Returns the stored text unchanged. Any exception from the lookup is logged and turned
        // into "".
        return Global.FLTagdata[field_id];
        }
        catch{
             Debug.Log("String Switched too fast " + field_id );
             return "";
        }
    }

    public int GetIntValue(string field_id)
    {
        try{
        // Example: "12" parses to 12, while a missing entry or text such as "abc" returns 0.
        return int.Parse(Global.FLTagdata[field_id]);
        }catch{
             Debug.Log("Int Switched too fast " + field_id );
             return 0;
        }
    }

    public bool GetBoolValue(string field_id)
    {
        try{
        string boolVal = Global.FLTagdata[field_id];
        bool x = false;
        // Only the exact text "True" is true, so "true" reads as false. This matches the
        // "True"/"False" text that SetBoolValue stores.
        if (boolVal == "True")
        {
            x = true;
        }
        return x;
        }catch{
             Debug.Log("Bool Switched too fast " + field_id );
             return false;
        }
    }


    public string GetSelectedOption (string field_id)
    {
        try{
        // The six coloured tear-off fields also update Global.tagcolor as a side effect of being
        // read.
        if(field_id=="tearoff_blackL" || field_id=="tearoff_blackR" || field_id=="tearoff_redL"
        || field_id=="tearoff_redR" || field_id=="tearoff_yellowL" || field_id=="tearoff_yellowR" )
        {
            if (field_id=="tearoff_blackL" || field_id=="tearoff_blackR")
            {
                if (Global.FLTagdata[field_id]=="removed")
                {
                    Global.tagcolor="black";
                }
            }
            if (field_id=="tearoff_redL" || field_id=="tearoff_redR")
            {
                // Priority is black over red over yellow: a removed tear-off only sets a colour
                // that is not already outranked. Each call checks only its own field, so the
                // result depends on the order of reads and the earlier tagcolor.
                if (Global.FLTagdata[field_id]=="removed" && Global.tagcolor != "black")
                {
                   Global.tagcolor="red";
                }
            }
            if (field_id=="tearoff_yellowL" || field_id=="tearoff_yellowR")
            {
                if (Global.FLTagdata[field_id]=="removed" && Global.tagcolor != "black" && Global.tagcolor != "red")
                {
                    Global.tagcolor="yellow";
                }
            }
            // Example: tagcolor is "" and tearoff_blackL is not "removed", so none of the branches
            // above match and the colour becomes green.
            if(Global.tagcolor != "black" && Global.tagcolor != "red" &&  Global.tagcolor != "yellow")
            {
                Global.tagcolor="green";            
            }
        }

        // The stored value is returned for every field, whether or not it is a tear-off.
        return Global.FLTagdata[field_id];
        }catch{
             Debug.Log("Option Switched too fast " + field_id );
             return "";
        }
    }

    /// <summary>
    /// Doubles backslashes and single quotes so the value fits inside a '...' literal. Example:
    /// it's becomes it''s. A null comes back as null, and concatenating it adds nothing.
    /// </summary>
    private static string EscapeSqlValue(string value)
    {
        if (value == null)
            return value;
        return value.Replace("\\", "\\\\").Replace("'", "''");
    }

    /// <summary>
    /// Doubles backticks so a field id fits inside `...` quoting.
    /// </summary>
    private static string EscapeSqlIdentifier(string name)
    {
        if (name == null)
            return name;
        return name.Replace("`", "``");
    }

    public void SetStringValue(string field_id, string val, int maxlen)
    {
        // A maxlen of 0 means no limit. Example: maxlen 5 turns "abcdefg" into "abcde".
        if (maxlen != 0)
        {
            if (val.Length > maxlen)
                val = val.Substring(0, maxlen);
        }

        // Target different tables depending on the value of Global.tagtype

        string tableName = "florida_tag"; // Default value for Global.tagtype == 2
        // tagtype 1 selects smart_tag, and every other value, including 0 and 2, keeps
        // florida_tag. The other setters choose the table the same way.
        if (Global.tagtype == 0)
        {
            tableName = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            tableName = "smart_tag";
        }

        string sqlString = "";

        // The tag id is appended unquoted as the WHERE value.
        sqlString = "UPDATE `" + tableName + "` SET `" + EscapeSqlIdentifier(field_id) + "` = '" + EscapeSqlValue(val) + "' WHERE `id` =" + Global.currenttagid + ";";

        // Only command and query are sent here, while the other setters also add a "response"
        // entry of "NOTNEEDED".
        SFSObject sfstagJSinput = new SFSObject();
        sfstagJSinput.PutUtfString("command", "send");
        sfstagJSinput.PutUtfString("query", sqlString);
        Global.SendExtensionRequest(SFSCommand.QUERY, sfstagJSinput); 

    }

    public void SetIntValue(string field_id, int val)
    {
        string tableName = "florida_tag";
        if (Global.tagtype == 0)
        {
            tableName = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            tableName = "smart_tag";
        }

        string sqlString = "";
        // The integer is written inside quotes. Example: 7 becomes '7'.
        sqlString = "UPDATE `" + tableName + "` SET `" + EscapeSqlIdentifier(field_id) + "` = '" + val + "' WHERE `id` =" + Global.currenttagid + ";";

        SFSObject sfstagJSinput = new SFSObject();
        sfstagJSinput.PutUtfString("command", "send");
        sfstagJSinput.PutUtfString("query", sqlString); 
        sfstagJSinput.PutUtfString("response", "NOTNEEDED");
        Global.SendExtensionRequest(SFSCommand.QUERY, sfstagJSinput); 

    }

    public void SetBoolValue(string field_id, bool val)
    {
        // bool.ToString produces "True" or "False", the text that GetBoolValue compares against.
        string boolVal = val.ToString();
        string tableName = "florida_tag";
        if (Global.tagtype == 0)
        {
            tableName = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            tableName = "smart_tag";
        }

        string sqlString = "";
        sqlString = "UPDATE `" + tableName + "` SET `" + EscapeSqlIdentifier(field_id) + "` = '" + boolVal + "' WHERE `id` =" + Global.currenttagid + ";";

        SFSObject sfstagJSinput = new SFSObject();
        sfstagJSinput.PutUtfString("command", "send");
        sfstagJSinput.PutUtfString("query", sqlString); 
        sfstagJSinput.PutUtfString("response", "NOTNEEDED");
        Global.SendExtensionRequest(SFSCommand.QUERY, sfstagJSinput); 


        // Smart tags only. black_tag true forces black. black_tag false restores the colour from
        // fold, and a fold that matches none of the three leaves the colour as it is. Triage and
        // patient colour are refreshed after any bool field is written.
        if (Global.tagtype == 1)
        {
            if (field_id == "black_tag")
            {
                if (val == true)
                {
                    Global.tagcolor = "black";
                }
                else
                {
                    try
                    {
                        string fold = Global.FLTagdata["fold"];
                        if (fold == "MINOR")
                        {
                            Global.tagcolor = "green";
                        }
                        if (fold == "DELAYED")
                        {
                            Global.tagcolor = "yellow";
                        }
                        if (fold == "IMMEDIATE")
                        {
                            Global.tagcolor = "red";
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log("error in tagedatabase @ line 305. error: " + e);
                    }
                }

            }
            UpdateTriageLvl();
            sim.UpdatePatientTagColor(Global.tagcolor, Global.currentpid);
        }

    } 

    /// <summary>
    /// Writes the option, sends tear-off fields to the printer, then recomputes Global.tagcolor for
    /// the tag type and stores and publishes the result.
    /// </summary>
    public void SetSelectedOption (string field_id, string stringVal)
    {
        string tableName = "florida_tag";
        if (Global.tagtype == 0)
        {
            tableName = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            tableName = "smart_tag";
        }

        string sqlString = "";
        sqlString = "UPDATE `" + tableName + "` SET `" + EscapeSqlIdentifier(field_id) + "` = '" + EscapeSqlValue(stringVal) + "' WHERE `id` =" + Global.currenttagid + ";";

        SFSObject sfstagJSinput = new SFSObject();
        sfstagJSinput.PutUtfString("command", "send");
        sfstagJSinput.PutUtfString("query", sqlString);
        sfstagJSinput.PutUtfString("response", "NOTNEEDED");
        Global.SendExtensionRequest(SFSCommand.QUERY, sfstagJSinput); 
        // All eight tear-off fields, green ones included, go to the printer. Only the six coloured
        // ones can change the colour directly.
        if (field_id == "tearoff_blackL" || field_id == "tearoff_blackR" ||  field_id == "tearoff_redL" || 
            field_id == "tearoff_redR" || field_id == "tearoff_yellowL" || field_id == "tearoff_yellowR"||
            field_id == "tearoff_greenL" || field_id == "tearoff_greenR"
        )
        {
            printer.PrintTearAways(field_id);
        }

        // Florida tags: the colour only moves forward, green to yellow to red to black. The blocks
        // run in sequence, so one call can move several steps. Example: yellow plus tearoff_redR
        // becomes red at 574, and if both red flags are already set, the red block then turns it
        // black. Green tear-offs change the colour only through the greenLremoved and
        // greenRremoved flags.
        if (Global.tagtype == 0) { 
        if (Global.tagcolor == "green")
        {
                if (field_id == "tearoff_yellowL" || field_id == "tearoff_yellowR" || (Global.greenLremoved && Global.greenRremoved))
                {
                    Global.tagcolor = "yellow";
                }
                if (field_id == "tearoff_redL" || field_id == "tearoff_redR" || (Global.yellowLremoved && Global.yellowRremoved))
                {
                    Global.tagcolor = "red";
                }
                if (field_id == "tearoff_blackL" || field_id == "tearoff_blackR" || (Global.redLremoved && Global.redRremoved))
                {
                    Global.tagcolor = "black";
                }
            }
            if (Global.tagcolor == "yellow")
            {
                if (field_id == "tearoff_redL" || field_id == "tearoff_redR" || (Global.yellowLremoved && Global.yellowRremoved))
                {
                    Global.tagcolor = "red";
                }
                if (field_id == "tearoff_blackL" || field_id == "tearoff_blackR" || (Global.redLremoved && Global.redRremoved))
                {
                    Global.tagcolor = "black";
                }
            }
            if (Global.tagcolor == "red")
            {
                if (field_id == "tearoff_blackL" || field_id == "tearoff_blackR" || (Global.redLremoved && Global.redRremoved))
                {
                    Global.tagcolor = "black";
                }
            }
           
        }
        else if (Global.tagtype == 1)
        {
            //Smart Tag specific
            if (field_id == "fold")
            {
                // Smart tags: the fold option sets the colour, and any other value leaves it
                // unchanged.
                if (stringVal == "MINOR")
                {
                    Global.tagcolor = "green";
                }
                if (stringVal == "DELAYED")
                {
                    Global.tagcolor = "yellow";
                }
                if (stringVal == "IMMEDIATE")
                {
                    Global.tagcolor = "red";
                }
            }
            // This lookup is outside any try, so a missing black_tag entry throws to the caller.
            // When it is "True", it overrides the fold colour.
            if (Global.FLTagdata["black_tag"] == "True")
            {
                Global.tagcolor = "black";
            }
        }
        UpdateTriageLvl();
        sim.UpdatePatientTagColor(Global.tagcolor, Global.currentpid);
        

    }

    /// <summary>
    /// Maps tagcolor green, yellow, red and black to MINOR, DELAYED, IMMEDIATE and EXPECTANT. For
    /// any other colour sqlString stays "", and the request is still sent with that empty query.
    /// </summary>
    public void UpdateTriageLvl()
    {
        string tableName = "florida_tag";
        if (Global.tagtype == 0)
        {
            tableName = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            tableName = "smart_tag";
        }

        string sqlString = "";
        if (Global.tagcolor == "green")
    {
            sqlString = "UPDATE `" + tableName + "` SET `" + "triage_level" + "` = '" + "MINOR" + "' WHERE `id` =" + Global.currenttagid + ";";
        }
        if (Global.tagcolor == "yellow")
        {
            sqlString = "UPDATE `" + tableName + "` SET `" + "triage_level" + "` = '" + "DELAYED" + "' WHERE `id` =" + Global.currenttagid + ";";
        }
        if (Global.tagcolor == "red")
        {
            sqlString = "UPDATE `" + tableName + "` SET `" + "triage_level" + "` = '" + "IMMEDIATE" + "' WHERE `id` =" + Global.currenttagid + ";";
        }
        if (Global.tagcolor == "black")
        {
            sqlString = "UPDATE `" + tableName + "` SET `" + "triage_level" + "` = '" + "EXPECTANT" + "' WHERE `id` =" + Global.currenttagid + ";";
        }
        SFSObject sfstagJSinput = new SFSObject();
        sfstagJSinput.PutUtfString("command", "send");
        sfstagJSinput.PutUtfString("query", sqlString);
        sfstagJSinput.PutUtfString("response", "NOTNEEDED");
        Global.SendExtensionRequest(SFSCommand.QUERY, sfstagJSinput); 
    }
}
