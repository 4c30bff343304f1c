/*
 * Loads one tag record from the server and publishes it through Global. GetFLTAGData chooses a
 * table from Global.tagtype, sends a GET_DATA query for Global.currenttagid, and clears eight
 * tear-off flags. OnGetFLTAGData handles the query reply. It rebuilds Global.FLTagdata from every
 * column of every returned row as text, sets the flag for each tear-off column whose value is
 * removed, and then sets Global.responseReady.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Core;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

public class SFSTagData : MonoBehaviour
{
    private System.Action<Dictionary<string, string>> onGetComplete;

    public void GetFLTAGData()
    {
        // Any tagtype other than 1 uses florida_tag, so the branch for 0 repeats the default.
        string tagtype = "florida_tag";
        if (Global.tagtype == 0)
        {
            tagtype = "florida_tag";
        }
        else if (Global.tagtype == 1)
        {
            tagtype = "smart_tag";
        }

        string query = "";
        query = "SELECT * FROM " + tagtype + " WHERE id = " + Global.currenttagid;
        SFSObject tagpacket = new SFSObject();
        tagpacket.PutUtfString("command", SFSCommand.GET_DATA);
        tagpacket.PutUtfString("query", query);
        tagpacket.PutUtfString("response", "1 OnGetFLTAGData");

        Global.SendExtensionRequest("query", tagpacket);

        // The flags are cleared when the request is sent, not when the reply arrives, so they read
        // false until OnGetFLTAGData sets them.
        Global.greenLremoved = false;
        Global.yellowLremoved = false;
        Global.redLremoved = false;
        Global.blackLremoved = false;
        Global.greenRremoved = false;
        Global.yellowRremoved = false;
        Global.redRremoved = false;
        Global.blackRremoved = false;
    }
    
    public void OnGetFLTAGData(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject dataIn = (SFSObject)e.Params["params"];

        // Replies for other commands are ignored, as is a query reply whose command is not
        // GET_DATA.
        if (cmd == "query")
        {
            SFSArray res = (SFSArray)dataIn.GetSFSArray("results");
            string queryType = dataIn.GetUtfString("command").Trim();
            int resLen = 0;
            if (queryType == SFSCommand.GET_DATA)
            {
                // Replaced rather than cleared, so code still holding the old dictionary keeps the
                // old values.
                Global.FLTagdata = new Dictionary<string, string>();
                resLen = res.Size();
                for (int i = 0; i < resLen; i++)
                {
                    SFSObject obj = (SFSObject)res.GetSFSObject(i);
                    foreach (string key in obj.GetKeys())
                    {
                        // Every value is stored as its ToString text; for example, a bool true is
                        // stored as True.
                        string myval = obj.GetData(key).Data.ToString();
                        // Dictionary.Add throws on a repeated key, so this expects a single row,
                        // as the query by id suggests.
                        Global.FLTagdata.Add(key, myval);

                        // A flag is only ever set to true here, and only on an exact match with
                        // the lowercase string removed.
                        if (key == "tearoff_greenL")
                        {
                            if (myval == "removed")
                            {
                                Global.greenLremoved = true;
                            }
                        }
                        if (key == "tearoff_yellowL")
                        {
                            if (myval == "removed")
                            {
                                Global.yellowLremoved = true;
                            }
                        }
                        if (key == "tearoff_redL")
                        {
                            if (myval == "removed")
                            {
                                Global.redLremoved = true;
                            }
                        }
                        if (key == "tearoff_blackL")
                        {
                            if (myval == "removed")
                            {
                                Global.blackLremoved = true;
                            }
                        }
                        if (key == "tearoff_greenR")
                        {
                            if (myval == "removed")
                            {
                                Global.greenRremoved = true;
                            }
                        }
                        if (key == "tearoff_yellowR")
                        {
                            if (myval == "removed")
                            {
                                Global.yellowRremoved = true;
                            }
                        }
                        if (key == "tearoff_redR")
                        {
                            if (myval == "removed")
                            {
                                Global.redRremoved = true;
                            }
                        }
                        if (key == "tearoff_blackR")
                        {
                            if (myval == "removed")
                            {
                                Global.blackRremoved = true;
                            }
                        }
                    }
                }
                try
                {
                    Global.responseReady = true;
                }
                catch
                {
                    Debug.Log("Failed to load");
                }
            }
        }
    }
}
